/*
 * Look-at rule that is active exactly when the supplied idle check returns true; a null check
 * makes it always inactive.
 */
using System;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    internal class DefaultRule : ActiveRule
    {
        private Func<bool> isIdleState_;
        public override LookAtRule.RuleType Type { get; } =  LookAtRule.RuleType.Default;

        public DefaultRule(Func<bool> isIdleState)
        {
            isIdleState_ = isIdleState;
        }

        public override bool GetActive()
        {
            return isIdleState_?.Invoke() ?? false;
        }
    }
}
