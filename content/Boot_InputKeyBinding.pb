'
	LeftStick<Gamepad>/leftStickValue
WasdwasdKeyboardValue&
South<Gamepad>/buttonSouthButton$
East<Gamepad>/buttonEastButton 
Start<Gamepad>/startButton#
DpadUp<Gamepad>/dpad/upButton'
DpadDown<Gamepad>/dpad/downButton'
DpadLeft<Gamepad>/dpad/leftButton)
	DpadRight<Gamepad>/dpad/rightButton!
Enter<Keyboard>/enterButton#
Escape<Keyboard>/escapeButton%
UpArrow<Keyboard>/upArrowButton)
	DownArrow<Keyboard>/downArrowButton)
	LeftArrow<Keyboard>/leftArrowButton+

RightArrow<Keyboard>/rightArrowButton