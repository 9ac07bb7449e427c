<
CombatCarryCarryFormation2CombatCarryHoldJCombatThrown