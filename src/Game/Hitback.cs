/*
 * Turns hitback parameters into a list of per-frame displacement vectors. A horizontal direction
 * is chosen by pattern, flattened, normalized and scaled by the distance. BezierCurve then samples
 * it over the horizontal frames with easing, a parabolic rise is added to the first vertical
 * frames, and consecutive points are differenced.
 */
using System.Collections.Generic;

namespace Game
{
    public static class Hitback
    {
        /// <summary>
        /// ヒットバックをFrame単位ごとに移動した際の変位量を算出する
        /// </summary>
        public static List<QuabetroVector3> CalcHitbackDisplacementPerFrame(HitbackParam param)
        {
            QuabetroVector3 dir;
            // HitbackParam is a struct passed by value, so defaulting an unset direction to Front
            // changes only this copy.
            param.HitbackDirection = param.HitbackDirection == default ?
                Directions.Front : param.HitbackDirection;

            switch (param.HitbackPattern)
            {
                case SkillEventCode.Types.HitbackPattern.AttackerOpposite:          // 攻撃者から見て対面方向
                    dir = (param.OpponentPosition - param.AttackerPosition)
                        .GetVector3ByRotateDirection(param.HitbackDirection);
                    // Y is zeroed before normalizing so that the length is horizontal only. For
                    // example, (3, 5, 4) becomes (3, 0, 4), normalizes to (0.6, 0, 0.8), and with
                    // a distance of 2 ends at (1.2, 0, 1.6).
                    dir.Y = default;    // Y方向に対して影響を与えることはない
                    dir = dir.Normalized;
                    break;
                case SkillEventCode.Types.HitbackPattern.AttackerForward:          // 攻撃者の向きから見る方向
                    dir = param.AttackerForward
                        .GetVector3ByRotateDirection(param.HitbackDirection);
                    dir.Y = default;    // Y方向に対して影響を与えることはない
                    dir = dir.Normalized;
                    break;
                default:
                    // Pattern values other than the two handled above throw instead of moving.
                    throw new KeyNotFoundException(
                        $"ヒットバックタイプ {param.HitbackPattern} は対応していません。");
            }

            dir *= param.MoveHorizontalDist;
            var nodes = new List<QuabetroVector3>
            {
                QuabetroVector3.Zero, dir
            };

            var curvePoints = BezierCurve.GetPoints(nodes, param.MoveHorizontalFrame,
                G.GameEaseToQuabetroEase(param.MoveHorizontalEase));

            // Equal frame counts are allowed. The check runs after the horizontal curve is already
            // built, and the vertical offsets are added only to the first MoveVerticalFrame
            // points.
            if (param.MoveVerticalFrame > param.MoveHorizontalFrame)
            {
                throw new HitbackException("垂直移動フレームは水平移動フレームより少なければならない");
            }

            // 垂直移動の方が少ない場合に垂直移動の計算を行う
            if (param.MoveVerticalFrame > 0)
            {
                var verticalList = new List<float>();
                // t runs from 0 to T - 1, so the final zero at t = T is never added. The last
                // offset is already close to the ground.
                for (var i = 0; i < param.MoveVerticalFrame; i++)
                {
                    var value = calcHitbackYTrajectory(i, param);
                    verticalList.Add(value);
                }

                for (var i = 0; i < verticalList.Count; i++)
                {
                    curvePoints[i].Y += verticalList[i];
                }
            }

            // 差分を算出する
            var displacementList = new List<QuabetroVector3>();
            // Absolute positions become per-frame steps, so the result has one entry fewer than
            // curvePoints.
            for (var i = 1; i < curvePoints.Count; i++)
            {
                displacementList.Add(curvePoints[i] - curvePoints[i - 1]);
            }

            return displacementList;
        }

        public struct HitbackParam
        {
            /// <summary>
            /// ヒットバックを行う場合の攻撃者の向き
            /// </summary>
            public QuabetroVector3 AttackerForward;

            /// <summary>
            /// ヒットバックを行う場合の攻撃者の位置
            /// </summary>
            public QuabetroVector3 AttackerPosition;

            /// <summary>
            /// ヒットバックを行う場合の対戦相手の位置
            /// </summary>
            public QuabetroVector3 OpponentPosition;

            public Directions HitbackDirection;
            public SkillEventCode.Types.HitbackPattern HitbackPattern;
            public float MoveHorizontalDist;
            public int MoveHorizontalFrame;
            public Ease MoveHorizontalEase;
            public float MoveVerticalDist;
            public int MoveVerticalFrame;
        }

        /// <summary>
        /// ヒットバック発生時の例外情報を表す
        /// </summary>
        class HitbackException : System.Exception
        {
            public HitbackException(string msg) : base(msg) { }
        }

        /// <summary>
        /// 垂直方向の変位を算出する
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        static float calcHitbackYTrajectory(int t, HitbackParam param)
        {
            // 放物線の数式
            // y = −4pt²/T² + 4pt/T

            var p = param.MoveVerticalDist;
            var T = param.MoveVerticalFrame;

            // The arc is 0 at t = 0 and peaks at p when t = T/2. With p = 2 and T = 4 it gives 0,
            // 1.5, 2 and 1.5. Because p is a float, the division is not integer division.
            return -4 * p * t * t / (T * T) + 4 * p * t / T;
        }
    }
}
