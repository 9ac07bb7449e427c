(
UiNorth<Gamepad>/buttonNorthButton