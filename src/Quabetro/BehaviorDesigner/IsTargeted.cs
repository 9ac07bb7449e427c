/*
 * Condition that asks the game field whether any figure targets the chosen character. That
 * character is either the owner, found through its view model's figure, or the player, found
 * through ReadField.Player. The condition returns Success when that character is targeted.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using static FigureAi;
using static Quabetro.Middleware.GameMaster;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 敵に狙われている？
    /// 敵に狙われているかの判定
    /// # IsTargeted
    /// </summary>
    [TaskName("敵に狙われている？")]
    [TaskDescription("いずれかの敵の攻撃対象になっているか判定する.\nSuccess: 狙われている.\nFail: 狙われていない.")]
    public class IsTargeted : ConditionalBase
    {
        public enum TargetedCharacterType
        {
            Self,
            Player,
        }

        [Tooltip("誰が狙われているか.\nSelf: 自分.\nPlayer: プレイヤー.")]
        public TargetedCharacterType TargetCharacter;

        public override TaskStatus OnUpdate()
        {
            bool result = false;

            // An enum value outside both cases leaves result false, which gives Failure.
            switch (TargetCharacter)
            {
                case TargetedCharacterType.Self:
                    // The owner's id comes from figureViewModel_ here, not from figureData_.
                    result = ReadField.HasTargeted(figureViewModel_.Figure.Id);
                    break;
                case TargetedCharacterType.Player:
                    var playerId = ReadField.Player.Id;
                    result = ReadField.HasTargeted(playerId);
                    break;
            }

            return result ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
