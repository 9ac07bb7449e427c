
表示
*FPSShowFps
*ログDebugLog"F6 
*カメラ調整AdjustCamera
	*常駐UIToggleResidentUi
マップ選択	SelectMap!
ナラティブNarrativeDebug!
雑談テストCasualTalkTest'
デバッグ値DebugValueSwitchMenu,
デバッグ表示ChangeDebugInfoDisplay