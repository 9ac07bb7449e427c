/*
 * Action that succeeds once Frame game frames have passed since it started, measured with
 * GameMaster.Frame.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 指定フレーム待つ
    /// </summary>
    [TaskDescription("指定フレーム待つ\n" + "● Frame：待つフレーム\n" + "【Success】: 指定したフレームが経過した")]
    [TaskIcon("{SkinColor}WaitIcon.png")]
    [TaskName("指定フレーム待つ")]
    public class WaitFrame : ActionBase
    {
        /// <summary>
        /// 待つフレーム
        /// </summary>
        [Tooltip("待つフレーム")]
        public int Frame;

        /// <summary>
        /// 開始が行われたフレーム
        /// </summary>
        private int startFrame_;
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart() => startFrame_ = Middleware.GameMaster.Frame;
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override TaskStatus OnUpdate()
        {
            // With Frame 3 and a start at frame 100, updates return Running until the counter
            // reaches 103; a Frame of zero or less succeeds on the first update.
            if (Middleware.GameMaster.Frame - startFrame_ >= Frame)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }
    }
}
