namespace Game
{
    /// <summary>
    /// Outcome of one grounded check of a figure. FallHeight and FallHeightType are set only on a
    /// landing.
    /// </summary>
    public class UpdateOnGroundResult
    {
        public bool IsOnGroundChanged { get; set; }
        public bool OnGround { get; set; }
        public bool IsLanding { get; set; }
        public float FallHeight { get; set; }
        public FigureModel.FallHeightType FallHeightType { get; set; }
    }
}
