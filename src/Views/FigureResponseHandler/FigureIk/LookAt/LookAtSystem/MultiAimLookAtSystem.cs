/*
 * LookAtSystem variant that uses an Animation Rigging rig. When the setting allows switching, one
 * EnableSwitchRigMultiAimLookAt object serves both as the IK implementation and as the target of a
 * RigSwitcher, which becomes settingSwitcher_. Otherwise a plain MultiAimLookAt is used, and
 * requests to change settings do nothing.
 */
using NaughtyAttributes;
using RootMotion.FinalIK;
using UnityEngine.Animations.Rigging;
using Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt;
using Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    /// <summary>
    /// 純粋な MutiAim
    /// </summary>
    public class MultiAimLookAtSystem : LookAtSystem
    {
        protected override QuabetroLookAt.QuabetroLookAt lookAtImplement_ { get; set; }
        
        protected override void subInit(LookAtSystemSetting setting)
        {
            if (setting.CanSwitchIkSetting)
            {
                var enableSwitchRigLookAt =
                    new EnableSwitchRigMultiAimLookAt(setting.MultiAimNecessaryComponent.DefaultRig);
                lookAtImplement_ = enableSwitchRigLookAt;
                // The switcher is given the same object that was just stored as lookAtImplement_,
                // along with the user and the switch duration.
                settingSwitcher_ = new RigSwitcher(enableSwitchRigLookAt,
                    setting.SwitchRigInfo,
                    setting.User,
                    setting.IkSettingSwitchSecond);
            }
            else
            {
                lookAtImplement_ = new MultiAimLookAt(setting.MultiAimNecessaryComponent.DefaultRig);
            }
        }
        
        [System.Serializable]
        public struct NecessaryComponent
        {
            [Label("デフォルトのRig")][AllowNesting]
            public Rig DefaultRig;
        }

        
    }
}
