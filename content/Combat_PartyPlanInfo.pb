#ìCombatSlimeHunt
Slime hunt é9