/*
 * On start, passes CutinId and the show-figure flag to the AI action input as a cut-in event.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("カットインイベント.\nSuccess: 常に.\n")]
    [TaskName("カットインイベント")]
    public class SendCutinEventAction : ActionBase
    {
        [Tooltip("表示するカットインのId")]
        public string CutinId = null;

        [Tooltip("キャラクターを表示するか")]
        public bool isFigureCutin = true;

        public override void OnStart()
        {
            aiActionInput_.SendCutinEvent(CutinId, isFigureCutin);
        }
    }
}
