%
:FigureStoryCanTalkTalkToFigure