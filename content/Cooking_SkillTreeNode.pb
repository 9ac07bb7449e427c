"Š9
Fire slash(<2CombatFireSlash