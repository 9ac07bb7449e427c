‡9Rally(¬2CombatRally'ˆ9Grab2
CombatGrab:Combat_GrabThrow‰9Finisher(x2CombatFinisher