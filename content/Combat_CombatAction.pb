4
Combat_GrabThrow:Auto:CombatThrow:
CombatGrab