namespace Enums
{
    /// <summary>
    /// Cells that the spiral stairs write into the Cubic stage layers. Void and Handrail are the tiles of
    /// those names (Tiled.TileTypes); the work marks sit above every tile id so they meet no tile.
    /// </summary>
    public enum StageObjectType
    {
        None = 0,
        Void = 1,
        Handrail = 9,
        LandingPoint = 1001,
        CubeFloorPoint = 1002,
        StairsPoint = 1003,
        PotalPoint = 1004,
    }
}
