/*
 * Starts a move toward a target. It ends at once when the destination satisfies IsZero. Otherwise
 * it follows the target's Transform when IsHoming is set, or heads for the fixed destination, and
 * then waits in CalcPath.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Tooltip = UnityEngine.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    public abstract class MoveToTarget : MoveBase
    {
        [Tooltip("追尾するか")] public bool IsHoming;
        
        protected abstract Transform getTarget();

        protected override void statusStart()
        {
            var destination = calcDestination();
            if (destination.IsZero())
            {
                end();
                return;
            }

            if (IsHoming)
            {
                setDestination( getTarget());
            }
            else
            {
                setDestination( destination);
            }
            setStatus(States.CalcPath);
        }
    }
}
