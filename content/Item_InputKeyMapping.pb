
NoneMoveNone"	LeftStick