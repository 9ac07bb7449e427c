using System;
using System.IO;
using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The story group's jobs (menus, HUD, modals, story and scenarios, debug tools), each driven from a new game on the home map.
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

    static string Screen => GameScene.Screen();
    static string Page => Browser.Instance.CurrentPage ? Browser.Instance.CurrentPage.GetType().Name : "";
    static string Modal => Browser.Instance.GetTopModal() ? Browser.Instance.GetTopModal().GetType().Name : "";
    static string ActionMap => Object.FindObjectOfType<PlayerInput>().currentActionMap?.name;
    static Utage.AdvEngine Utage => Object.FindObjectOfType<Utage.AdvEngine>();

    /// <summary>Chooses the entry of the debug menu's top level whose name contains name.</summary>
    static void DebugMenuChoose(string name)
    {
        var names = DebugMenu.Instance.Levels.Last().Names.ToList();
        var index = names.FindIndex(n => n.Contains(name));
        Assert.True(index >= 0, $"no debug menu entry {name} in {string.Join(", ", names)}");
        DebugMenu.Instance.Select(index);
    }

    /// <summary>Plays the scenario through the debug menu's narrative tools (what its "play a scenario" entry does).</summary>
    static void PlayScenarioFromDebugMenu(string scenarioId)
    {
        DebugMenu.Instance.CloseAll();
        DebugMenuChoose("ナラティブ");
        DebugMenuChoose("シナリオ再生テスト");
        DebugMenuChoose(scenarioId);
        EngineLoop.RunFrames(3);
    }

    /// <summary>Collects what the game writes to the console (Debug.Log) while it is in use.</summary>
    sealed class ConsoleLog : IDisposable
    {
        readonly TextWriter old_ = Console.Out;
        readonly StringWriter log_ = new StringWriter();
        public ConsoleLog() => Console.SetOut(log_);
        public override string ToString() => log_.ToString();
        public void Dispose() => Console.SetOut(old_);
    }

    // J1: the start button opens the main menu with the game paused in menu mode; cancel closes it and the game goes on.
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

    // P2: a scenario of the content's sheet plays in Utage: its text waits for NextMessage (the talk map's button),
    // its SoundEffect and SelectionModal commands run, the chosen branch plays, and the player is back in battle.
    [Fact]
    public void ScenarioPlaysItsSheetAdvancingOnNextMessage()
    {
        Play.Home();
        using var log = new ConsoleLog();
        PlayScenarioFromDebugMenu("s01_barkeeper");

        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying);
        Assert.Equal("Talk", ActionMap);
        Assert.True(Utage.Page.IsWaitInput);
        EngineLoop.RunFrames(10);
        Assert.True(Utage.Page.IsWaitInput); // the text stays until the player sends it on
        Assert.Contains("Barkeeper: Welcome, adventurer.", log.ToString());

        Press("<Gamepad>/buttonSouth");
        Assert.Contains("`262_StoryBell`", log.ToString());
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

    // P1: the scenario's result moves story s01 to its next node; the progress is kept in the home and survives a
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

    // J5: the generic modals answer through the UI input: the scenario's choice modal picks the entry the cursor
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
}
