/*
 * Decides whether a moving figure fires a pin-down attack. It fails unless the figure is moving, a
 * target of the configured kind is closer than the set distance, the blackboard cooldown allows
 * it, and a random roll passes. On success it registers the interval on the blackboard and sets a
 * latch, so later updates succeed at once until OnEnd clears it.
 */
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription(
        "移動中に誰が一定距離内に入るかどうか判定する\n" +
        "Success: 発動する.\n" +
        "Failure: 発動しない.")]
    [TaskName("牽制攻撃を発動するか.")]
    public class CanUsePinDownAttack : ConditionalBase
    {
        [Header("判定する対象の種類")] 
        public TargetType_ TargetType = default;
        [Header("発動距離")] public int distance = 0;
        [Header("牽制攻撃を発動する確率")] public int PinDownAttackPob = 0;
        [Header("再発動できる間隔時間")] public int IntervalFrame = 0;

        /// <summary>
        /// Latch set on success and cleared in OnEnd, so OnUpdate calls in between return Success
        /// without repeating the distance, cooldown or chance checks.
        /// </summary>
        private bool IsReevaluateCheckPass = false;
        
        public override TaskStatus OnUpdate()
        {
            if (IsReevaluateCheckPass) return TaskStatus.Success;
            
            if (!figureData_.IsMoving) return TaskStatus.Failure;

            bool isDistanceCheckPass = false;
            // Every case compares with a strict less-than, so a distance of 0 can never pass.
            // Player and MainCharacterInTactics take the first match from FigureWithInRange and
            // measure it again with CalcDistance.
            switch (TargetType)
            {
                case TargetType_.MainTarget:
                    isDistanceCheckPass = figureAi_.ToTargetDistance < distance;
                    break;
                case TargetType_.AnyMapObject:
                    var mapObjectList = figureViewModel_.FigureWithInRange(distance).Where(v => v.IsMapObject);
                    isDistanceCheckPass = mapObjectList.Count() > 0;
                    break;
                case TargetType_.Player:
                    // Only the first player found in range is measured; if there is none, the
                    // check stays false and the task fails.
                    var player = figureViewModel_.FigureWithInRange(distance).Where(v => v.IsPlayer).FirstOrDefault();
                    if (player != null)
                    {
                        isDistanceCheckPass = figureAi_.CalcDistance(player) < distance;
                    }
                    break;
                case TargetType_.Friend:
                    var friends = figureViewModel_.FigureWithInRange(distance).Where(v => v.IsSamePartyId(figureViewModel_.Figure.PartyId));
                    isDistanceCheckPass = friends.Count() > 0;
                    break;
                case TargetType_.MainCharacterInTactics:
                    var mainTarget = figureViewModel_.FigureWithInRange(distance).Where(v => v.Id == blackBoard_.Tactics.MainCharacter).FirstOrDefault();
                    if (mainTarget != null)
                    {
                        isDistanceCheckPass = figureAi_.CalcDistance(mainTarget) < distance;
                    }
                    break;
            }

            if (!isDistanceCheckPass)
            {
                Logger.Log("距離はまだ還不到", "PinDownAttack");
                return TaskStatus.Failure;
            }

            // Blocks only when a start frame exists, it is not the current frame and the timer for
            // the key has not ended, so a trigger recorded in this same frame does not block
            // itself.
            if (blackBoard_.StartFrame.ContainsKey("PinDownAttack") && blackBoard_.StartFrame["PinDownAttack"] != Time.frameCount && !blackBoard_.Timer.IsEndFrame("PinDownAttack"))
            {
                Logger.Log("牽制攻撃は指定した時間以内再発動しない", "PinDownAttack");
                return TaskStatus.Failure;
            }
            
            // The int overload of Random.Range excludes its upper bound, so the roll is 0 to 100.
            // For example, a value of 30 passes on rolls 0 to 29, which is 30 of 101 values; 0
            // never passes and 101 or more always passes.
            if (Random.Range(0, 101) >= PinDownAttackPob)
            {
                Logger.Log("牽制攻撃は確率判定失敗", "PinDownAttack");
                return TaskStatus.Failure;
            }
            
            Logger.Log("牽制攻撃発動する", "PinDownAttack");
            // Registers the interval under the same key that the cooldown check above reads.
            blackBoard_.SetFrameForReceivedEvent("PinDownAttack", IntervalFrame);
            IsReevaluateCheckPass = true;
            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Clears the latch so the next run of the task performs every check again.
            IsReevaluateCheckPass = false;
        }

        public enum TargetType_
        {
            /// <summary>
            /// FigureAiに登録されているターゲット
            /// </summary>
            MainTarget,
            /// <summary>
            /// マップオブジェクト
            /// </summary>
            AnyMapObject,
            /// <summary>
            /// プレイヤー
            /// </summary>
            Player,
            /// <summary>
            /// 味方
            /// </summary>
            Friend,
            /// <summary>
            /// 戦術で指定したメインキャラクター
            /// </summary>
            MainCharacterInTactics,
        }
    }
}
