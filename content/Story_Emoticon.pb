#
Common02AngryImage/Angry*Pop