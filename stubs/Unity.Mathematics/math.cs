// Stand-in for Unity.Mathematics' math (the scalar functions src/ calls).
namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => System.Math.Abs(x);
        /// <summary>
        /// For int.MinValue this throws OverflowException, while Unity.Mathematics returns
        /// int.MinValue.
        /// </summary>
        public static int abs(int x) => System.Math.Abs(x);
        public static float min(float x, float y) => System.Math.Min(x, y);
        public static int min(int x, int y) => System.Math.Min(x, y);
        public static float max(float x, float y) => System.Math.Max(x, y);
        public static int max(int x, int y) => System.Math.Max(x, y);
    }
}
