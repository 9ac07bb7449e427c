'
StorySelect<Gamepad>/selectButton