/*
 * Rule that keeps look-at off: GetActive always returns false, whatever the state.
 */
namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    internal class ForceOff : ActiveRule
    {
        public override bool GetActive() => false;
        public override LookAtRule.RuleType Type { get; } = LookAtRule.RuleType.ForceOff;
    }
}
