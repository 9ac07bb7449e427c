
	GameClear	GameClear
GameOverGameOver