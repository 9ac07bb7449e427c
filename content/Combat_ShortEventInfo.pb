:
CombatFinisher001_CombatFinisher JCombatFinisherBlow