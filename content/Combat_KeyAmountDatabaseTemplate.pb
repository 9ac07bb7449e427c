
CombatPlanStrike