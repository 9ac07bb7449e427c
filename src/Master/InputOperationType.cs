namespace Master
{
    /// <summary>
    /// What an input operation code does (InputOperationCode.Type, stored in master data).
    /// </summary>
    public enum InputOperationType
    {
        NoneInputOperationType = 0,
        /// <summary>
        /// The listed action layers are enabled only while the control is held.
        /// </summary>
        EnableLayerByHold = 1,
    }
}
