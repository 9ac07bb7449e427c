using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The menus, HUD, modals, story and scenarios, and debug tools, each driven from a new game on the home map.
[Collection("Engine")]
public class StoryTests
{
    static void Press(string path, int frames = 5)
    {
        InputSystem.Press(path);
        EngineLoop.RunFrames(frames);
    }

    static void Key(KeyCode key, int frames = 5)
    {
        Input.Press(key);
        EngineLoop.RunFrames(frames);
    }

    /// <summary>The screen's texts without the selection mark and the buttons' places.</summary>
    static string Screen => System.Text.RegularExpressions.Regex.Replace(GameScene.Screen(), @"^>(?= )| @-?\d+,-?\d+$", m => m.Value == ">" ? " " : "", System.Text.RegularExpressions.RegexOptions.Multiline);
    static string Page => Browser.Instance.CurrentPage ? Browser.Instance.CurrentPage.GetType().Name : "";
    static string Modal => Browser.Instance.GetTopModal() ? Browser.Instance.GetTopModal().GetType().Name : "";
    static string ActionMap => Object.FindObjectOfType<PlayerInput>().currentActionMap?.name;
    static Utage.AdvEngine Utage => Object.FindObjectOfType<Utage.AdvEngine>();

    static void DebugMenuChoose(string name) => Play.ChooseInDebugMenu(name);

    /// <summary>A left click where the screen shows the button text (its first "text @x,y" after the line after).</summary>
    static void Click(string text, string after = "")
    {
        Input.MoveMouse(ShownAt(text, after));
        Key(KeyCode.Mouse0);
    }

    /// <summary>Plays the scenario through the debug menu's narrative tools (its "play a scenario" entry), then hides the menu.</summary>
    static void PlayScenarioFromDebugMenu(string scenarioId)
    {
        Play.OpenDebugMenu("ナラティブ", "シナリオ再生テスト", scenarioId);
        Play.CloseDebugMenu();
        EngineLoop.RunFrames(1);
    }

    // The start button opens the main menu with the game paused in menu mode; cancel closes it and the game goes on.
    [Fact]
    public void MainMenuOpensPausedAndClosesBackToTheGame()
    {
        Play.Home();
        Assert.Equal("Battle", ActionMap);

        Press("<Gamepad>/start");
        Assert.Equal("MainMenuPage", Page);
        foreach (var button in new[] { "インベントリ", "パーティ", "キャンプ", "スキル", "システム" }) Assert.Contains(button, Screen);
        Assert.Equal("Menu", ActionMap);
        Assert.Equal(0f, Time.timeScale);

        Press("<Gamepad>/buttonEast");
        Assert.Equal("EmptyPage", Page);
        Assert.Equal("Battle", ActionMap);
        Assert.Equal(1f, Time.timeScale);

        // The main menu also closes with the button that opened it.
        Press("<Gamepad>/start");
        Assert.Equal("MainMenuPage", Page);
        Press("<Gamepad>/start");
        Assert.Equal("EmptyPage", Page);
        Assert.Equal("Battle", ActionMap);
    }

    // A scenario of the content's sheet plays in Utage: its text waits for NextMessage (the talk map's button),
    // its SoundEffect, party Emoticon and SelectionModal commands run, the chosen branch plays, and the player is back in battle.
    [Fact]
    public void ScenarioPlaysItsSheetAdvancingOnNextMessage()
    {
        Play.Home();
        using var log = new ConsoleLog();
        var emoticons = new List<int>();
        GameManager.Ui.ViewObservable.OnEmoticon.Subscribe(r => emoticons.AddRange(r.FigureIds));
        PlayScenarioFromDebugMenu("s01_barkeeper");

        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal("Talk", ActionMap);
        Assert.True(Utage.Page.IsWaitInput);
        EngineLoop.RunFrames(10);
        Assert.True(Utage.Page.IsWaitInput); // the text stays until the player sends it on
        Assert.Contains("Barkeeper: Welcome, adventurer.", log.ToString());

        Press("<Gamepad>/buttonSouth");
        Assert.Contains("`262_StoryBell`", log.ToString());
        // The party (PartyAll: the members and the player) shows the emoticon.
        Assert.Equal(GameMaster.ReadField.Player.PartyMembers.Select(m => m.Id).Append(GameMaster.ReadField.Player.Id).OrderBy(i => i), emoticons.OrderBy(i => i));
        Assert.Equal("TextSelectionModal", Modal);
        Assert.Contains("What brings you here?", Screen);

        Press("<Gamepad>/buttonSouth", 10); // the first choice: ask about the dungeon
        Assert.Equal("", Modal);
        Assert.Contains("Barkeeper: The dungeon lies below the tavern.", log.ToString());
        Assert.DoesNotContain("Come back any time.", log.ToString());

        Press("<Gamepad>/buttonSouth", 10);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal("Battle", ActionMap);
    }

    // The scenario's result moves story s01 to its next node; the progress is kept in the home and survives a
    // save and a continue; a node the story already reached is not pushed again.
    [Fact]
    public void ScenarioResultMovesTheStoryAndTheSavedHomeKeepsIt()
    {
        Play.Home();
        var story = Home.Narrative.Story;
        Assert.Equal("s01_001", story.GetStoryCurrentNode("s01").Id);

        PlayScenarioFromDebugMenu("s01_barkeeper");
        Press("<Gamepad>/buttonSouth");
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.Equal("s01_002", story.GetStoryCurrentNode("s01").Id);
        Assert.Equal(new[] { "s01_001", "s01_002" }, Home.Info.StoryProgress.Stories.Single(s => s.Id == "s01").NodeIds);

        story.PushStoryNode("s01_002");
        Assert.Equal(new[] { "s01_001", "s01_002" }, story.GetPushedStoryNodeIds("s01"));

        StateSerializer.SaveHome();
        Home.CreateInstance();
        StateSerializer.LoadHome();
        Assert.Equal("s01_002", Home.Narrative.Story.GetStoryCurrentNode("s01").Id);
        Assert.Equal(Game.Story.Types.State.InProgress, Home.Narrative.Story.GetStoryState("s01"));
    }

