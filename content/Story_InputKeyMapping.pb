0
BattleOpenMapPageBattle"East:OpenMapPage