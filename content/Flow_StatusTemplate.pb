
DeathDeath0