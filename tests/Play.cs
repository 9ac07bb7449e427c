using System;
using System.IO;
using System.Linq;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Runs the game as host/ does. Engine state is static, so every test that runs frames sits in the "Engine" collection.
/// Home starts a new game on the home map: the first time through the host's boot, later by the boot's own steps
/// (a new home from an empty save folder, then the home map). ai false starts it with the figures' AI off (the debug
/// menu's "AI at game start" switch, FigureAi.EnabledAll): the party and the enemies stand by.
/// </summary>
static class Play
{
    static bool booted_;

    public static void Home(bool ai = true)
    {
        FigureAi.EnabledAll = ai;
        // The UI's messages, queued one after another (UiTaskScheduler, which outlives a game), play out in the last game
        // first: one left for a view that the new game's map load destroys would fail there.
        Until(() => UiTaskScheduler.Instance.Scheduler.IsAllTaskFinished());
        var last = GameMaster.Instance;
        Environment.SetEnvironmentVariable(Configure.SaveDirVariable, Directory.CreateTempSubdirectory("save").FullName);
        Configure.Reload();
        if (!booted_)
        {
            booted_ = true;
            GameScene.Start();
        }
        else
        {
            global::Home.CreateInstance();
            StateSerializer.LoadHome();
            GameManager.LoadMap(GameBoot.HomeMapId);
            EngineLoop.RunFrames(1);
        }
        if (!Until(() => GameMaster.Instance && GameMaster.Instance != last && GameMaster.Instance.GameStarted)) throw new TimeoutException("the home map did not start");
    }

    /// <summary>A new game on the home map, then into the dungeon map 10001's first floor (GoDown).</summary>
    public static void Dungeon(bool ai = true)
    {
        Home(ai);
        if (!GoDown()) throw new TimeoutException("the dungeon did not start");
    }

    /// <summary>
    /// The player walks to the tavern's exit (8 m ahead of the start) and presses the interact button; true once the map it
    /// leads to (the dungeon map 10001) has started.
    /// </summary>
    public static bool GoDown()
    {
        var home = GameMaster.Instance;
        Walk(new Vector2(0f, 6.5f));
        InputSystem.Press("<Gamepad>/buttonSouth");
        return Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200);
    }

    /// <summary>
    /// Walks the player with the left stick through the points (x, z), as a player steers: the stick points at the next
    /// point, a few frames at a time, until the player stands within 0.2 m of it; then the player stops and looks around.
    /// </summary>
    public static void Walk(params Vector2[] points)
    {
        foreach (var point in points)
            for (var i = 0; i < 300; i++)
            {
                var at = GameMaster.ReadField.Player.Position;
                var way = point - new Vector2(at.X, at.Z);
                if (way.magnitude < 0.2f) break;
                InputSystem.Press("<Gamepad>/leftStick", way.normalized, 3);
                EngineLoop.RunFrames(3);
            }
        EngineLoop.RunFrames(12);
    }

    /// <summary>Walks the player straight toward the figure until it stands distance metres from it, facing it.</summary>
    public static void WalkUpTo(Game.IReadOnlyFigureModel figure, float distance = 1.5f)
    {
        var at = GameMaster.ReadField.Player.Position;
        var to = new Vector2(figure.Position.X, figure.Position.Z);
        Walk(to + (new Vector2(at.X, at.Z) - to).normalized * distance);
    }

    /// <summary>Shows the debug menu from its root by its key (F12), then chooses the rows whose names contain names in turn.</summary>
    public static void OpenDebugMenu(params string[] names)
    {
        if (DebugMenu.Instance.IsShown) CloseDebugMenu();
        Input.Press(KeyCode.F12);
        EngineLoop.RunFrames(2);
        foreach (var name in names) ChooseInDebugMenu(name);
    }

    /// <summary>
    /// Chooses the shown debug menu's row named name (else the first whose name contains it) as the player does: the pad's d-pad down from the first
    /// row (selected when a level shows) to it, then the pad's submit.
    /// </summary>
    public static void ChooseInDebugMenu(string name)
    {
        var rows = DebugMenu.Instance.GetComponentsInChildren<UnityEngine.UI.Button>().Select(b => b.GetComponent<TMPro.TMP_Text>().text).ToList();
        var index = rows.IndexOf(name) is var exact and >= 0 ? exact : rows.FindIndex(n => n.Contains(name));
        if (index < 0) throw new InvalidOperationException($"no debug menu row {name} in {string.Join(", ", rows)}");
        for (var i = 0; i < index; i++)
        {
            UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/dpad/down");
            EngineLoop.RunFrames(2);
        }
        UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(2);
    }

    /// <summary>Hides the debug menu by its key.</summary>
    public static void CloseDebugMenu()
    {
        if (!DebugMenu.Instance.IsShown) return;
        Input.Press(KeyCode.F12);
        EngineLoop.RunFrames(2);
    }

    /// <summary>A new game, then down the dungeon to its floor n (F9 goes on to the next floor).</summary>
    public static void Floor(int n)
    {
        Dungeon();
        for (var floor = 2; floor <= n; floor++)
        {
            var last = GameMaster.Instance;
            Input.Press(KeyCode.F9);
            if (!Until(() => GameMaster.Instance != last && GameMaster.Instance.GameStarted, 1800)) throw new TimeoutException($"floor {floor} did not start");
        }
    }

    /// <summary>
    /// Runs frames until the floor's title, which a map's start queues a second in, and the UI messages queued with it
    /// (one after another, UiTaskScheduler) have played.
    /// </summary>
    public static void TitlePlayed()
    {
        EngineLoop.RunFrames(61);
        Until(() => UiTaskScheduler.Instance.Scheduler.IsAllTaskFinished());
    }

    /// <summary>Runs frames until done holds (true) or maxFrames have run (false).</summary>
    public static bool Until(Func<bool> done, int maxFrames = 600)
    {
        for (var i = 0; i < maxFrames; i++)
        {
            if (done()) return true;
            EngineLoop.RunFrames(1);
        }
        return done();
    }

    /// <summary>
    /// Moves the UI's selection as the player does with the pad's d-pad: down, then up, right and left, each until the
    /// selection stops moving, until the selected object is the one sought (false if it never gets there).
    /// </summary>
    public static bool Navigate(Func<GameObject, bool> sought)
    {
        static GameObject selected() => UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        foreach (var way in new[] { "down", "up", "right", "left" })
            for (GameObject last = null; selected() != last && !sought(selected());)
            {
                last = selected();
                UnityEngine.InputSystem.InputSystem.Press("<Gamepad>/dpad/" + way);
                EngineLoop.RunFrames(2);
            }
        return sought(selected());
    }

    /// <summary>Navigate to the selectable that shows the text.</summary>
    public static bool Navigate(string text) => Navigate(go => go && go.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == text));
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
