/*
 * Gauge kinds; NoneGaugeType is 0 and the rest follow in declaration order.
 */
namespace Game
{
    public enum PointGaugeType
    {
        NoneGaugeType,
        HealthGauge,
        StaminaGauge,
        PlanGauge,
        BreakPartsHealthGauge,
        TargetGauge,
        ToughnessGauge,
        StackGauge
    }
}
