/*
 * Rule that keeps look-at on: GetActive always returns true.
 */
namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    internal class ForceOn : ActiveRule
    {
        public override bool GetActive() => true;
        public override LookAtRule.RuleType Type { get; } = LookAtRule.RuleType.ForceOn;
    }
}
