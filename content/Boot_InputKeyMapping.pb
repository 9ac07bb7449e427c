+
BattleMoveField"	LeftStick:	LeftStick)
BattleMoveKeyField"Wasd:	LeftStick*
BattleOpenMenuField"Start:OpenMenu.
BattleOpenMenuKeyField"Escape:OpenMenu(
UIOnSouth"South:OnSouthButtonClick+
UI
OnSouthKey"Enter:OnSouthButtonClick%
UIOnEast"East:OnEastButtonClick*
UI	OnEastKey"Escape:OnEastButtonClick#
UIOnStart"Start:OnStartButton&
UIOnDpadUp"DpadUp:OnDpadUpButton*
UIOnDpadUpKey"UpArrow:OnDpadUpButton,
UI
OnDpadDown"DpadDown:OnDpadDownButton0
UIOnDpadDownKey"	DownArrow:OnDpadDownButton,
UI
OnDpadLeft"DpadLeft:OnDpadLeftButton0
UIOnDpadLeftKey"	LeftArrow:OnDpadLeftButton/
UIOnDpadRight"	DpadRight:OnDpadRightButton3
UIOnDpadRightKey"
RightArrow:OnDpadRightButton