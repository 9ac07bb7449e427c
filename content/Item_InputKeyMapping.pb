
NoneMoveNone"	LeftStick*
UIOnNorth"UiNorth:OnNorthButtonClick