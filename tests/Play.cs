using System;
using System.IO;
using Quabetro.Middleware;
using UnityEngine;

/// <summary>
/// Runs the game as host/ does. Engine state is static, so every test that runs frames sits in the "Engine" collection.
/// Home starts a new game on the home map: the first time through the host's boot, later by the boot's own steps
/// (a new home from an empty save folder, then the home map).
/// </summary>
static class Play
{
    static bool booted_;

    public static void Home()
    {
        // The UI's messages, queued one after another (UiTaskScheduler, which outlives a game), play out in the last game
        // first: one left for a view that the new game's map load destroys would fail there and stop the queue.
        Until(() => UiTaskScheduler.Instance.Scheduler.IsAllTaskFinished());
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
        if (!Until(() => GameMaster.Instance && GameMaster.Instance.GameStarted)) throw new TimeoutException("the home map did not start");
    }

    /// <summary>A new game on the home map, then into the dungeon map 10001's first floor.</summary>
    public static void Dungeon()
    {
        Home();
        var home = GameMaster.Instance;
        GameMaster.Instance.MoveMap(10001);
        if (!Until(() => GameMaster.Instance != home && GameMaster.Instance.GameStarted, 1200)) throw new TimeoutException("the dungeon did not start");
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
}
