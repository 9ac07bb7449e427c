using System;
using System.IO;
using System.Linq;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The floor flow: from the home map into the dungeon map 10001, down its floors, death,
// retries, back to the tavern, and the saves on the way.
[Collection("Engine")]
public class FlowTests
{
    const int HomeMap = 10999, DungeonMap = 10001, Floor1 = 1000101, Floor2 = 1000102, Floor3 = 1000103, LastFloor = 1000105;

    /// <summary>Does act, then runs frames until the next map (a new game master) has started.</summary>
    static bool NextMapStarts(Action act)
    {
        var last = GameMaster.Instance;
        act();
        return Play.Until(() => GameMaster.Instance != last && GameMaster.Instance.GameStarted, 1200);
    }

    static T Gimmick<T>() where T : BaseGimmick => Object.FindObjectsOfType<T>().Single();
    static IReadOnlyFigure PlayerFigure => GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id);
    static FigureModel PlayerModel => (FigureModel)GameMaster.ReadField.Player;
    static string ActionMap => Object.FindObjectOfType<PlayerInput>().currentActionMap.name;
    static string SavePath(string file) => Path.Combine(Configure.SaveDir, file);
    static int Gold => PlayerModel.Inventory.KeyItem.Gold.Count;

    /// <summary>
    /// From the floor's start the player walks to its stairs (floor 1's along the open row south of the start, floor 2's
    /// round the pillar by the north row, floor 3's east along the start's row to the shut door on its areas' shared edge
    /// (x 11), whose interact button opens it and walks him through; floors 4 and 5 lay their rooms and corridors anew each
    /// time: the way the player sees) and presses the interact button.
    /// </summary>
    static void TakeStairs()
    {
        if (GameMaster.ReadField.Map.CurrentStageId == Floor1) Play.Walk(new Vector2(3.5f, -4.5f), new Vector2(8.5f, -4.5f));
        else if (GameMaster.ReadField.Map.CurrentStageId == Floor2) Play.Walk(new Vector2(3.5f, -2.5f), new Vector2(8f, -2.5f));
        else if (GameMaster.ReadField.Map.CurrentStageId == Floor3)
        {
            Play.Walk(new Vector2(10.5f, -4.5f));
            InputSystem.Press("<Gamepad>/buttonSouth");
            Play.Until(() => !Gimmick<DoorGimmick>().Unused && PlayerFigure.PushBox.enabled);
            Play.Walk(new Vector2(16.5f, -4.5f));
        }
        else Play.Walk(WayToTheStairs());
        InputSystem.Press("<Gamepad>/buttonSouth");
    }

    /// <summary>
    /// The way over the ground from where the player stands to the stairs' west side (1.5 m off, as on floor 1): 1 m
    /// cells that a ray down finds a floor in, a cell clear of the walls, the fewest cells, straight on while it can; its
    /// turns are the waypoints.
    /// </summary>
    static Vector2[] WayToTheStairs()
    {
        var stairs = Gimmick<StairGimmick>().transform.position;
        var (to, at) = (new Vector2(stairs.x - 1.5f, stairs.z + 0.5f), GameMaster.ReadField.Player.Position);
        var (start, goal) = ((Mathf.FloorToInt(at.X), Mathf.FloorToInt(at.Z)), (Mathf.FloorToInt(to.x), Mathf.FloorToInt(to.y)));
        static bool ground(int x, int z) => Physics.Raycast(new Vector3(x + 0.5f, 0.3f, z + 0.5f), Vector3.down, 1f, LayerTagPack.FieldLayerMask, QueryTriggerInteraction.Ignore);
        bool open((int x, int z) c) => c == start || c == goal || Enumerable.Range(0, 9).All(i => ground(c.x + i % 3 - 1, c.z + i / 3 - 1));
        var ways = new[] { (1, 0), (0, 1), (-1, 0), (0, -1) };
        var steps = new System.Collections.Generic.Dictionary<(int x, int z), int> { [goal] = 0 };
        for (var cells = new System.Collections.Generic.Queue<(int x, int z)>(new[] { goal }); cells.Count > 0 && !steps.ContainsKey(start);)
        {
            var cell = cells.Dequeue();
            foreach (var next in ways.Select(w => (cell.x + w.Item1, cell.z + w.Item2)).Where(n => !steps.ContainsKey(n) && open(n)))
            {
                steps[next] = steps[cell] + 1;
                cells.Enqueue(next);
            }
        }
        var points = new System.Collections.Generic.List<Vector2>();
        for (var (c, way) = (start, ways[0]); c != goal;)
        {
            var turn = ways.Prepend(way).First(w => steps.TryGetValue((c.Item1 + w.Item1, c.Item2 + w.Item2), out var n) && n == steps[c] - 1);
            if (turn != way && c != start) points.Add(new Vector2(c.Item1 + 0.5f, c.Item2 + 0.5f));
            (c, way) = ((c.Item1 + turn.Item1, c.Item2 + turn.Item2), turn);
        }
        points.Add(to);
        return points.ToArray();
    }

    /// <summary>
    /// Down to the last floor (5) by the debug key F9 (TheStairsGoDownAndTheLastFloorsEndTheRun walks the stairs of each
    /// floor), then its stairs: the "ToBeContinue" screen.
    /// </summary>
    static void ReachTheEnd()
    {
        while (GameMaster.ReadField.Map.CurrentStage.NextStageId != 0) Assert.True(NextMapStarts(() => Input.Press(KeyCode.F9)));
        TakeStairs();
        Assert.True(Play.Until(() => ActionMap == "GameClear"));
    }

    /// <summary>
    /// The player's one life is lost at once (game over; the death by enemies, DieByEnemies, takes 10 s more), then
    /// LifeStatus asks after its death sound and screen (6.5 s).
    /// </summary>
    static void Die()
    {
        PlayerModel.Kill(loseLife: true, noItemDrop: false);
        Assert.True(Play.Until(() => Browser.Instance.Modals.Any(), 600));
    }

    /// <summary>
    /// The player walks into floor 1's range alarm (1 m south and 5 m east of the start, on the way to the stairs), which
    /// sends the goblin and the slime to him, and stands there: their bites take his health and his one life (game over),
    /// then LifeStatus asks after its death sound and screen.
    /// </summary>
    static void DieByEnemies()
    {
        Play.Walk(new Vector2(3.5f, -4.5f), new Vector2(8.5f, -4.5f));
        Assert.True(Play.Until(() => Browser.Instance.Modals.Any(), 1200));
    }

    /// <summary>The positions the figures are sent to from now on (the warps the figures' views carry out), by figure id.</summary>
    static System.Collections.Generic.Dictionary<int, (float, float)> Warps()
    {
        var warps = new System.Collections.Generic.Dictionary<int, (float, float)>();
        GameMaster.FigureAll.OnPositionWarp.Subscribe(res => warps[res.FigureId] = (res.Position.X, res.Position.Z));
        return warps;
    }

    /// <summary>Answers the open modal: moves the selection (the pad's cursor) to the button with the d-pad and presses decide.</summary>
    static void Choose(string button)
    {
        Assert.True(Play.Navigate(go => go && go.name == button));
        InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(30);
    }

    [Fact]
    public void TheHomeMovesToTheDungeonWhoseFirstFloorBoots()
    {
        Play.Dungeon();

        var map = GameMaster.ReadField.Map;
        Assert.Equal((DungeonMap, Floor1, "始まりの迷宮\n地下1階"), (map.TemplateId, map.CurrentStageId, map.FloorName));
        // The player stands on dungeon_b1's start marker, which is also the first respawn point; the stairs stand on theirs.
        Assert.Equal(new Vector3(3.5f, 0, -3.5f), PlayerFigure.Transform.position);
        Assert.Equal(RespawnPointInfo.Types.PointType.StartPoint, GameMaster.ReadField.RespawnPointInfo.PointType);
        Assert.Equal(new Vector3(10, 0, -5), Gimmick<StairGimmick>().transform.position);
        Assert.Equal("Battle", ActionMap);
    }

    [Fact]
    public void F5ReloadsTheMasterDataAndTheGameGoesOn()
    {
        Play.Home();
        var templates = G.MapTemplates;
        // F5 in battle: the rebuilt UI keys are on, and the press of start that opens the main menu presses nothing in it (it
        // stays open); east closes it and the game goes on.
        Input.Press(KeyCode.F5);
        EngineLoop.RunFrames(5);
        InputSystem.Press("<Gamepad>/start");
        EngineLoop.RunFrames(5);
        Assert.IsType<MainMenuPage>(Browser.Instance.CurrentPage);
        InputSystem.Press("<Gamepad>/buttonEast");
        EngineLoop.RunFrames(5);
        Assert.IsType<EmptyPage>(Browser.Instance.CurrentPage);
        Assert.Equal(1f, Time.timeScale);

        Assert.NotSame(templates, G.MapTemplates);
        Assert.NotNull(G.FindMapTemplateById(DungeonMap, false));
        // The reloaded data serves the next map.
        Assert.True(Play.GoDown());
        Assert.Equal(Floor1, GameMaster.ReadField.Map.CurrentStageId);
    }

    [Fact]
    public void TheNextBootContinuesTheSavedHomeOrStartsANewOne()
    {
        // A new game: the player starts with 100 gold and enters the dungeon with 100 more; going home keeps the gold and
        // saves the home (200), which the continued game keeps (the home gives a new game's money once).
        Play.Dungeon();
        GameManager.GoToHome();
        Assert.True(Play.Until(() => GameMaster.ReadField.Map.TemplateId == HomeMap && GameMaster.Instance.GameStarted));
        Assert.Equal(200, Gold);

        static void boot() => Assert.True(NextMapStarts(() => new GameObject("Boot", typeof(InitializeDownloadPanel), typeof(GameBoot))));
        boot();
        Assert.Equal((HomeMap, 200), (GameMaster.ReadField.Map.TemplateId, Gold));

        // A save that can't be read: the boot starts a new game rather than an empty home.
        File.WriteAllBytes(SavePath(StateSerializer.GetHomeInfoFilename()), new byte[] { 10, 200 });
        boot();
        Assert.Equal((HomeMap, 100), (GameMaster.ReadField.Map.TemplateId, Gold));
    }

    [Fact]
    public void TheStairsGoDownAndTheLastFloorsEndTheRun()
    {
        Play.Dungeon();
        Assert.True(NextMapStarts(TakeStairs));
        Assert.Equal((DungeonMap, Floor2, "始まりの迷宮\n地下2階"), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId, GameMaster.ReadField.Map.FloorName));
        Assert.Equal(new Vector3(3.5f, 0, -3.5f), PlayerFigure.Transform.position);

        // Floors 3 to 5 follow; the last one's NextStageId is 0: its stairs open "ToBeContinue" (the GameClear mode, the world
        // stopped), the overlay that fades in over the HUD with its buttons' hints.
        while (GameMaster.ReadField.Map.CurrentStage.NextStageId != 0) Assert.True(NextMapStarts(TakeStairs));
        Assert.Equal(LastFloor, GameMaster.ReadField.Map.CurrentStageId);
        var master = GameMaster.Instance;
        Assert.DoesNotContain("To Be Continued", GameScene.Screen());
        TakeStairs();
        Assert.True(Play.Until(() => ActionMap == "GameClear"));
        Assert.Same(master, GameMaster.Instance);
        Assert.True(Play.Until(() => Time.timeScale == 0f, 5));
        Assert.True(Play.Until(() => GameScene.Screen().Contains("To Be Continued\n  酒場に戻る\n  やり直す"), 200));

        // Going on past the last floor (F9, GameManager.GoToNextFloor) ends the run at home.
        Assert.True(NextMapStarts(() => Input.Press(KeyCode.F9)));
        Assert.Equal(HomeMap, GameMaster.ReadField.Map.TemplateId);
    }

    [Fact]
    public void ReturnToTavernLeavesTheDungeon()
    {
        Play.Dungeon();
        ReachTheEnd();
        PlayerModel.Inventory.ItemBox.AddItem(KeyItem.DEBT_ITEM_TEMPLATE_ID, 5);

        Assert.True(NextMapStarts(() => InputSystem.Press("<Gamepad>/buttonSouth")));
        Assert.Equal(HomeMap, GameMaster.ReadField.Map.TemplateId);
        Assert.Equal(1f, Time.timeScale);
        // Leaving drops the dungeon's floor state; the saved home keeps the gold but not the debt.
        Assert.False(File.Exists(SavePath(StateSerializer.GetSateFilename(0))));
        var saved = HomeModel.ParseFrom(File.ReadAllBytes(SavePath(StateSerializer.GetHomeInfoFilename())));
        var items = saved.Figures.Single(f => f.Hid == saved.PlayerFigureHid).Inventory.ItemBox.Items;
        Assert.Equal(200, items.Single(i => i.TemplateId == KeyItem.GOLD_ITEM_TEMPLATE_ID).Count);
        Assert.Equal(0, items.Single(i => i.TemplateId == KeyItem.DEBT_ITEM_TEMPLATE_ID).Count);
    }

    /// <summary>
    /// The knight's talk once he has told of the dungeon (s01 at s01_002) is s01_godown, whose LoadMap command takes the
    /// party down: the player walks up to the bar (which hands the knight his talk), back to the knight, talks and asks
    /// about the dungeon, then talks to him again.
    /// </summary>
    [Fact]
    public void TheScenarioLoadMapCommandJumpsToTheMap()
    {
        Play.Home(ai: false);
        Play.TitlePlayed(); // the talk's lines queue behind the floor's title
        Play.Walk(new Vector2(-3.5f, 3.5f)); // the bar, which hands the knight his talk
        Play.WalkUpTo(GameMaster.ReadField.Player.Party.Members.Single(m => m.Template.Name == "Knight"));
        foreach (var _ in new[] { "talk", "text", "ask about the dungeon", "text" })
        {
            InputSystem.Press("<Gamepad>/buttonSouth");
            EngineLoop.RunFrames(10);
        }
        Assert.Equal("s01_002", Home.Narrative.Story.GetStoryCurrentNode("s01").Id);

        EngineLoop.RunFrames(20);
        InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(10);
        Assert.True(GameManager.Ui.ScenarioPlayer.IsPlaying); // "Then let us go down."
        Assert.True(NextMapStarts(() => InputSystem.Press("<Gamepad>/buttonSouth")));
        Assert.Equal((DungeonMap, Floor1), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId));
    }

    [Fact]
    public void DeathOffersARetryAtTheLastCamp()
    {
        Play.Dungeon();
        DieByEnemies();
        Assert.Equal("GameOver", ActionMap);
        Assert.Contains("直前の拠点に戻ってやり直しますか", GameScene.Screen());

        // Yes: the player is revived and sent to the start point, and the corpse collector asks for his fee.
        var warps = Warps();
        Choose("yesButton_");
        Assert.True(PlayerModel.IsAlive);
        Assert.Equal((3.5f, -3.5f), warps[PlayerModel.Id]);
        Assert.True(Play.Until(() => GameScene.Screen().Contains("死体回収および蘇生代として\n  【Gold x 50】を徴収致します。")));
    }

    [Fact]
    public void DecliningTheRetryAndConfirmingGoesToTheTavern()
    {
        Play.Dungeon();
        Die();
        Choose("noButton_");
        Assert.True(Play.Until(() => GameScene.Screen().Contains("酒場に戻りますがよろしいですか")));

        Assert.True(NextMapStarts(() => Choose("yesButton_")));
        Assert.Equal(HomeMap, GameMaster.ReadField.Map.TemplateId);
    }

    [Fact]
    public void TheRetryFeeIsLentWhenTheGoldIsShortAndRepaidLater()
    {
        Play.Dungeon();
        var player = GameMaster.Player;
        player.ConsumeItem(KeyItem.GOLD_ITEM_TEMPLATE_ID, Gold - 20);

        // 20 gold for a fee of 50: the fee is lent as debt, and a debt beyond the gold forbids the next retry.
        Assert.True(player.PaymentForRetryIfNeeded(out var text));
        Assert.Contains("貸付致します", text);
        player.PaymentForRetry();
        Assert.Equal((20, 50), (Gold, PlayerModel.Inventory.KeyItem.Debt.Count));
        Assert.False(player.CanRetryLastCamp);
        Assert.False(player.DebtRepaymentIfNeeded(out _));

        // With gold enough the debt is repaid first.
        player.AddItem(KeyItem.GOLD_ITEM_TEMPLATE_ID, 100);
        Assert.True(player.CanRetryLastCamp);
        Assert.True(player.DebtRepaymentIfNeeded(out text));
        Assert.Contains("【Gold x 50】", text);
        player.DebtRepayment();
        Assert.Equal((70, 0), (Gold, PlayerModel.Inventory.KeyItem.Debt.Count));
    }

    [Fact]
    public void WithoutMoneyForTheRetryOnlyTheTavernIsOffered()
    {
        Play.Dungeon();
        GameMaster.Player.ConsumeItem(KeyItem.GOLD_ITEM_TEMPLATE_ID, Gold);
        PlayerModel.Inventory.ItemBox.AddItem(KeyItem.DEBT_ITEM_TEMPLATE_ID, 50);
        Die();
        // No retry is offered: the only answer of this message goes home.
        Assert.Contains("お金が無いので、死体回収屋が助けてくれませんでした。\n  酒場に戻ります。", GameScene.Screen());
        Assert.DoesNotContain("直前の拠点に戻ってやり直しますか", GameScene.Screen());
    }

    [Fact]
    public void RetryLastCampReturnsToTheSavepoint()
    {
        Play.Dungeon();
        // The player walks to the faucet on the wall south of the start (through the gap in the wall row between) and
        // drinks: where the player stands becomes the respawn point.
        Play.Walk(new Vector2(4.5f, -4.5f), new Vector2(4.5f, -7.5f), new Vector2(3.5f, -7.5f));
        Assert.Equal("DrinkWater", PlayerModel.InteractionContext.InteractionKey);
        InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(20);
        Assert.Equal(RespawnPointInfo.Types.PointType.Faucet, GameMaster.ReadField.RespawnPointInfo.PointType);
        Assert.Contains("新しい拠点を発見しました", GameScene.Screen());

        // On game over the pad's start retries there, beside the death's question, which closes: the player, who walked
        // away, is sent back to it and revived.
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, 0f), 20);
        EngineLoop.RunFrames(20);
        Die();
        Assert.Equal("GameOver", ActionMap);
        var (warps, gold) = (Warps(), Gold);
        InputSystem.Press("<Gamepad>/start");
        EngineLoop.RunFrames(2);

        Assert.DoesNotContain(Browser.Instance.Modals, m => m is YesNoModal);
        Assert.True(PlayerModel.IsAlive);
        var at = GameMaster.ReadField.RespawnPointInfo.Position;
        Assert.Equal((3.5f, -7.5f), (MathF.Round(at.X * 2) / 2, MathF.Round(at.Z * 2) / 2));
        Assert.Equal((at.X, at.Z), warps[PlayerModel.Id]);
        var position = PlayerFigure.Transform.position;
        Assert.Equal((at.X, at.Z), (position.x, position.z));
        Assert.Equal(1, Home.Info.GameProgression.PlayerProgression.GetAmount("RespawnAtFaucet"));
        // The pad is back on the battle map: the d-pad turns the skill slot.
        Assert.Equal("Battle", ActionMap);
        var skill = PlayerModel.Inventory.SkillSlot.CurrentSkill.TemplateId;
        InputSystem.Press("<Gamepad>/dpad/up");
        EngineLoop.RunFrames(2);
        Assert.NotEqual(skill, PlayerModel.Inventory.SkillSlot.CurrentSkill.TemplateId);

        // One retry, one fee: the corpse collector's message (north closes it, and plays no skill: the battle input is off
        // while it shows) takes 50, and nothing asks again; the pad is back on the battle map.
        Assert.True(Play.Until(() => GameScene.Screen().Contains("【Gold x 50】を徴収致します。")));
        InputSystem.Press("<Gamepad>/buttonNorth");
        EngineLoop.RunFrames(120);
        Assert.Empty(Browser.Instance.Modals);
        Assert.Equal(gold - 50, Gold);
        Assert.False(PlayerModel.Status.HasStatusActive("Control_Warded")); // the slot's ward (10 s), not cast
        Assert.Equal("Battle", ActionMap);
    }

    [Fact]
    public void RestartReloadsTheFloorFromItsAutosave()
    {
        Play.Dungeon();
        ReachTheEnd();

        Assert.True(NextMapStarts(() => InputSystem.Press("<Gamepad>/start")));
        Assert.Equal((DungeonMap, LastFloor), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId));
        Assert.Equal("Battle", ActionMap);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHomeIsSavedWhenItChanged()
    {
        Play.Home();
        Assert.True(StateSerializer.SaveHome());
        HomeModel saved() => HomeModel.ParseFrom(File.ReadAllBytes(SavePath(StateSerializer.GetHomeInfoFilename())));
        var home = saved();
        Assert.Equal(100001, home.Figures.Single(f => f.Hid == home.PlayerFigureHid).TemplateId);
        Assert.Equal(new[] { 100002, 100012, 100013 }, home.PartyFigureHids.Select(h => home.Figures.Single(f => f.Hid == h).TemplateId));

        // Unchanged, the home is not written again; a change is.
        Assert.False(StateSerializer.SaveHome());
        Home.Instance.IncrementGameProgression("KilledBoss");
        Assert.True(StateSerializer.SaveHome());
        Assert.Equal(1, saved().GameProgression.PlayerProgression.GetAmount("KilledBoss"));
    }

    // A counter keeps through a save the time it was set (a second into the game): loaded again at once, its time has not
    // run out.
    [Fact]
    public void ACounterLoadedAgainKeepsTheTimeItWasSet()
    {
        Play.Home();
        EngineLoop.RunFrames(60);
        Home.Instance.SetGameProgression("MetTheTrader", 2);
        Assert.True(StateSerializer.SaveHome());
        var saved = HomeModel.ParseFrom(File.ReadAllBytes(SavePath(StateSerializer.GetHomeInfoFilename())));
        Assert.False(saved.GameProgression.PlayerProgression.KeyAmountRecords.Single(r => r.Key == "MetTheTrader").IsSetTimeElapsed);
    }

    [Fact]
    public void EachFloorChangeAutosavesTheFloorThatTheNextLoadRestores()
    {
        Play.Dungeon();
        Assert.False(StateSerializer.HasState());
        Assert.True(NextMapStarts(TakeStairs));

        var state = SavedField.ParseFrom(File.ReadAllBytes(SavePath(StateSerializer.GetSateFilename(0))));
        Assert.Equal((DungeonMap, Floor2), (state.Map.TemplateId, state.Map.CurrentStageId));

        // A state that can't be read counts as none: the map starts anew from its first floor.
        File.WriteAllBytes(SavePath(StateSerializer.GetSateFilename(0)), new byte[] { 10, 200 });
        Assert.True(NextMapStarts(() => GameManager.LoadMap()));
        Assert.Equal(Floor1, GameMaster.ReadField.Map.CurrentStageId);
    }
}
