/*
 * Gives the figure a status by running a named action on its view model, picked by Status, and
 * then succeeds. Each enum value maps to one action id, and a value outside the switch does
 * nothing.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    public class SetStatusAction : ActionBase
    {
        public StatusType Status;

        public enum StatusType
        {
            Invincible, // 無敵
            NoDamage, // ノーダメージ
        }

        public override TaskStatus OnUpdate()
        {
            switch (Status)
            {
                case StatusType.Invincible:
                    // 仮の無敵付与
                    figureViewModel_.Action("DebugAddStatus001", false);
                    break;
                case StatusType.NoDamage:
                    // 仮のノーダメージ付与
                    figureViewModel_.Action("DebugAddStatus002", false);
                    break;
            }
            return TaskStatus.Success;
        }
    }
}
