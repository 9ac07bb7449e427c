
	SlimeKingØ