
Slime

GuardSlime
SlimeMother
	SlimeKing
	RedDragon