/*
 * Base for what a UI setting does to each member: subclasses define the reactions for a passed and
 * a failed target check, and the helper sets alpha on the member's canvas group.
 */
namespace Ui.UiMediator.UiSetting.Process
{
    /// <summary>
    /// 状態をどうするのか
    /// </summary>
    public abstract class SettingProcess
    {
        /// <summary>
        /// SettingTargetの結果が正であるとき
        /// </summary>
        public abstract void ValidProcess<T>(T target) where T : IMediatorSettingMember;

        /// <summary>
        /// SettingTargetの結果が否であるとき
        /// </summary>
        public abstract void FailProcess<T>(T target) where T : IMediatorSettingMember;

        protected void setCanvasGroupAlpha<T>(T target,float alpha) where T : IMediatorSettingMember
        {
            target.MediatorControlTarget.CanvasGroup.alpha = alpha;
        }

    }
}
