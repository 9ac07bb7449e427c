using System;

namespace Game
{
    /// <summary>
    /// Angles in degrees between model vectors. Signed angles are positive clockwise seen from
    /// above (or, in 2-D, with y up): from forward (0,0,1) to right (1,0,0) is +90, from up (0,1)
    /// to (1,0) is +90. They lie in (-180, 180].
    /// </summary>
    public static class QuabetroAngleCalculator
    {
        const double RadToDeg = 180.0 / Math.PI;

        /// <summary>
        /// Unsigned angle between the vectors, 0 to 180; 0 when either is zero.
        /// </summary>
        public static float Angle(IReadOnlyQuabetroVector3 from, IReadOnlyQuabetroVector3 to)
        {
            var m = (double)from.Magnitude * to.Magnitude;
            if (m <= 0) return 0f;
            var cos = (from.X * to.X + from.Y * to.Y + from.Z * to.Z) / m;
            return (float)(Math.Acos(Math.Clamp(cos, -1.0, 1.0)) * RadToDeg);
        }

        /// <summary>
        /// Angle around the up axis. With horizontal, both vectors are first laid flat on the XZ
        /// plane, so height differences are ignored.
        /// </summary>
        public static float SignedAngle(IReadOnlyQuabetroVector3 from, IReadOnlyQuabetroVector3 to, bool horizontal)
        {
            if (horizontal)
            {
                from = new QuabetroVector3(from.X, 0, from.Z);
                to = new QuabetroVector3(to.X, 0, to.Z);
            }
            var angle = Angle(from, to);
            // The y part of from x to is positive for a clockwise turn seen from above.
            var crossY = from.Z * to.X - from.X * to.Z;
            return crossY < 0 ? -angle : angle;
        }

        public static float SignedAngle(IReadOnlyQuabetroVector2 from, IReadOnlyQuabetroVector2 to)
        {
            var cross = from.X * to.Y - from.Y * to.X;
            var dot = from.X * to.X + from.Y * to.Y;
            if (cross == 0 && dot == 0) return 0f;
            return (float)(-Math.Atan2(cross, dot) * RadToDeg);
        }

        /// <summary>
        /// vector turned by degree around axis (clockwise seen from the axis tip looking down it,
        /// as for Unity's Quaternion.AngleAxis).
        /// </summary>
        public static QuabetroVector3 Rotate(IReadOnlyQuabetroVector3 vector, float degree, IReadOnlyQuabetroVector3 axis)
            => QuabetroQuaternion.AngleAxis(degree, axis) * vector;

        /// <summary>
        /// Unit normal of the plane through a and b (a x b): rotating a around it by Angle(a, b)
        /// gives b's direction. Zero when the vectors are parallel.
        /// </summary>
        public static QuabetroVector3 GetNormalVector(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b)
            => new QuabetroVector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X).Normalized;

        /// <summary>
        /// The same angle in [0, 360).
        /// </summary>
        public static float ToOnlyPlusAngleRange(float degree)
        {
            var a = degree % 360f;
            return a < 0 ? a + 360f : a;
        }

        /// <summary>
        /// The same angle in [-180, 180): a half turn is -180, as Direction stores Back.
        /// </summary>
        public static float toDefaultAngleRange(float degree)
        {
            var a = ToOnlyPlusAngleRange(degree);
            return a >= 180f ? a - 360f : a;
        }
    }
}
