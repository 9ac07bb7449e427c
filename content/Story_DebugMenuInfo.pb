
表示
*FPSShowFps
*FPSリセットResetFps
*ログDebugLog"F6 
*カメラ調整AdjustCamera
	*常駐UIToggleResidentUi5
*パーティアクションUITogglePartyActionUi
*画質ShowGraphicQuality

*ライトShowLightSetting
マップ選択	SelectMap
	マップ!
*マップ全開放
MapOpenAll1
*フォグオブウォー有効EnableFogOfWar2
*フォグオブウォー無効DisableFogOfWar
*A*AStarOption#
*シード表示ShowDungeonSeed?
%*シード指定して再読み込みSetDungeonSeedToReload#
*ステージ非表示	HideStage*
*オブジェクト非表示
HideObject
フィギュア%
*フィギュア生成OpenFigures:
%*プレイヤーフィギュア生成OpenPlayerFigures8
*操作フィギュア選択SelectDebugControlFigure3
!*スキル使用(プレイヤー)UseActionSkillD
-*デバッグスキル使用(プレイヤー)UseDebugActionSkillG
'*スキル使用(フィギュア選択)UseActionSkillBySelectFigure
*AIデバッグAiDebugMunu!
ナラティブNarrativeDebug!
雑談テストCasualTalkTest
カットイン	ShowCutIn"
タスク達成AchievePlanTask#
ABテストOpenSwitchAbTestMenu'
デバッグ値DebugValueSwitchMenu,
デバッグ表示ChangeDebugInfoDisplay
音量#
*マスターSwitchMasterVolume
*BGMSwitchBgmVolume
*SESwitchSeVolume