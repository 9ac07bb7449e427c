/*
 * On each update writes the fixed string Value into the shared variable String and succeeds, so
 * other tasks reading that variable see the new value.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("指定した Shared String の値を変えるSuccess: 常に.")]
    [TaskName("Shared String 変更")]
    public class SetSharedString : ActionBase
    {
        [Tooltip("変更する変数")]
        public SharedString String;
        [Tooltip("変数に代入する値")]
        public string Value;

        public override TaskStatus OnUpdate()
        {
            String.Value = Value;

            return TaskStatus.Success;
        }
    }
}
