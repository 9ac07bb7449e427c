
Goblin