namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    /// <summary>
    /// Which IK drives a figure's look-at (set in the inspector).
    /// </summary>
    public enum LookAtSystemType
    {
        FinalIk = 0,
        MultiAim = 1,
    }
}
