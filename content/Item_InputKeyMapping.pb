
NoneMoveNone"	LeftStick(
UIOnNorth"North:OnNorthButtonClick