
BattleBattle
MenuMenu
TalkTalk
	GamePause	GamePause
DeathDeath