
無敵 
Invincible'
AI オン/オフ AiTurnOnOffToggle)
デバッグスキル使用 UseSkill
状態追加 	AddStatus.
デバッグ状態追加 AddStatusByDebug
状態削除 RemoveStatus
アイテム追加 AddItem&
アイテムドロップ DropItem'
まとめてドロップ 	DropItems'
ドロップテスト DropItemTest)
エフェクト 1-99 TestEffect100 ,
エフェクト 100-199 TestEffect200 ,
エフェクト 200-299 TestEffect300 
食材追加 AddFoodItem -
アミュレット追加 AddAmuletItem +
スキル変更 ChangeExtraEquipment (
パッシブ付与 AddPassiveItem 1
パーティ入れ替え ChangePartyMember #
装備変更 ChangeEquipment 0
アミュレットドロップ 
DropAmulet '
撃破ドロップ DeathDropItem %
ターゲット変更 Retarget *
ログ切り替え SwitchLogEnabled 
削除 Delete %
AIツリー変更 ChangeAiTree %
AIモード変更 ChangeAiMode 
テレポート Teleport  
感情表示 ShowEmoticon *
フィギュア資料 TimeUpMessage 4
パーティプラン達成 CompletePartyPlan 0
デバッグ情報表示 DebugInfoDisplay #
基礎能力値 StatsSetting 2
スキルで能力値設定 SetStatsBySkill "
リアクション Reaction 
被ダメ方向 HitBack -
索敵範囲の描画 DrawSearchSensor E
)フィギュア生成(絞り込み検索) FigureTypeMenuParent )
フィギュア生成 CreateFigure %
警告信号 CreateAlertSignal 
無敵
Invincible'
AI オン/オフAiTurnOnOffToggle)
デバッグスキル使用UseSkill
状態追加	AddStatus.
デバッグ状態追加AddStatusByDebug
状態削除RemoveStatus
アイテム追加AddItem&
アイテムドロップDropItem'
まとめてドロップ	DropItems'
ドロップテストDropItemTest)
エフェクト 1-99TestEffect100 ,
エフェクト 100-199TestEffect200 ,
エフェクト 200-299TestEffect300 
食材追加AddFoodItem -
アミュレット追加AddAmuletItem +
スキル変更ChangeExtraEquipment (
パッシブ付与AddPassiveItem 1
パーティ入れ替えChangePartyMember #
装備変更ChangeEquipment 0
アミュレットドロップ
DropAmulet '
撃破ドロップDeathDropItem %
ターゲット変更Retarget *
ログ切り替えSwitchLogEnabled 
削除Delete %
AIツリー変更ChangeAiTree %
AIモード変更ChangeAiMode 
テレポートTeleport  
感情表示ShowEmoticon *
フィギュア資料TimeUpMessage 4
パーティプラン達成CompletePartyPlan 0
デバッグ情報表示DebugInfoDisplay #
基礎能力値StatsSetting 2
スキルで能力値設定SetStatsBySkill "
リアクションReaction 
被ダメ方向HitBack -
索敵範囲の描画DrawSearchSensor E
)フィギュア生成(絞り込み検索)FigureTypeMenuParent )
フィギュア生成CreateFigure %
警告信号CreateAlertSignal 