#

GuardSlimeBorn"CombatLastStand