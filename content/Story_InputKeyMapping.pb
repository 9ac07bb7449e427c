7
BattleOpenMapPageBattle"StorySelect:OpenMapPage