
NoneMoveNone"	LeftStick(
UIOnNorth"North:OnNorthButtonClick8
UIOnRShoulder"RightShoulder:OnRShoulderButtonClick