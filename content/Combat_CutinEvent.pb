1
AdventurerCombatRallyCombatBanner"Rally!(