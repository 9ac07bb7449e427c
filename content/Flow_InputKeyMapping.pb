=
	GameClearReturnToTavern	GameClear"South:ReturnToTavern/
	GameClearRestart	GameClear"Start:Restart9
GameOverRetryLastCampGameOver"Start:RetryLastCamp:
GameOverReturnToTavernGameOver"East:ReturnToTavern