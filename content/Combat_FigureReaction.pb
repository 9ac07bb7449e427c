#

GuardSlimeBorn"CombatLastStand$
SlimeMotherBorn"CombatCallSlime