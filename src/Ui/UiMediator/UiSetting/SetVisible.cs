/*
 * Shows a member with alpha 1 when the setting's target accepts it, and hides it with alpha 0
 * otherwise, the reverse of SetInvisible.
 */
using Ui.UiMediator.UiSetting.Process;

namespace Ui.UiMediator.UiSetting
{
    /// <summary>
    /// 可視化する
    /// </summary>
    public class SetVisible : SettingProcess
    {
        public override void ValidProcess<T>(T target) => setCanvasGroupAlpha(target, 1.0f);
        public override void FailProcess<T>(T target) => setCanvasGroupAlpha(target, 0.0f);
    }
}
