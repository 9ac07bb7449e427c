// A UI that UiMediator shows, hides and sorts through the control target it inserts under it.
using UnityEngine;

namespace Ui.UiMediator.UiSetting
{
    public interface IMediatorSettingMember
    {
        UiMediatorControlTarget MediatorControlTarget { get; set; }

        Transform GetSelfTransform();
    }
}
