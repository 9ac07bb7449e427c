
CombatAlive