
Slime

GuardSlime
SlimeMother
	SlimeKing