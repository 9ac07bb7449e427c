// The story group's master data: story s01's scenario (its sheet is content/scenario/Story.tsv) and next node,
// casual talk, the debug menu, party notifications, statuses, an emoticon and the map page's input.
using System.Linq;
using Game;
using Master;

public static partial class Program
{
    static partial void StoryTables()
    {
        // s01 (BootTables) goes on when the barkeeper's talk ends on "A" (asked about the dungeon): node s01_002.
        // A scenario id names its story before the first '_' (ScenarioInfo.LoadInit); a node id its story likewise.
        // Story s7601 (a common story from the new game on) hears of the game while one of its actors is on stage: the
        // knight of the party (given a scenario) or the barkeeper (created by its scenario); getting a potion moves it on,
        // at its second node it waits for meat. At its first node the barkeeper talks of the dungeon; from the second on
        // he trades (s7601_trade), and the knight's talk, once the node clears the bar's, calls the barkeeper over
        // (s7601_barkeeper, which lets the barkeeper talk and gives the knight his talk of the dungeon back), then, once
        // provided, is his talk of the dungeon again.
        Write("Story", "StoryInfo", new[]
        {
            new StoryInfo { Id = "s7601", Title = "Provisions", Type = StoryInfo.Types.Type.Common, DefaultStart = true,
                ActorInfos = { new ActorInfo { ActorKey = "Knight", Name = "Knight", FigureTemplateId = 100002 },
                    new ActorInfo { ActorKey = "Barkeeper", Name = "Barkeeper", FigureTemplateId = 100053 } } },
            // The scenario command test's (never started): the merchant and the cook, whom its scenario brings on.
            new StoryInfo { Id = "sto9999", Title = "Scenario command test", Type = StoryInfo.Types.Type.Common,
                ActorInfos = { new ActorInfo { ActorKey = "Merchant", Name = "Merchant", FigureTemplateId = 100067 }, new ActorInfo { ActorKey = "Cook", Name = "Cook", FigureTemplateId = 100066 } } },
        });
        SituationActors s7601Actors(string knight) => new SituationActors { Actors = { new SituationActors.Types.Actor { ActorKey = "Knight", ScLabel = knight },
            new SituationActors.Types.Actor { ActorKey = "Barkeeper", ScLabel = "s7601_trade" } } };
        NarrativeEvent onGetItem(int item, string next) => new NarrativeEvent { Type = NarrativeEvent.Types.Type.OnGetItem, Param = { Id = item },
            Cmds = { new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.StorySetNode, Key = next } } };
        Write("Story", "StoryNodeInfo", new[]
        {
            new StoryNodeInfo { Id = "s01_002", Title = "Heard of the dungeon" },
            new StoryNodeInfo { Id = "s7601_001", Title = "Find a potion", NarrativeEvents = { onGetItem(1003, "s7601_002") },
                SituationActors = { new SituationActors { Actors = { new SituationActors.Types.Actor { ActorKey = "Barkeeper", ScLabel = "s01_barkeeper" } } } } },
            new StoryNodeInfo { Id = "s7601_002", Title = "Find meat", NarrativeEvents = { onGetItem(3001, "s7601_003") }, SituationActors = { s7601Actors("s7601_barkeeper") } },
            new StoryNodeInfo { Id = "s7601_003", Title = "Provided", SituationActors = { s7601Actors("s01_barkeeper") } },
            new StoryNodeInfo { Id = "sto9999_001", Title = "Scenario commands" }, // a story's first node (StoryInfo.DefaultNode)
        });
        Write("Story", "ScenarioInfo", new[]
        {
            // Once s01 has moved on (s01_002), the talk is the knight's call to go down (s01_godown, which loads the dungeon map).
            new ScenarioInfo
            {
                Id = "s01_barkeeper",
                PlayConds = { new NarrativeCondCode { Type = NarrativeCondCode.Types.Type.StoryIsSetNode, Key = "s01_001" } }, IdIfCondFail = "s01_godown",
                ResultACmds = { new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.StorySetNode, Key = "s01_002" } },
                ResultBCmds = { new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.GameProgInc, Key = "LeftTheBarkeeper" } },
            },
            new ScenarioInfo { Id = "s01_cook" }, // the cook hands over a potion
            // The barkeeper steps in front of the party (CreateActor) and can be talked to; the knight talks of the dungeon again.
            new ScenarioInfo { Id = "s7601_barkeeper", ResultACmds = { new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.ActorCanTalk, Key = "Barkeeper", Flag = true },
                new NarrativeCmdCode { Type = NarrativeCmdCode.Types.Type.ActorScOverwrite, Key = "Knight", Val = "s01_barkeeper" } } },
            new ScenarioInfo { Id = "s7601_trade" }, // the barkeeper's wares (TraderMenu), his meat for a potion, the party board, goodbye
            // The scenario commands that no talk uses, one after another (content/scenario/Test.tsv), for the debug menu's
            // シナリオ再生テスト.
            new ScenarioInfo { Id = "sc9999_commands" },
        });

        // How far a scenario's walk moves a figure a frame (Walk, WalkFadein, WalkFadeout; ScenarioCommandManager.ScenarioMove
        // looks it up by the figure's base param id first: "" for the tavern folk): 3 m/s.
        Write("Story", "AnimMoveSpeed", new[] { new AnimMoveSpeed { Key = "Walk", ParamId = "", Speed = 0.05f } });

        // Casual talk: two lines, the first the knight's with his emoticon, the second a second later.
        Write("Story", "CasualTalkMessage", new[]
        {
            new CasualTalkMessage { Id = "TavernChat", Sort = 1, Message = "Smells of ale in here.", FigureParamId = "Knight", EmoticonId = "Common02" },
            new CasualTalkMessage { Id = "TavernChat", Sort = 2, DelaySeconds = 1f, Message = "Down we go, then." },
        });

        // The debug menu (GameDebugMenuListener): "*" gives the depth, Action names the listener's method; each of its
        // public actions has a row (not the ones that take arguments or that another row's action calls).
        Write("Story", "DebugMenuInfo", new (string Name, string Action, string Shortcut)[]
        {
            ("表示", "", ""), ("*FPS", "ShowFps", ""), ("*FPSリセット", "ResetFps", ""), ("*ログ", "DebugLog", "F6"), ("*カメラ調整", "AdjustCamera", ""),
            ("*常駐UI", "ToggleResidentUi", ""), ("*パーティアクションUI", "TogglePartyActionUi", ""), ("*画質", "ShowGraphicQuality", ""), ("*ライト", "ShowLightSetting", ""),
            ("マップ選択", "SelectMap", ""),
            ("マップ", "", ""), ("*マップ全開放", "MapOpenAll", ""), ("*フォグオブウォー有効", "EnableFogOfWar", ""), ("*フォグオブウォー無効", "DisableFogOfWar", ""),
            ("*A*", "AStarOption", ""), ("*シード表示", "ShowDungeonSeed", ""), ("*シード指定して再読み込み", "SetDungeonSeedToReload", ""),
            ("*ステージ非表示", "HideStage", ""), ("*オブジェクト非表示", "HideObject", ""),
            ("フィギュア", "", ""), ("*フィギュア生成", "OpenFigures", ""), ("*プレイヤーフィギュア生成", "OpenPlayerFigures", ""),
            ("*操作フィギュア選択", "SelectDebugControlFigure", ""), ("*スキル使用(プレイヤー)", "UseActionSkill", ""), ("*デバッグスキル使用(プレイヤー)", "UseDebugActionSkill", ""),
            ("*スキル使用(フィギュア選択)", "UseActionSkillBySelectFigure", ""), ("*AIデバッグ", "AiDebugMunu", ""),
            ("ナラティブ", "NarrativeDebug", ""), ("雑談テスト", "CasualTalkTest", ""), ("カットイン", "ShowCutIn", ""), ("タスク達成", "AchievePlanTask", ""),
            ("ABテスト", "OpenSwitchAbTestMenu", ""), ("デバッグ値", "DebugValueSwitchMenu", ""), ("デバッグ表示", "ChangeDebugInfoDisplay", ""),
            ("音量", "", ""), ("*マスター", "SwitchMasterVolume", ""), ("*BGM", "SwitchBgmVolume", ""), ("*SE", "SwitchSeVolume", ""),
        }.Select(m => new DebugMenuInfo { Name = m.Name, Action = m.Action, Shortcut = m.Shortcut }));
        // The map the story tests load (ストーリーノードテスト, シナリオコマンドテスト: GameManager.LoadMap(10117)): the tavern's prefab
        // on a stage of its own, whose id names the test map (StoryProgressManager.DEBUG_MAP_ID).
        Write("Story", "MapTemplate", new[] { new MapTemplate { Id = 10117, Name = "ストーリーテスト", Prefab = "Tavern", StartStageId = 10117, CustomPresetId = 10999 } });
        Write("Story", "MapStage", new[] { new MapStage { Id = 10117 } });
        // A figure's right-click debug menu (FigureDebugMenuView): each ObjectDebugListener action, for humanoids (the party,
        // the tavern's folk) and monsters alike, ten a page (ObjectDebug.MinNodeLength). Not listed: OpenSoundFolder (it
        // reads the editor's audio folder) and TerminateMode (not written: it logs 未実装).
        var figureDebugs = new[]
        {
            ("無敵", "Invincible"), ("AI オン/オフ", "AiTurnOnOffToggle"), ("デバッグスキル使用", "UseSkill"), ("状態追加", "AddStatus"),
            ("デバッグ状態追加", "AddStatusByDebug"), ("状態削除", "RemoveStatus"), ("アイテム追加", "AddItem"), ("アイテムドロップ", "DropItem"),
            ("まとめてドロップ", "DropItems"), ("ドロップテスト", "DropItemTest"), ("エフェクト 1-99", "TestEffect100"), ("エフェクト 100-199", "TestEffect200"),
            ("エフェクト 200-299", "TestEffect300"), ("食材追加", "AddFoodItem"), ("アミュレット追加", "AddAmuletItem"), ("スキル変更", "ChangeExtraEquipment"),
            ("パッシブ付与", "AddPassiveItem"), ("パーティ入れ替え", "ChangePartyMember"), ("装備変更", "ChangeEquipment"), ("アミュレットドロップ", "DropAmulet"),
            ("撃破ドロップ", "DeathDropItem"), ("ターゲット変更", "Retarget"), ("ログ切り替え", "SwitchLogEnabled"), ("削除", "Delete"),
            ("AIツリー変更", "ChangeAiTree"), ("AIモード変更", "ChangeAiMode"), ("テレポート", "Teleport"), ("感情表示", "ShowEmoticon"),
            ("フィギュア資料", "TimeUpMessage"), ("パーティプラン達成", "CompletePartyPlan"), ("デバッグ情報表示", "DebugInfoDisplay"), ("基礎能力値", "StatsSetting"),
            ("スキルで能力値設定", "SetStatsBySkill"), ("リアクション", "Reaction"), ("被ダメ方向", "HitBack"), ("索敵範囲の描画", "DrawSearchSensor"),
            ("フィギュア生成(絞り込み検索)", "FigureTypeMenuParent"), ("フィギュア生成", "CreateFigure"), ("警告信号", "CreateAlertSignal"),
        };
        Write("Story", "FigureDebug", new[] { FigureType.Humanoid, FigureType.Monster }.SelectMany(type => figureDebugs
            .Select((d, i) => new FigureDebug { Name = d.Item1, FigureType = type, Action = d.Item2, PageIndex = i / 10 })));
        // The debug skills (ObjectDebugListener's 無敵 and デバッグスキル使用, the debug menu's デバッグスキル使用: ids holding "Debug"):
        // invincibility, for as long as the figure lives.
        Write("Story", "ActionSkillTemplate", new[]
        {
            new ActionSkillTemplate { Id = "DebugAddInvincible", Name = "[デバッグ]無敵", ActionFrame = 1,
                PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.SetStatus, Status = { "Invincible" } } } },
            // The figure debug menu's 削除 (GameDebug.RemoveFigure): the figure leaves the world.
            new ActionSkillTemplate { Id = "LeaveFromWorld", Name = "Leave", ActionFrame = 1, PlaySkillEvents = { new SkillEventCode { Type = SkillEventType.LeaveFromWorld } } },
        });

        // The party hears of a member's fall and return.
        Write("Story", "GameNotification", new[]
        {
            new Master.GameNotification { Timing = GameNotificationTiming.FigureDeath, Message = "{FigureName} has fallen" },
            new Master.GameNotification { Timing = GameNotificationTiming.FigureRevive, Message = "{FigureName} is back" },
        });
        // The angry balloon a scenario actor shows when the party hits it (FigureScenarioActor); it pops up (ShowAnimation).
        Write("Story", "Emoticon", new[] { new Emoticon { Id = "Common02", Name = "Angry", Image = "Image/Angry", ShowAnimation = "Pop" } });

        // A figure given a scenario (FigureAll.SetScenario) can be talked to while it has CanTalk; F4 keeps the party
        // members from attacking (022) and everyone else out of fights (023).
        Write("Story", "StatusTemplate", new[]
        {
            new StatusTemplate { Id = "CanTalk", Name = "Can talk" },
            new StatusTemplate { Id = "DebugStatus022", Name = "[デバッグ]攻撃しない", Attribute = { StatusAttributeType.DenyInfight } },
            new StatusTemplate { Id = "DebugStatus023", Name = "[デバッグ]戦闘不可", Attribute = { StatusAttributeType.DenyInfight } },
        });

        // Talking: a figure that can talk (CanTalk) offers the player "TalkToFigure" within 2 m; the interact button then
        // acts on it (control's Control_ActGimmick), and its scenario actor plays its talk.
        Write("Story", "ScopePattern", new[] { new ScopePattern { Id = "StoryCanTalk", ScopeCode1 = { new ScopeCode { Type = ScopeCodeType.Include, Status = { "CanTalk" } } } } });
        Write("Story", "FigureInteractionInfo", new[] { new FigureInteractionInfo { Id = ":Figure", ScopePatternId = "StoryCanTalk", InteractionKey = "TalkToFigure" } });
        Write("Story", "InteractionInfo", new[] { new InteractionInfo { Key = "TalkToFigure", DisplayName = "話す", LimitDistance = 2f, ActionSkillId = "Control_ActGimmick" } });

        // The map page opens with the pad's east button in battle (the boot's binding; the page closes on it too).
        Write("Story", "InputKeyMapping", new[] { new InputKeyMapping { Id = "Battle", Layer = "Battle", ActionName = "OpenMapPage", BindingTypeId = "East", CustomAction = "OpenMapPage" } });
    }
}