    // The generic modals answer through the UI input: the scenario's choice modal picks the entry the cursor
    // moved to (the second: leave, result B counts a progression key and keeps the node), and the yes/no modal
    // (F11's key settings asking to save on cancel) returns yes and closes.
    [Fact]
    public void ModalsReturnTheChoiceTheCursorIsOn()
    {
        Play.Home();
        using var log = new ConsoleLog();
        PlayScenarioFromDebugMenu("s01_barkeeper");
        Press("<Gamepad>/buttonSouth");
        Assert.Equal("TextSelectionModal", Modal);
        Press("<Gamepad>/dpad/down");
        Press("<Gamepad>/buttonSouth", 10);
        Assert.Contains("Barkeeper: Come back any time.", log.ToString());
        Press("<Gamepad>/buttonSouth", 10);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal(1, Home.Info.GameProgression.PlayerProgression.GetAmount("LeftTheBarkeeper"));
        Assert.Equal("s01_001", Home.Narrative.Story.GetStoryCurrentNode("s01").Id);

        // The yes/no modal opens with yes focused: confirming stores the key settings in the home.
        Assert.Empty(Home.Info.InputActionBindings);
        Key(KeyCode.F11);
        Assert.Equal("ControllerSettingPage", Page);
        Press("<Gamepad>/buttonEast", 40);
        Assert.Equal("YesNoModal", Modal);
        Assert.Contains("変更を保存しますか?", Screen);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.Equal("", Modal);
        Assert.Equal("EmptyPage", Page);
        Assert.Equal("Battle", ActionMap);
        Assert.NotEmpty(Home.Info.InputActionBindings);
    }

    // The function keys of this development build: F1 makes the party invincible, F3 fills every ingredient,
    // F4 switches fighting off and on (party members stop attacking), F5 reloads the data, the debug menu and Utage (whose new
    // engine plays the sheets again), F9 goes to the next floor (none after the home map: back home, saved).
    [Fact]
    public void FunctionKeysRunTheirDebugActions()
    {
        Play.Home();
        var player = GameMaster.ReadField.Player;
        Key(KeyCode.F1);
        Assert.All(player.Party.Members, m => Assert.True(m.Status.HasStatusEffectActive(Game.StatusAttributeType.Invincible)));

        Key(KeyCode.F3);
        foreach (var item in Game.G.Items.Where(i => i.IsIngredient))
            Assert.Equal(item.MaxCount, player.Inventory.ItemBox.Items.Where(v => v.TemplateId == item.Id).Sum(v => v.Count));

        var member = player.Party.Members.First(m => !m.IsPlayer);
        Key(KeyCode.F4);
        Assert.Contains("戦闘不可状態に変更", Screen);
        Assert.True(member.Status.HasStatusActive("DebugStatus022"));
        Key(KeyCode.F4);
        Assert.Contains("戦闘可能状態に変更", Screen);
        Assert.False(member.Status.HasStatusActive("DebugStatus022"));

        var engine = Utage;
        Key(KeyCode.F5);
        Assert.NotSame(engine, Utage);
        Assert.Contains("ナラティブ", DebugMenu.Instance.Levels[0].Names);
        PlayScenarioFromDebugMenu("s01_cook");
        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);

