/*
 * Converts between horizontal angles, the sixteen Directions bit flags and Game.Directions. The
 * Get methods measure the signed angle from a forward vector to a target around world up, where
 * rightward is positive (for example +90 for Right). They then bucket that angle into 16, 8 or 4
 * sectors through the AngleTo methods, while DirectionToAngle and DirectionToVector3 go the other
 * way. The 8- and 4-way methods return only a subset of the sixteen values.
 */
using Game;
using System;
using UnityEngine;

public static class UnityDirection
{
    /// <summary>
    /// Each named direction owns one bit, so values can be combined and tested by mask, as IsFront
    /// does, and Center is the empty set. Only single values have an angle, because
    /// DirectionToAngle and ToGameDirection throw on combinations.
    /// </summary>
    [Flags]
    public enum Directions
    {
        Center = 0,
        Front = 1 << 0,
        FrontFrontRight = 1 << 1,//22.5
        FrontRight = 1 << 2,//45
        RightFrontRight = 1 << 3,//67.5
        Right = 1 << 4,//90
        RightBackRight = 1 << 5,//112.5
        BackRight

         = 1 << 6,//135
        BackBackRight = 1 << 7,//157.5
        Back = 1 << 8,//180 | -180
        BackBackLeft = 1 << 9,//-157.5
        BackLeft = 1 << 10,//-135
        LeftBackLeft = 1 << 11,//-112.5
        Left = 1 << 12,//-90
        LeftFrontLeft = 1 << 13,//-67.5
        FrontLeft = 1 << 14,//-45
        FrontFrontLeft = 1 << 15,//-22.5
    }

    public static bool IsFront(Directions direction)
    {
        // The front set is the five bits from -45 to +45 degrees, so RightFrontRight (67.5) is not
        // front. Center is never front, and a combined value counts as front if any of its bits
        // overlaps.
        return (direction & (Directions.Front | Directions.FrontFrontRight |
            Directions.FrontRight | Directions.FrontLeft | Directions.FrontFrontLeft)) != 0;
    }

    /// <summary>
    /// 角度をDirectionに変換します
    /// 16方向中心にずらした物
    /// 第一引数には角度を登録
    /// </summary>
    /// <param name="degree">角度</param>
    /// <returns>方向</returns>
    public static Directions AngleToDirection(float degree)
    {
        // Each of the 16 sectors is 22.5 degrees wide and centred on its direction, with the lower
        // bound inclusive and the upper exclusive. For example, 11.25 gives FrontFrontRight and
        // 11.2 gives Front.
        if(-11.25f <= degree && degree < 11.25f) return Directions.Front;
        if(11.25f <= degree && degree < 33.75f) return Directions.FrontFrontRight;
        if(33.75f <= degree && degree < 56.25f) return Directions.FrontRight;
        if(56.25f <= degree && degree < 78.75f) return Directions.RightFrontRight;
        if(78.75f <= degree && degree < 101.25f) return Directions.Right;
        if(101.25f <= degree && degree < 123.75f) return Directions.RightBackRight;
        if(123.75f <= degree && degree < 146.25f) return Directions.BackRight;
        if(146.25f <= degree && degree < 168.75f) return Directions.BackBackRight;
        // Back straddles ±180, so its test is an OR: 170 and -170 both give Back.
        if(168.75f <= degree || degree < -168.75f) return Directions.Back;
        if(-168.75f <= degree && degree < -146.25f) return Directions.BackBackLeft;
        if(-146.25f <= degree && degree < -123.75f) return Directions.BackLeft;
        if(-123.75f <= degree && degree < -101.25f) return Directions.LeftBackLeft;
        if(-101.25f <= degree && degree < -78.75f) return Directions.Left;
        if(-78.75f <= degree && degree < -56.25f) return Directions.LeftFrontLeft;
        if(-56.25f <= degree && degree < -33.75f) return Directions.FrontLeft;
        if(-33.75f <= degree && degree < -11.25f) return Directions.FrontFrontLeft;
        // The ranges cover every real number, including the infinities, so only NaN reaches this
        // line.
        return Directions.Center;// 角度が不正な場合はセンターとする。
    }

    /// <summary>
    /// 角度をDirectionに変換します
    /// </summary>
    /// <param name="degree">角度</param>
    /// <returns>方向</returns>
    public static Directions AngleToFourDirection(float degree)
    {
        // Four 90-degree sectors centred on 0, 90, ±180 and -90, with Back wrapping across ±180.
        // An angle of 45 already counts as Right, while -45 still counts as Front.
        if(-45.0f <= degree && degree < 45.0f) return Directions.Front;
        if(45.0f <= degree && degree < 135.0f) return Directions.Right;
        if(135.0f <= degree || degree < -135.0f) return Directions.Back;
        if(-135.0f <= degree && degree < -45.0f) return Directions.Left;
        // Only NaN falls through to Center here.
        return Directions.Center;
    }

