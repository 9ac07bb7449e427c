
BattleField