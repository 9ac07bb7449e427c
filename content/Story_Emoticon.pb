
Common02AngryImage/Angry