    /// <summary>
    /// 角度をDirectionに変換します
    /// </summary>
    /// <param name="degree">角度</param>
    /// <returns>方向</returns>
    public static Directions AngleToEightDirection(float degree)
    {
        // Eight 45-degree sectors, so 30 gives FrontRight and 22.4 gives Front. Only every second
        // 16-way value can come out.
        if(-22.5f <= degree && degree < 22.5f) return Directions.Front;
        if(22.5f <= degree && degree < 67.5f) return Directions.FrontRight;
        if(67.5f <= degree && degree < 112.5f) return Directions.Right;
        if(112.5f <= degree && degree < 157.5f) return Directions.BackRight;
        if(157.5f <= degree || degree < -157.5f) return Directions.Back;
        if(-157.5f <= degree && degree < -112.5f) return Directions.BackLeft;
        if(-112.5f <= degree && degree < -67.5f) return Directions.Left;
        if(-67.5f <= degree && degree < -22.5f) return Directions.FrontLeft;
        return Directions.Center; // 角度が不正な場合はセンターとする。
    }

    /// <summary>
    /// Directionを角度に変換します
    /// </summary>
    /// <param name="direction">方向</param>
    /// <returns>角度</returns>
    public static float DirectionToAngle(Directions direction)
    {
        // Each single direction returns its sector centre. Center shares Front's 0, so
        // DirectionToVector3 handles Center separately.
        switch(direction)
        {
            case Directions.Center:
            case Directions.Front: return 0.0f;
            case Directions.FrontFrontRight: return 22.5f;
            case Directions.FrontRight: return 45.0f;
            case Directions.RightFrontRight: return 67.5f;
            case Directions.Right: return 90.0f;
            case Directions.RightBackRight: return 112.5f;
            case Directions.BackRight: return 135.0f;
            case Directions.BackBackRight: return 157.5f;
            // Back returns -180 rather than 180; both mean the same rotation, and -180 maps back
            // to Back in AngleToDirection.
            case Directions.Back: return -180.0f;
            case Directions.BackBackLeft: return -157.5f;
            case Directions.BackLeft: return -135.0f;
            case Directions.LeftBackLeft: return -112.5f;
            case Directions.Left: return -90.0f;
            case Directions.LeftFrontLeft: return -67.5f;
            case Directions.FrontLeft: return -45.0f;
            case Directions.FrontFrontLeft: return -22.5f;
        }
        // Reached for combined flags or values outside the enum.
        throw new InvalidOperationException(string.Format("16方向ではない。{0}", direction));
    }

    /// <summary>
    /// 方向をワールド空間に変換する。
    /// </summary>
    public static Vector3 DirectionToVector3(Directions direction, Vector3 normalVector)
    {
        // Center returns a zero vector rather than the unrotated normalVector that its 0 angle
        // would give.
        if(direction == Directions.Center){
            return Vector3.zero;
        }

        // Rotates normalVector about world up by the direction's angle. Right with (0,0,1) gives
        // (1,0,0), and BackLeft with (0,0,1) gives about (-0.71,0,-0.71).
        return Quaternion.AngleAxis(DirectionToAngle(direction),Vector3.up) * normalVector;
    }

    /// <summary>
    /// 方向を取得します
    /// </summary>
    /// <param name="self">自分自身のトランスフォーム</param>
    /// <param name="targetPosition">ターゲットの位置</param>
    /// <returns>方向</returns>
    public static Directions GetDirection(Transform self, Vector3 targetPosition)
    {
        // The offset keeps its height, so SignedAngle measures between the full 3D vectors and
        // takes only the sign from the up axis. A target level with self gives the pure horizontal
        // angle. A target at self's own position gives an angle of 0, hence Front.
        var to = targetPosition - self.position;
        // 角度を取得します
        float angle = Vector3.SignedAngle(self.forward, to, Vector3.up);
        return AngleToDirection(angle);
    }

    /// <summary>
    /// 方向を取得します
    /// </summary>
    /// <param name="selfPosition">自分自身の位置</param>
    /// <param name="selfForward">自分自身の正面</param>
    /// <param name="targetPosition">ターゲットの位置</param>
    /// <returns>方向</returns>
    public static Directions GetDirection(Vector3 selfPosition,Vector3 selfForward, Vector3 targetPosition)
    {
        // Same as the Transform overload, with position and forward passed in directly.
        var to = targetPosition - selfPosition;
        // 角度を取得します
        float angle = Vector3.SignedAngle(selfForward, to, Vector3.up);
        return AngleToDirection(angle);
    }

    /// <summary>
    /// Takes an offset that is already computed; only its direction matters, not its length.
    /// </summary>
    public static Directions GetDirection(Vector3 selfForward, Vector3 selfToTarget)
    {
        float angle = Vector3.SignedAngle(selfForward, selfToTarget, Vector3.up);
        return AngleToDirection(angle);
    }

