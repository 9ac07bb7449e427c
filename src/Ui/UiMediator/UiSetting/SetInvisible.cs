/*
 * Hides a member by setting its CanvasGroup alpha to 0 when the setting's target accepts it, and
 * shows it with alpha 1 otherwise.
 */
using Ui.UiMediator.UiSetting.Process;

namespace Ui.UiMediator.UiSetting
{
    /// <summary>
    /// 不可視化する
    /// </summary>
    public class SetInvisible : SettingProcess
    {
        public override void ValidProcess<T>(T target) => setCanvasGroupAlpha(target, 0.0f);
        public override void FailProcess<T>(T target) => setCanvasGroupAlpha(target, 1.0f);
    }
}
