/*
 * Puts a dodge and running on one input through the base class's quick-release timing. A press
 * with the left stick centred sends the avoidance command at once. Otherwise a release within the
 * dash-avoidance threshold sends it through onCancel. Reaching the performed phase turns running
 * on, and cancel turns it off.
 */
using Quabetro.Middleware;
using Game;
using UnityEngine;
using UnityEngine.InputSystem;
using Debug = System.Diagnostics.Debug;

namespace TdInputAction
{
    public class DashAndRolling : TdFigureInputActionBase
    {
        double dashStartTime_ = 0;
        bool dodgedOnPress_ = false;

        protected override void init()
        {
            // Sets the base class's quick-release window, so onCancel runs only when the release
            // comes within this threshold of the press.
            cancelTime_ = G.FigureConfig.DashAvoidanceThreshold;

        }
        protected override void onAction(InputAction.CallbackContext context, Master.InputKeyMappingOption option)
        {
            if (context.started)
            {
                dashStartTime_ = context.time;

                // With the stick centred the dodge fires on press, so onCancel skips the dodge on
                // a quick release.
                dodgedOnPress_ = tdInputActionManager_.LeftDirection == Directions.Center;
                if (dodgedOnPress_)
                {
                    tdInputActionManager_.SendWeaponActionCommand
                    (
                        "AvoidanceAction",
                        ActionInputType.Push,
                        0,
                        true
                    );
                }
            }
            else if(context.performed)
            {
                figureViewModel_.UpdateRun(true);
            }
            else if (context.canceled)
            {
                figureViewModel_.UpdateRun(false);
            }
        }

        /// <summary>
        /// The base class calls this before onAction on a quick release; it returns early when the
        /// press already dodged, so one press never sends two dodges.
        /// </summary>
        protected override void onCancel()
        {
            if (dodgedOnPress_)
            {
                return;
            }
            tdInputActionManager_.SendWeaponActionCommand
            (
                "AvoidanceAction",
                ActionInputType.Push,
                0,
                true
            );
        }
    }
}
