namespace Game
{
    /// <summary>
    ///     使わない方向も含めて列列挙しています
    /// </summary>
    public enum Directions
    {
        /// <summary>
        /// Center is 0 and therefore carries no bit; test it by equality, not with HasFlag.
        /// </summary>
        Center         = 0,        // Center
        /// <summary>
        /// Sixteen compass bits, going clockwise from Front, in bits 0 to 15.
        /// </summary>
        Front          = 1 << 0,   // 前
        FrontFrontRight = 1 << 1,  // 前前右
        FrontRight     = 1 << 2,   // 右前

        RightFrontRight = 1 << 3,  // 右前前
        Right          = 1 << 4,   // 右
        RightBackRight  = 1 << 5,  // 右後右
        BackRight      = 1 << 6,   // 後右

        BackBackRight = 1 << 7, // 後後右
        Back         = 1 << 8,  // 後
        BackBackLeft = 1 << 9,  // 後後左
        BackLeft     = 1 << 10, // 左後

        LeftBackLeft   = 1 << 11, // 左後左
        Left           = 1 << 12, // 左
        LeftFrontLeft  = 1 << 13, // 左前左
        FrontLeft      = 1 << 14, // 前左

        FrontFrontLeft = 1 << 15, // 前前左
        
        /// <summary>
        /// Bits 16 to 19 choose a reference direction rather than a fixed side, and can be combined
        /// with the compass bits.
        /// </summary>
        InputDir  = 1 <<  16,
        RotateDir = 1 <<  17,
        MoveDir   = 1 <<  18,
        TargetDir = 1 <<  19
    }
}
