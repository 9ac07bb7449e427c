/*
 * Abstract look-at switch: GetActive says whether aiming applies; Type names the rule.
 */
namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    internal abstract class ActiveRule
    {
        public abstract bool GetActive();
        public abstract LookAtRule.RuleType Type { get; }
    }
}
