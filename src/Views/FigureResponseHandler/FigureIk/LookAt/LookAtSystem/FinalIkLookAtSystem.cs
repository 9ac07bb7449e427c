/*
 * LookAtSystem variant driven by Final IK. The base Init calls subInit, which wraps the setting's
 * Final IK LookAtController in a FinalIkLookAt and uses it as the implementation.
 */
using RootMotion.FinalIK;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt;
using Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    public class FinalIkLookAtSystem : LookAtSystem
    {
        protected override QuabetroLookAt.QuabetroLookAt lookAtImplement_ { get; set; }

        protected override void subInit(LookAtSystemSetting setting)
        {
            lookAtImplement_ = new FinalIkLookAt(setting.FinalIkNecessaryComponent.FinalIkLookAtController);
        }

        /// <summary>
        /// This inspector data is read only when SystemType is FinalIk, and subInit uses only the
        /// controller field.
        /// </summary>
        [System.Serializable]
        public struct NecessaryComponent
        {
            public LookAtController FinalIkLookAtController;
            public LookAtIkGazePoint FigureIkGazePoint;
        }
    }
}
