)
BattleDashBattle"LeftTrigger:Dash*
BattleDashKeyBattle"	LeftShift:Dash4
BattleRollBattle"RightTrigger:DashAndRolling0
BattleRollKeyBattle"Space:DashAndRolling,
BattleAttackBattle"West2WeaponAction1
BattleSkillBattle"North2CommonSkillAction3
BattleSkillKeyBattle"KeyE2CommonSkillAction0
BattleUseItemBattle"DpadDown2UseItemSlot/
Battle
UseItemKeyBattle"KeyQ2UseItemSlot3
BattleNextItemBattle"	DpadRight:NextItemSlot2
BattlePrevItemBattle"DpadLeft:PrevItemSlot2
Battle	NextSkillBattle"DpadUp:NextSkillSlot7
BattleTargetBattle"RightStickPress:ToggleTarget.
Battle	TargetKeyBattle"Tab:ToggleTarget6
BattleSwitchTargetBattle"
RightStick:
RightStick6
BattleInteractBattle"South2Interaction:Decide8
BattleInteractKeyBattle"KeyF2Interaction:Decide6
BattlePauseBattle"RightShoulder:GamePauseStartY
BattlePartyActionBattle"LeftShoulder*	Party:!SwitchSpecialActionKeybindByPartyC
BattleSelectMemberParty"
RightStick:SelectPartySpecialAction=
BattleUseMemberSkillParty"South:UsePartySpecialAction7
BattleCameraActionBattle"LeftTrigger*
Camera8
BattleRotateCameraCamera"
RightStick:RotateCameraG
BattleRotateCameraResetCamera"RightStickPress:RotateCameraResetK
BattleFixedRightRotateCameraCamera"	DpadRight:FixedRightRotateCameraD
BattleCameraRotateReversalCamera"DpadUp:CameraRotateReversal;
	GamePauseResume	GamePause"RightShoulder:GamePauseEnd4
UI
OnLTrigger"LeftTrigger:OnLTriggerButtonClick5
UI
OnRTrigger"RightTrigger:OnRTriggerButtonClick-
UIOnLeftStick"	LeftStick:OnLeftStickMove;
UIOnLeftStickPress"CombatIgnitionKey:OnLeftStickPress%
UIOnWest"West:OnWestButtonClick