,
BattleMoveBattle"	LeftStick:	LeftStick*
BattleMoveKeyBattle"Wasd:	LeftStick+
BattleOpenMenuBattle"Start:OpenMenu/
BattleOpenMenuKeyBattle"Escape:OpenMenu
MenuMoveMenu"	LeftStick-
TalkNextMessageTalk"South:NextMessage0
TalkNextMessageKeyTalk"Enter:NextMessage-
TalkSkipMessageTalk"Start:SkipMessage'
	GamePauseMove	GamePause"	LeftStick%
DeathReviveDeath"South:Revive(
Death	ReviveKeyDeath"Enter:Revive(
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