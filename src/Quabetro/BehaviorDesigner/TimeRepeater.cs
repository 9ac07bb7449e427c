/*
 * Decorator that keeps rerunning its child until a frame timer set in OnStart runs out. Switches
 * can make it stop on a child Success or Failure, ignore the timer, or cut off a running child
 * when time is up. The child's last result is kept in executionStatus, and the stop conditions are
 * checked once per child completion. When IsEndOnTimeUp is on, reevaluation through OnUpdate
 * watches the timer every tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/ClockIcon.png")]
    [TaskDescription("指定時間以内に子タスクをループで実行する。もし時間切れけど、子タスクはまだ実行してて場合は子タスクを待てて完了したら【Success】を返す。\n" +
                     "● Frame: どのくらいフレームをループする。\n" +
                     "● IsEndOnTimeUp: 時間終了したら、直ぐに【Success】を返すか？\n" +
                     "● RepeatForever: ずっとループするか？\n" +
                     "● EndOnSuccess: 子タスクが【Success】を返すと、タイマーも止まるか？ (IsEndOnTimeUp がオンに設定されてる場合のみ効果がある。\n" +
                     "● EndOnFailure: 子タスクが【failure】を返すと、タイマーも止まるか？\n")]
    public class TimeRepeater : DecoratorBase
    {
        [Tooltip("どのくらいフレームをループする")]
        public SharedInt Frame = 0;
        [Tooltip("時間終了したら、直ぐに【Success】を返すか？")]
        public bool IsEndOnTimeUp;
        [Tooltip("ずっとループするか？")]
        public SharedBool RepeatForever;
        [Tooltip("子タスクが【Success】を返すと、タイマーも止まるか？ (IsEndOnTimeUp がオンに設定されてる場合のみ効果がある。)")]
        public SharedBool EndOnSuccess;
        [Tooltip("子タスクが【failure】を返すと、タイマーも止まるか？")]
        public SharedBool EndOnFailure;
        
        private TaskStatus executionStatus = TaskStatus.Inactive;
        private int checkCount = 0;
        
        /// <summary>
        /// The timer key is a fixed string, so every TimeRepeater on the same blackboard reads one
        /// shared timer, and each OnStart sets it again.
        /// </summary>
        private bool isTimesUp_ => blackBoard_.Timer.IsEndFrame("TimeRepeater");
        private bool isFirstCheckCount => checkCount == 1;
        private void checkCountReset() => checkCount = 0;
        private void checkCountAdd() => checkCount++;
        
        public override void OnStart()
        {
            base.OnStart();
            
            // タイマー開始
            blackBoard_.Timer.SetFrame("TimeRepeater", Frame.Value);
        }
        
        // 毎フレーム実行
        public override bool CanReevaluate()
        {
            return IsEndOnTimeUp;
        }

        public override bool CanExecute()
        {
            // OnChildExecuted and OnEnd reset the count to 0, so only the first call after each
            // child completion evaluates the stop conditions; later calls return true and let the
            // child continue.
            checkCountAdd();
            
            var canExecute = true;
         
            // 子タスクが動行くばあい、子タスクが戻す条件を判断しなくてもいい
            if (isFirstCheckCount)
            {
                // 時間終わったら、新しいループすることしません
                canExecute = (RepeatForever.Value || isTimesUp_ == false) &&
                             // もし【EndOnFailure】がオンで、前回で失敗が起こったなら、実行し続かないで
                             (EndOnFailure.Value == false || (EndOnFailure.Value && executionStatus != TaskStatus.Failure));
                
                // もし【IsEndOnTimeUp】がオンで、時間終了したら、子タスク完了するのを待たずに実行し続かないで
                // もし【EndOnSuccess】がオンで、前回で子タスクがの戻された値が【Success】なら、実行し続かないで
                if ((IsEndOnTimeUp && isTimesUp_) ||
                    (EndOnSuccess.Value && executionStatus == TaskStatus.Success))
                {
                    canExecute = false;
                }   
            }

            return canExecute;
        }

        // 再検査(CanReevaluateがtrueな場合のみ実行)
        public override TaskStatus OnUpdate()
        {
            if (IsEndOnTimeUp)
            {
                // Failure here once time is up, or after a child Success when EndOnSuccess is on.
                return isTimesUp_ || (EndOnSuccess.Value && executionStatus == TaskStatus.Success) ? TaskStatus.Failure : TaskStatus.Success;
            }
            else return TaskStatus.Success;
        }

        // すべてのチェック通過して最後の戻る値
        public override TaskStatus OverrideStatus(TaskStatus status)
        {
            // The same stop cases become Success here; otherwise the incoming status passes
            // through. For example, with IsEndOnTimeUp and EndOnSuccess off, a run that stopped
            // because 60 frames elapsed returns the given status unchanged.
            if ((IsEndOnTimeUp && isTimesUp_) ||
                (EndOnSuccess.Value && executionStatus == TaskStatus.Success))
            {
                return TaskStatus.Success;
            }
            
            return status;
        }
        
        // 他のタスクが実行が終わると呼ばれる
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            checkCountReset();
            executionStatus = childStatus;
        }
        
        // 子タスクの実行終了したら、値をセットする
        public override void OnEnd()
        {
            checkCountReset();
            executionStatus = TaskStatus.Inactive;
        }
        
        public override void OnReset()
        {
            // Defaults are zero frames with EndOnFailure on.
            Frame = 0;
            checkCountReset();
            EndOnFailure = true;
        }
    }
}
