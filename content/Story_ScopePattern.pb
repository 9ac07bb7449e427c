
StoryCanTalk*CanTalk