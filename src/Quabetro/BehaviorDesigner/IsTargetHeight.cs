/*
 * Condition that compares the vertical offset from the owner's transform to a chosen target figure
 * against a tolerance of 2 units. The target is resolved through figureAi_ by matching enum names,
 * once in isTargetNull and again in OnUpdate. A missing target gives Failure. Higher and Lower
 * require the offset to exceed the tolerance in that direction, and Same requires it to stay
 * within the tolerance.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ ターゲットとの高さ
    /// ターゲットとの高さ
    /// # IsTargetHeight
    /// </summary>
    [TaskName("ターゲットとの高さ")]
    [TaskDescription("ターゲットとの高さ")]
    public class IsTargetHeight : ConditionalBase
    {
        /// <summary>
        /// This is the tolerance band shared by all three modes. Offsets within it count as the
        /// same height.
        /// </summary>
        private float allowableInterval_ = 2;

        [Header("判定する対象の種類")]
        public TargetTypes TargetType = TargetTypes.Target;
        /// <summary>
        /// Each name must exist in FigureAi.TargetType, because convertType parses by name.
        /// </summary>
        public enum TargetTypes 
        {
            Target,
            Player,
            NearestDeathParty, // 最も近くで死亡しているパーティー
            NearestEnemy, // 最も近くで敵勢力
            NearestDeathFigure, // 最も近くで死亡しているフィギュア
            NearestDeathHumanoid, // 最も近くで死亡しているヒューマノイド
            NearestDeathHumanCorpseStripping, // 最も近くで死亡していて、死体剥ぎ取り可能なヒューマノイド
            PartyLeader, // プレイヤー以外が対象の場合、そのパーティのリーダー
        }

        [Header("判定モード")]
        public Modes Mode;
        public enum Modes
        {
            Higher,
            Same,
            Lower,
        }

        public override TaskStatus OnUpdate()
        {
            if (isTargetNull())
            {
                return TaskStatus.Failure;
            }
            else
            {
                var figure = figureAi_.GetFigure(convertType(TargetType));
                // The value is positive when the target is above the owner. For example, target y
                // 5 and owner y 2 give 3, which is Higher because 3 exceeds 2.
                float targetHeight = figure.Transform.position.y - transform.position.y;
                float abs = Mathf.Abs(targetHeight);

                bool satisfyCondition = false;
                switch (Mode)
                {
                    case Modes.Higher:
                        satisfyCondition = targetHeight > 0 && abs > allowableInterval_;
                        break;
                    case Modes.Same:
                        // The test is inclusive, so an offset of exactly 2 in either direction
                        // counts as Same rather than Higher or Lower.
                        satisfyCondition = abs <= allowableInterval_;
                        break;
                    case Modes.Lower:
                        // This mirrors Higher. Target y 0 and owner y 3 give -3, which is Lower.
                        satisfyCondition = targetHeight < 0 && abs > allowableInterval_;
                        break;
                }
                
                return satisfyCondition ? TaskStatus.Success : TaskStatus.Failure;
            }
        }
        
        
        private bool isTargetNull()
        {
            return (figureAi_.GetFigure(convertType(TargetType)) == null);
        }
        
        // FigureAi.TargetTypeと当該クラスのTargetTypesを名前で紐づける
        private FigureAi.TargetType convertType(TargetTypes type)
        {
            Type enumType = typeof(FigureAi.TargetType);
            return (FigureAi.TargetType)Enum.Parse(enumType, type.ToString());
        }
    }
}
