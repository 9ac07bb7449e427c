?
BattleStartPartyPlanBattle"CombatPlanKey:StartPartyPlanI
BattlePartyPlanIgnitionBattle"CombatIgnitionKey:PartyPlanIgnition