    /// <summary>
    /// Directionを取得します(四方向)
    /// </summary>
    /// <param name="self">自分自身のトランスフォーム</param>
    /// <param name="targetPosistion">ターゲットの位置</param>
    /// <returns>方向</returns>
    public static Directions GetFourDirection(Transform self, Vector3 targetPosistion)
    {
        // Same angle as GetDirection, bucketed into four sectors.
        var to = targetPosistion - self.position;
        // 角度を取得します
        float angle = Vector3.SignedAngle(self.forward, to, Vector3.up);
        return AngleToFourDirection(angle);
    }

    /// <summary>
    /// 方向を取得します
    /// </summary>
    /// <param name="selfPosition">自分自身の位置</param>
    /// <param name="selfForward">自分自身の正面</param>
    /// <param name="targetPosition">ターゲットの位置</param>
    /// <returns>方向</returns>
    public static Directions GetFourDirection(Vector3 selfPosition,Vector3 selfForward, Vector3 targetPosition)
    {
        var to = targetPosition - selfPosition;
        // 角度を取得します
        float angle = Vector3.SignedAngle(selfForward, to, Vector3.up);
        return AngleToFourDirection(angle);
    }

    /// <summary>
    /// As with the 16-way overload, the length of selfToTarget does not matter.
    /// </summary>
    public static Directions GetFourDirection(Vector3 selfForward, Vector3 selfToTarget)
    {
        float angle = Vector3.SignedAngle(selfForward, selfToTarget, Vector3.up);
        return AngleToFourDirection(angle);
    }

    /// <summary>
    /// Directionを取得します(八方向)
    /// </summary>
    /// <param name="self">自分自身のトランスフォーム</param>
    /// <param name="targetPosistion">ターゲットの位置</param>
    /// <returns>方向</returns>
    public static Directions GetEightDirection(Transform self, Vector3 targetPosistion)
    {
        // Same angle as GetDirection, bucketed into eight sectors.
        var to = targetPosistion - self.position;
        // 角度を取得します
        float angle = Vector3.SignedAngle(self.forward, to, Vector3.up);
        return AngleToEightDirection(angle);
    }

    public static Directions GetEightDirection(Vector3 selfPosition,Vector3 selfForward, Vector3 targetPosition)
    {
        var to = targetPosition - selfPosition;
        // 角度を取得します
        float angle = Vector3.SignedAngle(selfForward, to, Vector3.up);
        return AngleToEightDirection(angle);
    }

    public static Directions GetEightDirection(Vector3 selfForward, Vector3 selfToTarget)
    {
        float angle = Vector3.SignedAngle(selfForward, selfToTarget, Vector3.up);
        return AngleToEightDirection(angle);
    }

    /// <summary>
    /// ゲームパッドの入力を向きに変換
    /// </summary>
    public static Directions PadToDirection(Vector2 vector)
    {
        // Zero
        if(vector.Equals(Vector2.zero))
        {
            // Only an exact zero stick returns Center; any tiny drift still yields a direction.
            return Directions.Center;
        }
        // 角度を取得します
        float angle = Vector2.SignedAngle(vector, Vector2.up);
        // Measuring from the stick vector to up makes right positive: (1,0) gives 90, Right; (0,1)
        // gives Front; (-1,0) gives -90, Left.
        return AngleToDirection(angle);
    }

    public static global::Game.Directions ToGameDirection(Directions oriD)
    {
        // A name-for-name mapping; combined flags fall to the default arm and throw.
        return oriD switch
        {
            Directions.Center => global::Game.Directions.Center,
            Directions.Front => global::Game.Directions.Front,
            Directions.FrontFrontRight => global::Game.Directions.FrontFrontRight,
            Directions.FrontRight => global::Game.Directions.FrontRight,
            Directions.RightFrontRight => global::Game.Directions.RightFrontRight,
            Directions.Right => global::Game.Directions.Right,
            Directions.RightBackRight => global::Game.Directions.RightBackRight,
            Directions.BackRight => global::Game.Directions.BackRight,
            Directions.BackBackRight => global::Game.Directions.BackBackRight,
            Directions.Back => global::Game.Directions.Back,
            Directions.BackBackLeft => global::Game.Directions.BackBackLeft,
            Directions.BackLeft => global::Game.Directions.BackLeft,
            Directions.LeftBackLeft => global::Game.Directions.LeftBackLeft,
            Directions.Left => global::Game.Directions.Left,
            Directions.LeftFrontLeft => global::Game.Directions.LeftFrontLeft,
            Directions.FrontLeft => global::Game.Directions.FrontLeft,
            Directions.FrontFrontLeft => global::Game.Directions.FrontFrontLeft,
            _ => throw new Exception("fail ori D"),
        };
    }
}
