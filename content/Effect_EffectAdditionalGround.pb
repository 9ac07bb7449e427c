+
CombatHitSpark(floor)"CombatSlashDecal