
CombatAlive
ActivateFloorTrap