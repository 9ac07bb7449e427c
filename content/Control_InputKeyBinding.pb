$
West<Gamepad>/buttonWestButton&
North<Gamepad>/buttonNorthButton.
LeftShoulder<Gamepad>/leftShoulderButton0
RightShoulder<Gamepad>/rightShoulderButton,
LeftTrigger<Gamepad>/leftTriggerButton3
RightTrigger<Gamepad>/rightTriggerButton%š™™>)

RightStick<Gamepad>/rightStickValue4
RightStickPress<Gamepad>/rightStickPressButton!
Space<Keyboard>/spaceButton)
	LeftShift<Keyboard>/leftShiftButton
KeyE<Keyboard>/eButton
KeyQ<Keyboard>/qButton
KeyF<Keyboard>/fButton
Tab<Keyboard>/tabButton