        var master = GameMaster.Instance;
        var home = Path.Combine(Configure.SaveDir, "home_info0.dat");
        Assert.False(File.Exists(home));
        Key(KeyCode.F9, 1);
        Assert.True(Play.Until(() => GameMaster.Instance != master && GameMaster.Instance.GameStarted));
        Assert.Equal(10999, GameMaster.ReadField.Map.TemplateId);
        Assert.True(File.Exists(home));
    }

    // The debug menu is the tree of DebugMenuInfo rows, which its key (F12) shows and the screen lists; its
    // actions show the FPS counter (then send it to the background), toggle the resident UI, open the camera adjuster on
    // the browser canvas (a click picks its distance slider, whose steps by the pad set the live camera's FOV; a click on a
    // rotation's "+" turns the camera rig) and
    // flip a debug switch; the log entry's shortcut (F6) opens the log window, which holds the game's log lines; the
    // resident UI shows the build's commit id; key 1 hides the play time; the map entry jumps to another map, and its next-floor entry goes down a floor.
    [Fact]
    public void DebugMenuFromMasterDataRunsItsActions()
    {
        Play.Home();
        var menu = DebugMenu.Instance;
        Assert.DoesNotContain("debug menu", Screen);
        Key(KeyCode.F12);
        Assert.Contains("debug menu\n  DebugMenu\n  エリア読み込み\n  表示\n  マップ選択\n  マップ\n  フィギュア\n", Screen);
        Play.ChooseInDebugMenu("表示");
        Assert.Contains("  FPS\n  FPSリセット\n  ログ\n  カメラ調整\n  常駐UI\n", Screen);

        DebugMenuChoose("FPS");
        var fps = CodeStage.AdvancedFPSCounter.AFPSCounter.Instance;
        Assert.Equal(CodeStage.AdvancedFPSCounter.OperationMode.Normal, fps.OperationMode);
        DebugMenuChoose("FPS");
        Assert.Equal(CodeStage.AdvancedFPSCounter.OperationMode.Background, fps.OperationMode);

        var hud = Object.FindObjectOfType<PlayerHudView>();
        DebugMenuChoose("常駐UI");
        Assert.False(hud.gameObject.activeSelf);
        DebugMenuChoose("常駐UI");
        Assert.True(hud.gameObject.activeSelf);

        DebugMenuChoose("カメラ調整");
        EngineLoop.RunFrames(3);
        var adjuster = Object.FindObjectOfType<CameraAdjuster>();
        Assert.Same(Browser.Instance.transform, adjuster.transform.parent);
        Assert.False(menu.IsShown);
        Assert.DoesNotContain("debug menu", Screen);
        var driver = Object.FindObjectOfType<Quabetro.CameraSystem.CinemachineCameraDriver>();
        var offset = Quabetro.CameraSystem.CinemachineCameraDriver.DebugCameraFov;
        Click("Distance"); // at its middle: 10.5 of -39..60
        Assert.Equal(driver.DefaultCameraFov + 10.5f, Camera.main.fieldOfView);
        Press("<Gamepad>/dpad/right"); // a tenth of its range
        Assert.Equal(driver.DefaultCameraFov + 20.4f, Camera.main.fieldOfView, 3);
        Assert.Equal("20", adjuster.GetComponentInChildren<DistanceValue>().Value.text);
        for (var i = 0; i < 7; i++) Press("<Gamepad>/dpad/left"); // down to its low end: the lens's 40 less 39
        Assert.Equal(1f, Camera.main.fieldOfView, 3);
        Click("CameraRotateY +");
        Assert.Equal(1f, driver.transform.localEulerAngles.y, 3);
        Quabetro.CameraSystem.CinemachineCameraDriver.DebugCameraFov = offset; // the next games' camera as before (the offset outlives a game)

        Play.OpenDebugMenu("デバッグ値");
        var notConsume = Game.ItemData.NotConsume;
        DebugMenuChoose("アイテム消費無効");
        Assert.Equal(!notConsume, Game.ItemData.NotConsume);
        DebugMenuChoose("アイテム消費無効");
        Assert.Equal(notConsume, Game.ItemData.NotConsume);

        // The AB tests: the range tag switches beside the display tag after it, and goes off from the list's front.
        var abTags = QuabetroSetting.AbTestTags;
        QuabetroSetting.AbTestTags = "";
        Play.OpenDebugMenu("ABテスト");
        DebugMenuChoose("指示範囲切り替え");
        DebugMenuChoose("指示範囲の表示切り替え");
        Assert.Equal("InteractDist_A,HideInteractionArea", QuabetroSetting.AbTestTags);
        DebugMenuChoose("指示範囲切り替え");
        Assert.Equal("InteractDist_B,HideInteractionArea", QuabetroSetting.AbTestTags);
        DebugMenuChoose("指示範囲切り替え");
        Assert.Equal("HideInteractionArea", QuabetroSetting.AbTestTags);
        QuabetroSetting.AbTestTags = abTags;

        var logs = LoggerGui.Instance.GetComponentInChildren<Scrmizu.InfiniteScrollRect>(true);
        Assert.False(LoggerGui.Instance.gameObject.activeSelf);
        Key(KeyCode.F6);
        Assert.True(LoggerGui.Instance.gameObject.activeSelf);
        var count = logs.Count;
        global::Logger.Log("a line for the log window", "Story");
        Assert.Equal(count + 1, logs.Count);
        Key(KeyCode.F6);
        Assert.False(LoggerGui.Instance.gameObject.activeSelf);

        // The resident UI shows the commit the build was made from.
        Assert.Matches("^[0-9a-f]{40}$", GameSetting.CommitId);
        Assert.Contains("  Commit Id: " + GameSetting.CommitId + "\n", Screen);

        var playTime = Object.FindObjectOfType<PlayTimeIndicatorView>().GetComponentInChildren<TMPro.TMP_Text>(true);
        Assert.Matches("^[0-9]{2}:[0-9]{2}$", playTime.text);
        Assert.Contains(playTime.text, Screen);
        Key(KeyCode.Alpha1);
        Assert.False(playTime.enabled);
        Assert.DoesNotContain(playTime.text, Screen); // hidden, it is not listed
        Key(KeyCode.Alpha1);
        Assert.True(playTime.enabled);

        // The map jump: any map template, from its first floor.
        Play.OpenDebugMenu("マップ選択");
        var home = GameMaster.Instance;
        DebugMenuChoose("10001 始まりの迷宮");
        Assert.True(Play.Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200));
        Assert.Equal(10001, GameMaster.ReadField.Map.TemplateId);
        Assert.Equal(1000101, GameMaster.ReadField.Map.CurrentStageId);
        var first = GameMaster.Instance;
        Play.OpenDebugMenu("マップ選択", "次のフロアへ進む");
        Play.CloseDebugMenu();
        Assert.True(Play.Until(() => GameMaster.Instance != first && GameMaster.Instance.GameStarted, 1200));
        Assert.Equal(1000102, GameMaster.ReadField.Map.CurrentStageId);
        // So many floors on as typed into the argument field (clicked, then the keyboard), handed on by its OK.
        var second = GameMaster.Instance;
        Play.OpenDebugMenu("マップ選択", "指定回数");
        Click("[inputField_]");
        Input.Type("1");
        EngineLoop.RunFrames(1);
        Click("OK");
        Play.CloseDebugMenu();
        Assert.True(Play.Until(() => GameMaster.Instance != second && GameMaster.Instance.GameStarted, 1200));
        Assert.Equal(1000103, GameMaster.ReadField.Map.CurrentStageId);
    }

    // Key C switches the camera rig to its debug free camera, which starts at the live view and the keypad moves;
    // C again goes back.
    [Fact]
    public void KeyCTogglesTheDebugFreeCamera()
    {
        Play.Home();
        var driver = Object.FindObjectOfType<Quabetro.CameraSystem.CinemachineCameraDriver>();
        Assert.False(driver.Debug.IsDebugMode);
        var view = Camera.main.transform.position;
        Key(KeyCode.C, 1);
        Assert.True(driver.Debug.IsDebugMode);
        var camera = driver.CurrentCMCamera.transform;
        var start = camera.position;
        Assert.True(Vector3.Distance(view, start) < 0.01f, $"the free camera starts at {start}, the view was at {view}");
        for (var i = 0; i < 10; i++) Key(KeyCode.Keypad8, 1);
        Assert.True(Vector3.Dot(camera.position - start, camera.forward) > 0f);
        Key(KeyCode.C);
        Assert.False(driver.Debug.IsDebugMode);
        Assert.Equal("Default", driver.CurrentCMCamera.Name);
    }

    // The resident HUD shows the player's item slot (the potion, none yet, and its count) and the floor's title (its
    // name and floor), which closes again; an item given in a talk shows in the right-hand feed, for 3 s, and the slot
    // counts it; the party hears of a fall.
    [Fact]
    public void HudShowsTheItemSlotAndTheItemsTheTalkGives()
    {
        Play.Home();
        var hud = Object.FindObjectOfType<PlayerHudView>().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.Contains("回復瓶", hud);
        Assert.Contains("0", hud);
        Assert.DoesNotContain("1", hud);
        Assert.True(Play.Until(() => Screen.Contains("Tavern\n  地下1階"))); // the floor's title comes a second after the start
        Assert.True(Play.Until(() => !Screen.Contains("地下1階")));
        Play.TitlePlayed();

        var messages = Object.FindObjectOfType<ShowMessageView>();
        Assert.DoesNotContain(messages.GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text.Contains("回復瓶"));
        PlayScenarioFromDebugMenu("s01_cook");
        Press("<Gamepad>/buttonSouth", 10);
        Assert.Contains(messages.GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text.Contains("回復瓶"));
        Press("<Gamepad>/buttonSouth", 10);
        hud = Object.FindObjectOfType<PlayerHudView>().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.Contains("1", hud);
        Assert.True(Play.Until(() => !messages.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text.Contains("回復瓶")), 240));

        // In the dungeon the party is told of a member's fall (the GameNotification row); the lethal hit is the
        // combat's part.
        Assert.True(Play.GoDown());
        EngineLoop.RunFrames(5);
        ((Game.FigureModel)GameMaster.ReadField.Player).Kill(loseLife: true, noItemDrop: false);
        Assert.True(Play.Until(() => Screen.Contains("Adventurer has fallen")));
    }

    // Reloading the map (F8) shows the loading page, with its timer, over the screen until the map is built;
    // then the game goes on in an empty page.
    [Fact]
    public void LoadingPageCoversTheMapLoad()
    {
        Play.Home();
        Key(KeyCode.F8, 2);
        Assert.Equal("LoadingPage", Page);
        Assert.Contains("00:00:00", Screen);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, Browser.Instance.Canvas.renderMode);
        Assert.False(GameMaster.Instance.GameStarted);

        Assert.True(Play.Until(() => GameMaster.Instance.GameStarted));
        EngineLoop.RunFrames(2);
        Assert.Equal("EmptyPage", Page);
        Assert.Equal(RenderMode.ScreenSpaceCamera, Browser.Instance.Canvas.renderMode);
    }

    // A casual talk shows its lines in the right-hand feed in order, each after its delay and for 3 s: the tavern
    // chat, which the player starts by walking up to the bar (its map trigger "Talk,TavernChat"); the knight says the
    // first with his emoticon over him.
    [Fact]
    public void CasualTalkShowsItsLinesInTurn()
    {
        Play.Home();
        Play.TitlePlayed(); // the talk's lines queue behind the floor's title
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(-0.7f, 0.7f), 90);
        Assert.True(Play.Until(() => Screen.Contains("Smells of ale in here."), 90));
        Assert.Contains("figure Knight\n  emote Angry", Screen);
        Assert.DoesNotContain("Down we go, then.", Screen);
        EngineLoop.RunFrames(70);
        Assert.Contains("Down we go, then.", Screen);
        Assert.True(Play.Until(() => !Screen.Contains("Smells of ale in here."), 120));
        Assert.Contains("Down we go, then.", Screen);
        Assert.True(Play.Until(() => !Screen.Contains("Down we go, then."), 120));
    }

    // A map's event trigger "SetScenario,<figure parameter>,<label>" (EventListerner.setScenario, what the trigger
    // runs when the player walks in) hands the scenario to the party's figure of that parameter: it becomes a
    // scenario actor registered under its parameter with that scenario, and can be talked to. The tavern's bar holds
    // "SetScenario,Knight,s01_barkeeper": the player walks up to it, then back to the knight, and the interact button
    // talks to him. A figure created as an actor becomes that actor.
    [Fact]
    public void FiguresBecomeScenarioActors()
    {
        Play.Home(ai: false);
        var knight = GameMaster.ReadField.Player.Party.Members.Single(m => m.Template.Name == "Knight");
        Assert.False(knight.Status.CanTalk);
        Play.Walk(new Vector2(-3.5f, 3.5f));

        Assert.NotNull(((Component)GameManager.GameBoard.GetFigure(knight.Id)).GetComponent<FigureScenarioActor>());
        Assert.Null(((Component)GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id)).GetComponent<FigureScenarioActor>());
        Assert.True(GameMaster.ActorAll.TryGetActor("Knight", out var actor));
        Assert.Equal("s01_barkeeper", actor.Info.OverwriteScenario);
        Assert.Equal("s01_barkeeper", Home.Narrative.Story.FindScenarioByActorInfo(actor.Info));
        Assert.True(knight.Status.CanTalk);

        // He waits where the party started; the player walks up to him and finds him to talk to; the interact button plays
        // his scenario, its result going through the actor's narrative handler: asking about the dungeon moves s01 on.
        Play.WalkUpTo(knight);
        Assert.Equal("TalkToFigure", GameMaster.ReadField.Player.InteractionContext.InteractionKey);
        // The talk's camera event ("Camera/011_PlayScenario") puts the view on the event camera until the talk ends.
        var driver = GameManager.CameraHandler.PlayerCamera.CameraDriver;
        Press("<Gamepad>/buttonSouth");
        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal("OnEvent", driver.CurrentCMCamera.Name);
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal("s01_002", Home.Narrative.Story.GetStoryCurrentNode("s01").Id);
        Assert.Equal("Default", driver.CurrentCMCamera.Name);

        // A scenario's CreateActor brings the barkeeper, an actor of story s7601: the figure appears as that actor, and
        // its talk is the one its story's current node gives it.
        PlayScenarioFromDebugMenu("s7601_barkeeper");
        Press("<Gamepad>/buttonSouth", 10);
        Assert.True(Play.Until(() => GameMaster.ActorAll.ActorInfos.Any(a => a.ActorKey == "Barkeeper")));
        Assert.Contains(GameMaster.ReadField.Figures, f => f.TemplateId == 100053);
        Assert.True(GameMaster.ActorAll.TryGetActor("Barkeeper", out var barkeeper));
        Assert.Equal(100053, GameMaster.ReadField.GetFigure(barkeeper.Transform.gameObject.GetFigureId()).TemplateId);
        Assert.Equal("s7601", barkeeper.Info.StoryInfo.Id);
        Assert.Equal("s01_barkeeper", Home.Narrative.Story.FindScenarioByActorInfo(barkeeper.Info));
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
    }

    // A right click on a figure opens its debug menu (FigureDebugMenuView) with the figure debug entries of its type,
    // ten a page, every row on screen (a longer sub-menu in columns of ten): each ObjectDebugListener action, for a party
    // member as for a slime; an entry runs its action on the figure: invincibility (the debug skill), its removal among
    // the statuses, a debug status, the debug skills' list, creating a figure there, the AI switch, an emoticon. A right click
    // on nothing opens no menu; a left click off it closes it.
    [Fact]
    public void RightClickedFigureGetsItsDebugMenu()
    {
        Play.Home();
        var nodes = new Func<RenriRia.Debug.ObjectDebugNode[]>(Object.FindObjectsOfType<RenriRia.Debug.ObjectDebugNode>);
        string[] rows() => nodes().Select(n => n.GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();
        void choose(string row) => Click(row, "hud");
        void rightClick(Game.IReadOnlyFigureModel figure)
        {
            Input.MoveMouse(Camera.main.WorldToScreenPoint(Object.FindObjectOfType<GameBoard>().GetFigure(figure.Id).Transform.position + Vector3.up));
            Key(KeyCode.Mouse1);
        }
        void onScreen() => Assert.All(nodes(), n => Assert.True(new Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height).Contains(ShownAt(n.GetComponent<TMPro.TextMeshProUGUI>().text)), n.name));
        List<string> pages()
        {
            var all = new List<string>();
            for (var i = 0; i < 4; i++, Click("次ページ", "hud")) { onScreen(); all.AddRange(rows()); }
            for (var i = 0; i < 4; i++) Click("前ページ", "hud");
            return all;
        }
        Input.MoveMouse(new Vector2(5f, 5f));
        Key(KeyCode.Mouse1);
        Assert.Null(RenriRia.Debug.ObjectDebug.Current);
        Assert.Empty(rows());

        // The player walks ahead: the party, which arrives behind him (or on his spot), stands between him and the camera.
        Play.Walk(new Vector2(0f, 3f));
        var view = Object.FindObjectOfType<FigureDebugMenuView>();
        rightClick(GameMaster.ReadField.Figures.Single(f => f.TemplateId == 100012));
        Assert.Same(view, RenriRia.Debug.ObjectDebug.Current);
        var mage = GameMaster.ReadField.GetFigure(view.CurrentSelected.GetId()); // a party member
        Assert.True(mage.IsCharacter && !mage.IsPlayer);
        Assert.Equal(10, rows().Length);
        var actions = pages();
        Assert.Equal(39, actions.Distinct().Count());
        Assert.Equal(new[] { "無敵", "AI オン/オフ", "デバッグスキル使用", "状態追加", "デバッグ状態追加", "状態削除" }, actions.Take(6));
        Assert.True(Play.Until(() => !mage.IsInPerformance)); // the party's arrival on the map
        choose("無敵");
        EngineLoop.RunFrames(5);
        Assert.Contains(mage.Statuses, s => s.Active && s.TemplateId == "Invincible");
        choose("デバッグスキル使用");
        Assert.Contains("[デバッグ]無敵", rows());
        choose("状態削除");
        choose("Invincible");
        Assert.DoesNotContain(mage.Statuses, s => s.Active && s.TemplateId == "Invincible");
        choose("デバッグ状態追加");
        choose("[デバッグ]無敵");
        Assert.Contains(mage.Statuses, s => s.Active && s.TemplateId == "DebugStatus001");
        while (!rows().Contains("フィギュア生成")) Click("次ページ", "hud");
        choose("フィギュア生成");
        Assert.Contains("140001  Slime", rows()); // thirteen templates: two columns, on screen
        onScreen();
        var slimes = GameMaster.ReadField.Figures.Count(f => f.TemplateId == 140001);
        choose("140001  Slime");
        Assert.Equal(slimes + 1, GameMaster.ReadField.Figures.Count(f => f.TemplateId == 140001));
        var slime = GameMaster.ReadField.Figures.Last(f => f.TemplateId == 140001);

        // パーティ入れ替え's Add makes a figure of the template chosen, puts it at the party's end and into the world.
        var party = Home.Info.PartyFigureHids.ToList();
        while (!rows().Contains("パーティ入れ替え")) Click("前ページ", "hud");
        choose("パーティ入れ替え");
        choose("Add");
        choose("140001 Slime");
        Assert.Equal(party.Count + 1, Home.Info.PartyFigureHids.Count);
        Assert.DoesNotContain(Home.Info.PartyFigureHids.Last(), party);
        Assert.Contains(GameMaster.ReadField.Figures, f => f.Hid == Home.Info.PartyFigureHids.Last());

        // The slime, created at the mage: its menu lists the same actions; its AI is switched, it shows an emoticon.
        Play.Walk(new Vector2(0f, 6f));
        rightClick(slime);
        Assert.Equal(slime.Id, view.CurrentSelected.GetId());
        Assert.Equal(string.Join(",", actions), string.Join(",", pages()));
        var tree = Object.FindObjectOfType<GameBoard>().GetFigure(slime.Id).Transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        var ai = tree.enabled;
        choose("AI オン/オフ");
        Assert.Equal(!ai, tree.enabled);
        while (!rows().Contains("感情表示")) Click("次ページ", "hud");
        choose("感情表示");
        choose("Angry");
        Assert.Contains("  emote Angry\n", GameScene.Screen());

        Input.MoveMouse(new Vector2(5f, 5f));
        Key(KeyCode.Mouse0);
        Assert.Null(RenriRia.Debug.ObjectDebug.Current);
        Assert.Empty(rows());
    }

    // On floor 1, the goblin's debug menu: ドロップテスト drops five of the item chosen (an ingredient or amulet of rarity 1
    // or 3), まとめてドロップ as many as chosen, アミュレットドロップ the floor's party drop (amulets), 被ダメ方向 bends its spine
    // from the blow, 索敵範囲の描画 draws its search range, AIモード変更 sets its tree's mode, ターゲット変更 and AIツリー変更's
    // スキルセードツリー make it cast its skill slot's fire bolt at the player, 削除 takes it out of the world.
    [Fact]
    public void FigureDebugMenuDropsBendsAndDeletesTheGoblin()
    {
        Play.Dungeon();
        EngineLoop.RunFrames(60);
        var goblin = GameMaster.ReadField.Figures.Single(f => f.TemplateId == 130001);
        var model = Object.FindObjectOfType<GameBoard>().GetFigure(goblin.Id).Transform;
        int drops() => Object.FindObjectsOfType<DropItemGimmick>().Length;
        void choose(string row) => Click(row, "hud");
        void page(string row, string turn = "次ページ") { while (!Object.FindObjectsOfType<RenriRia.Debug.ObjectDebugNode>().Any(n => n.GetComponent<TMPro.TextMeshProUGUI>().text == row)) Click(turn, "hud"); }
        Input.MoveMouse(Camera.main.WorldToScreenPoint(model.position + Vector3.up));
        Key(KeyCode.Mouse1);
        Assert.Equal(goblin.Id, Object.FindObjectOfType<FigureDebugMenuView>().CurrentSelected.GetId());

        var before = drops();
        choose("ドロップテスト");
        choose("Rare Amulet");
        Assert.True(Play.Until(() => drops() == before + 5));
        choose("まとめてドロップ");
        choose("3");
        Assert.True(Play.Until(() => drops() == before + 8));
        page("アミュレットドロップ");
        choose("アミュレットドロップ");
        Assert.True(Play.Until(() => drops() == before + 9));
        page("被ダメ方向");
        var spine = model.Find("Spine1");
        var upright = spine.localRotation;
        choose("被ダメ方向");
        choose("前からの攻撃");
        Assert.True(Play.Until(() => Quaternion.Angle(spine.localRotation, upright) > 5f, 30));
        Assert.True(Play.Until(() => Quaternion.Angle(spine.localRotation, upright) < 0.1f, 60)); // and straightens again
        choose("索敵範囲の描画");
        choose("表示");
        Assert.True(model.Find("searchInfo[Normal]").gameObject.activeSelf);
        page("削除", "前ページ");
        choose("AIモード変更");
        choose("Stay");
        choose("開始");
        Assert.Equal("Stay", model.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetVariable("Mode").GetValue());
        choose("ターゲット変更");
        choose("Adventurer");
        choose("AIツリー変更");
        choose("スキルセードツリー");
        Assert.True(Play.Until(() => GameMaster.ReadField.Player.GetStackGauge(Game.SkillElement.Fire).Value > 0));
        choose("削除");
        Assert.True(Play.Until(() => !model));
        Assert.DoesNotContain(GameMaster.ReadField.Figures, f => f.Id == goblin.Id && f.IsAlive);
    }

    /// <summary>Where the screen shows the button text (its first "text @x,y").</summary>
    static Vector2 ShownAt(string text, string after = "")
    {
        var screen = GameScene.Screen();
        var at = System.Text.RegularExpressions.Regex.Match(screen.Substring(screen.IndexOf(after, StringComparison.Ordinal)),
            $@"^[ >] {System.Text.RegularExpressions.Regex.Escape(text)} @(-?\d+),(-?\d+)$", System.Text.RegularExpressions.RegexOptions.Multiline);
        Assert.True(at.Success, $"no {text} on the screen");
        return new Vector2(int.Parse(at.Groups[1].Value), int.Parse(at.Groups[2].Value));
    }

    // The east button opens the map page in the tavern too, on its floor map (the d-pad steps through its heights);
    // on a dungeon floor the page, titled with the floor, shows it through the map camera with the game paused; cancel
    // closes it and the game camera and play come back.
    [Fact]
    public void MapPageShowsTheFloorThroughTheMapCamera()
    {
        Play.Home();
        Press("<Gamepad>/buttonEast");
        Assert.Equal("MapPage", Page);
        Assert.NotNull(Object.FindObjectOfType<Quabetro.Dungeon.Map.UiMap>());
        Press("<Gamepad>/dpad/down");
        Press("<Gamepad>/dpad/up");
        Press("<Gamepad>/buttonEast");
        Assert.Equal("EmptyPage", Page);

        Assert.True(Play.GoDown());
        var cameras = GameManager.CameraHandler;
        Assert.False(cameras.UiMapCamera.gameObject.activeSelf);

        Press("<Gamepad>/buttonEast");
        Assert.Equal("MapPage", Page);
        Assert.Contains(GameMaster.ReadField.Map.FloorName.Split('\n')[0], Screen);
        Assert.True(cameras.UiMapCamera.gameObject.activeSelf);
        Assert.False(cameras.PlayerCamera.GameCamera.enabled);
        Assert.Equal("Menu", ActionMap);
        Assert.Equal(0f, Time.timeScale);
        // Held, the right trigger zooms in and the left out (the view's height, within its range); the left stick pans, its
        // press recentres.
        Assert.Contains("view at (3.1, -3.1), 30 m high", Screen);
        InputSystem.Press("<Gamepad>/rightTrigger", 20);
        EngineLoop.RunFrames(20);
        Assert.Contains("20.5 m high", Screen);
        InputSystem.Press("<Gamepad>/leftTrigger", 80);
        EngineLoop.RunFrames(80);
        Assert.Contains("50 m high", Screen);
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 20);
        EngineLoop.RunFrames(20);
        Assert.DoesNotContain("view at (3.1, -3.1)", Screen);
        Press("<Gamepad>/leftStickPress");
        Assert.Contains("view at (3.1, -3.1), 50 m high", Screen);

        Press("<Gamepad>/buttonEast");
        Assert.Equal("EmptyPage", Page);
        Assert.False(cameras.UiMapCamera.gameObject.activeSelf);
        Assert.True(cameras.PlayerCamera.GameCamera.enabled);
        Assert.Equal("Battle", ActionMap);
        Assert.Equal(1f, Time.timeScale);
    }

    // A story hears the game's events only while one of its actors is on stage, and only the events its current
    // node waits for: the potion the cook gives moves s7601 on once the knight holds a scenario, not before;
    // at the next node another potion changes nothing.
    [Fact]
    public void StoryEventsMoveOnlyStoriesOnStage()
    {
        Play.Home();
        var story = Home.Narrative.Story;
        string node() => story.GetStoryCurrentNode("s7601").Id;
        void cookGivesAPotion()
        {
            PlayScenarioFromDebugMenu("s01_cook");
            Press("<Gamepad>/buttonSouth", 10);
            Press("<Gamepad>/buttonSouth", 10);
            Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        }

        Assert.Equal("s7601_001", node());
        cookGivesAPotion();
        Assert.Equal("s7601_001", node());

        var trigger = new GameObject("Event: SetScenario", typeof(Quabetro.Dungeon.EventTrigger)).GetComponent<Quabetro.Dungeon.EventTrigger>();
        trigger.InvokeEvent("SetScenario,Knight,s01_cook", GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id));
        EngineLoop.RunFrames(3);
        Assert.Contains(GameMaster.ActorAll.InProgressStoryInfos, s => s.Id == "s7601");
        cookGivesAPotion();
        Assert.Equal("s7601_002", node());
        cookGivesAPotion();
        Assert.Equal("s7601_002", node());
        Object.Destroy(trigger.gameObject);
    }

    // After shopping the knight still talks: the potion bought at the trader moves s7601 on (s7601_002), whose node
    // gives him a talk (its first: the bar's is gone) that calls the barkeeper over (CreateActor) and lets him talk
    // (ActorCanTalk); the barkeeper trades a potion for meat (NeedItem, ConsumeItem), which moves the story on again,
    // where the knight talks of the dungeon once more.
    [Fact]
    public void AfterShoppingTheKnightCallsTheBarkeeperWhoTradesMeat()
    {
        Play.Home(ai: false);
        Play.TitlePlayed();
        var story = Home.Narrative.Story;
        var knight = GameMaster.ReadField.Player.Party.Members.Single(m => m.Template.Name == "Knight");
        Play.Walk(new Vector2(-3.5f, 3.5f), new Vector2(-2.5f, 0f)); // the bar (the knight's talk), the trader
        Press("<Gamepad>/buttonSouth", 40); // the trader's menu
        Press("<Gamepad>/buttonSouth", 40); // 購入
        Press("<Gamepad>/buttonSouth", 40); // the potion
        Press("<Gamepad>/buttonSouth", 40); // one
        Press("<Gamepad>/buttonEast", 40);
        Press("<Gamepad>/buttonEast", 40);
        Assert.Equal("s7601_002", story.GetStoryCurrentNode("s7601").Id);

        Play.WalkUpTo(knight);
        Press("<Gamepad>/buttonSouth", 10);
        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying); // Someone is coming.
        Press("<Gamepad>/buttonSouth", 30); // You look hungry.
        Press("<Gamepad>/buttonSouth", 30); // Come to the bar when you want something.
        Press("<Gamepad>/buttonSouth", 30);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.True(GameMaster.ActorAll.TryGetActor("Barkeeper", out var actor));
        var barkeeper = GameMaster.ReadField.GetFigure(actor.Transform.gameObject.GetFigureId());
        Assert.True(barkeeper.Status.CanTalk);

        // The player stands a metre from him on his side away from the knight (the nearer figure answers).
        Vector2 beyond(Game.IReadOnlyFigureModel to, Game.IReadOnlyFigureModel from) =>
            new Vector2(to.Position.X, to.Position.Z) + (new Vector2(to.Position.X - from.Position.X, to.Position.Z - from.Position.Z)).normalized;
        Play.Walk(beyond(barkeeper, knight));
        Press("<Gamepad>/buttonSouth", 10); // What can I get you?
        Press("<Gamepad>/buttonSouth", 10);
        Assert.True(Play.Navigate("A potion for meat"));
        Press("<Gamepad>/buttonSouth", 30); // A fair trade.
        Press("<Gamepad>/buttonSouth", 30);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal(0, GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(i => i.TemplateId == 1003).Sum(i => i.Count));
        Assert.Equal("s7601_003", story.GetStoryCurrentNode("s7601").Id);

        using var log = new ConsoleLog();
        Play.Walk(beyond(knight, barkeeper));
        Press("<Gamepad>/buttonSouth", 10);
        Assert.Contains("Barkeeper: Welcome, adventurer.", log.ToString()); // s01_barkeeper, his talk of the dungeon
    }

    // The scenario commands no talk uses, one label (sc9999_commands) the debug menu's シナリオ再生テスト plays: each
    // runs, its result in the log or on the figures (the merchant walks in, moves, sits and stands, takes a status, an
    // effect and a material, walks off; the party's trees take the signal "Alarm" as their instruction, which they carry
    // out (to the spot where it found them) once the scenario lets them act, and end; a wanderer comes; a lott's reward, a
    // held item taken; the cook jumps off); the barkeeper's talk opens the party board's page and his wares, each closed
    // back into the talk.
    [Fact]
    public void TheScenarioCommandsRunFromTheScenarioTestAndTheBarkeepersTalk()
    {
        Play.Home();
        Play.TitlePlayed();
        using var log = new ConsoleLog();
        int gold() => GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(i => i.TemplateId == 6101).Sum(i => i.Count);
        var before = gold();
        PlayScenarioFromDebugMenu("sc9999_commands");
        Assert.True(Play.Until(() => log.ToString().Contains("Merchant: Good day."), 180));
        Assert.True(GameMaster.ActorAll.TryGetActor("Merchant", out var actor));
        var merchant = GameMaster.ReadField.GetFigure(actor.Transform.gameObject.GetFigureId());
        var body = actor.Transform.Find("Body").GetComponent<MeshRenderer>();
        Press("<Gamepad>/buttonSouth", 120); // his tricks, then the trades
        Assert.Contains("Merchant: Thank you for the potion.", log.ToString());
        Assert.True(merchant.Status.HasStatusActive("CanTalk"));
        Assert.Contains(body.sharedMaterials, m => m && m.name.StartsWith("EffectGlow"));
        Assert.Contains(GameMaster.ReadField.Figures, f => f.TemplateId == 120001);
        Assert.Equal(before + 10, gold());
        var party = GameMaster.ReadField.Player.PartyMembers.Select(m => GameManager.GameBoard.GetFigure(m.Id).Transform.GetComponent<FigureAi>()).ToList();
        Assert.Equal(3, party.Count);
        Assert.All(party, ai => Assert.Equal("alarm", ai.BlackBoard.Tactics.Current));
        Press("<Gamepad>/buttonSouth", 120); // he walks off; the cook comes
        Press("<Gamepad>/buttonSouth", 120); // the cook jumps off
        Assert.True(Play.Until(() => !GameManager.Ui.ScenarioPlayer.IsPlaying, 60));
        Assert.True(Play.Until(() => party.All(ai => ai.BlackBoard.Tactics.Current == ""), 60));
        foreach (var result in new[] { "ScenarioCommandLog The scenario command test begins.", "ScenarioCommandFadeInOut 30f", "ScenarioCommandWalkFadein Merchant",
                     "ScenarioCommandWalk Merchant", "ScenarioCommandSetIdle", "ScenarioCommandResetIdle", "onEffectEvent: EffectSlashTrail", "inactiveByEntryKey: EffectSlashTrail",
                     "ScenarioCommandCreateFigure 120001", "ScenarioCommandItemLott アイテム抽選 LottID:7501", "ScenarioCommandPlayerRandomItem",
                     "ScenarioCommandConsumeItem アイテム消費 1003", "ScenarioCommandWalkFadeout Merchant", "ScenarioCommandJumpFadeout" })
            Assert.Contains(result, log.ToString());
        Assert.Equal(2, GameMaster.ReadField.Figures.Count(f => f.TemplateId is 100067 or 100066 && f.IsDeath)); // both left the world

        PlayScenarioFromDebugMenu("s7601_trade");
        Press("<Gamepad>/buttonSouth", 10);
        Assert.True(Play.Navigate("Company"));
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 30);
        Assert.Equal("PartySettingPage", Page);
        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying); // the talk waits for the page
        Press("<Gamepad>/buttonEast", 30);
        Assert.False(GameManager.Ui.ScenarioPlayer.IsPlaying);
        PlayScenarioFromDebugMenu("s7601_trade");
        Press("<Gamepad>/buttonSouth", 10);
        Press("<Gamepad>/buttonSouth", 30); // Provisions
        Assert.Equal("MenuPage", Page);
        Assert.Contains("購入", Screen);
        Press("<Gamepad>/buttonEast", 30);
        Assert.Contains("Barkeeper: Mind the stairs.", log.ToString());
    }

    // The debug value switch for the player's search range draws it from the next map on: the player's search
    // sensor adds its range painters, tinted from the search debug material, and the search target scores.
    [Fact]
    public void PlayerSearchRangeSwitchDrawsItsDebugOnTheNextMap()
    {
        Play.Home();
        try
        {
            Play.OpenDebugMenu("デバッグ値", "プレイヤーの索敵範囲表示");
            Assert.Contains("プレイヤーの索敵範囲表示: ○", Screen);
            var home = GameMaster.Instance;
            Play.OpenDebugMenu("マップ選択", "10001 ");
            Play.CloseDebugMenu();
            Assert.True(Play.Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200));
            EngineLoop.RunFrames(2);
            var player = Object.FindObjectOfType<GameBoard>().GetFigure(GameMaster.Player.Figure.Id).Transform;
            Assert.NotNull(player.Find("SearchArea").GetComponent<SearchTargetDebug>()); // on its search sensor
            var painter = player.GetComponentInChildren<SearchRangePainter>().GetComponent<MeshRenderer>();
            Assert.Equal(new Color(1f, 0f, 0f, 0.5f), painter.sharedMaterial.color);
        }
        finally
        {
            FigureSearchSensor.DebugDrawFigureType1 = Game.FigureType.NoneFigureType;
            QuabetroSetting.Apply();
        }
    }

    // A figure created from the debug menu can be chosen as the debug control figure: the number keys then send
    // "key1".."key0" to its behaviour tree; its AI's debug label names it. With the debug value デバッグ用のAIツリーを使用 on
    // (a switch redraws its level in place: back goes to the root), the figures made from then on run the debug tree,
    // whose keys make the chosen one act: 0 makes it invincible, 8 calls a slime.
    [Fact]
    public void DebugControlFigureGetsTheNumberKeys()
    {
        Play.Home();
        try
        {
            Play.OpenDebugMenu("デバッグ値");
            var depth = DebugMenu.Instance.Levels.Count;
            DebugMenuChoose("デバッグ用のAIツリーを使用");
            Assert.True(FigureAi.UseDebugBehaviorTree);
            Assert.Equal(depth, DebugMenu.Instance.Levels.Count);
            Assert.Contains("デバッグ用のAIツリーを使用: ○", Screen);
            DebugMenuChoose("戻る");
            Assert.Contains("debug menu\n  DebugMenu\n", Screen);
            Play.OpenDebugMenu("フィギュア", "フィギュア生成", "140001: Slime");
            Play.OpenDebugMenu("フィギュア", "操作フィギュア選択", ": Slime");
            Play.CloseDebugMenu();
            var slime = GameMaster.ReadField.Figures.Last(f => f.TemplateId == 140001);
            var model = Object.FindObjectOfType<GameBoard>().GetFigure(slime.Id).Transform;
            EngineLoop.RunFrames(150); // its tree runs
            var keys = new System.Collections.Generic.List<string>();
            var tree = model.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            tree.RegisterEvent("key1", () => keys.Add("key1"));
            tree.RegisterEvent("key0", () => keys.Add("key0"));
            Key(KeyCode.Alpha1);
            Key(KeyCode.Alpha0);
            Key(KeyCode.Alpha1);
            Assert.Equal(new[] { "key1", "key0", "key1" }, keys);
            Assert.Equal("Slime", model.GetComponentInChildren<Quabetro.BehaviorDesigner.Debug.NameLabel>().GetComponent<TMPro.TMP_Text>().text);
            Assert.True(Play.Until(() => slime.Statuses.Any(s => s.Active && s.TemplateId == "Invincible"), 600));
            var slimes = GameMaster.ReadField.Figures.Count(f => f.TemplateId == 140001);
            Key(KeyCode.Alpha8);
            Assert.True(Play.Until(() => GameMaster.ReadField.Figures.Count(f => f.TemplateId == 140001) == slimes + 1, 600));
        }
        finally
        {
            FigureAi.UseDebugBehaviorTree = false;
        }
    }

    // The map debug view lists the map templates once the map is built, with the current one chosen and shown;
    // choosing another from its list (opened by a click, the pad moving in it) loads it, and there it is the one chosen.
    [Fact]
    public void MapDebugViewLoadsTheChosenMap()
    {
        Play.Home();
        EngineLoop.RunFrames(2);
        var maps = Object.FindObjectOfType<MapDebugView>().GetComponentInChildren<TMPro.TMP_Dropdown>();
        Assert.Equal(new[] { "Tavern", "パターン試験", "始まりの迷宮", "ストーリーテスト" }, maps.options.Select(o => o.text));
        Assert.Equal(0, maps.value);
        Assert.Equal("Tavern", maps.captionText.text);

        var home = GameMaster.Instance;
        Click("Tavern");
        Assert.Contains("  Tavern\n  パターン試験\n  始まりの迷宮\n  ストーリーテスト\n", Screen);
        Press("<Gamepad>/dpad/down", 2);
        Press("<Gamepad>/dpad/down", 2);
        Press("<Gamepad>/buttonSouth", 2);
        Assert.Equal("始まりの迷宮", maps.captionText.text);
        Assert.True(Play.Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200));
        Assert.Equal(10001, GameMaster.ReadField.Map.TemplateId);
        EngineLoop.RunFrames(2);
        Assert.Equal(2, Object.FindObjectOfType<MapDebugView>().GetComponentInChildren<TMPro.TMP_Dropdown>().value); // the dungeon is the one chosen
    }

    // The debug menu's display choice (デバッグ表示) shows that page on each figure's debug overlay: the move, animation
    // and basic pages; a click on a figure's next page button turns its page.
    [Fact]
    public void FigureDebugPagesShowOnTheFigures()
    {
        Play.Home(ai: false);
        try
        {
            Play.OpenDebugMenu("デバッグ表示", "移動情報");
            Assert.Contains("figure Adventurer\n  [移動情報]\n", Screen);
            Assert.Contains("  Gravity：", Screen);
            // After a map change (the story tests' map) the new figures' overlays show the chosen page, and follow the next choice.
            using (var log = new ConsoleLog())
            {
                var home = GameMaster.Instance;
                Play.OpenDebugMenu("マップ選択", "10117 ");
                Play.CloseDebugMenu();
                Assert.True(Play.Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200));
                EngineLoop.RunFrames(5);
                Assert.Contains("figure Adventurer\n  [移動情報]\n", Screen);
                Play.OpenDebugMenu("デバッグ表示", "ステータス情報");
                Assert.DoesNotContain("[移動情報]", Screen);
                Assert.Contains("figure Adventurer\n  [ステータス情報]", Screen);
                Assert.DoesNotContain("[Exception]", log.ToString());
            }
            Play.OpenDebugMenu("デバッグ表示", "アニメ情報");
            Assert.Contains("遷移(Base)：", Screen);
            Play.OpenDebugMenu("デバッグ表示", "基本情報");
            Play.CloseDebugMenu();
            Assert.Contains("figure Adventurer\n  [基本情報0]\n  100001,Adventurer,1\n  パーティーID：", Screen);
            Click("次ページ", "figure Adventurer");
            Assert.Contains("figure Adventurer\n  [基本情報1]\n  LP：", Screen);
        }
        finally
        {
            FigureDebugInfoManager.Instance.Reset();
        }
    }
}
