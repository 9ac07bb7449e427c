using System;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The floor flow (jobs A1-A9, K1, K2): from the home map into the dungeon map 10001, down its floors, death,
// retries, back to the tavern, and the saves on the way.
[Collection("Engine")]
public class FlowTests
{
    const int HomeMap = 10999, DungeonMap = 10001, Floor1 = 1000101, Floor2 = 1000102;

    /// <summary>Does act, then runs frames until the next map (a new game master) has started.</summary>
    static bool NextMapStarts(Action act)
    {
        var last = GameMaster.Instance;
        act();
        return Play.Until(() => GameMaster.Instance != last && GameMaster.Instance.GameStarted, 1200);
    }

    /// <summary>A new game on the home map, then into the dungeon as the home's map move does (GameMaster.MoveMap).</summary>
    static void EnterDungeon()
    {
        Play.Home();
        Assert.True(NextMapStarts(() => GameMaster.Instance.MoveMap(DungeonMap)));
    }

    static T Gimmick<T>() where T : BaseGimmick => Object.FindObjectsOfType<T>().Single();
    static IReadOnlyFigure PlayerFigure => GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id);
    static FigureModel PlayerModel => (FigureModel)GameMaster.ReadField.Player;
    static string ActionMap => Object.FindObjectOfType<PlayerInput>().currentActionMap.name;
    static string SavePath(string file) => Path.Combine(Configure.SaveDir, file);
    static int Gold => PlayerModel.Inventory.KeyItem.Gold.Count;

    /// <summary>The player acts on the stairs (the gimmick's act, as the figure's interaction calls it).</summary>
    static void TakeStairs() => Gimmick<StairGimmick>().ActGimmick(PlayerFigure).Forget();

    /// <summary>Floor 1's stairs down to floor 2, then floor 2's stairs, the last: the "ToBeContinue" screen.</summary>
    static void ReachTheEnd()
    {
        Assert.True(NextMapStarts(TakeStairs));
        TakeStairs();
        Assert.True(Play.Until(() => ActionMap == "GameClear"));
    }

    /// <summary>
    /// The player's last life is lost (game over; the lethal hit itself is the combat's part), then LifeStatus asks
    /// after its death sound and screen (6.5 s).
    /// </summary>
    static void Die()
    {
        PlayerModel.Kill(loseLife: true, noItemDrop: false);
        Assert.True(Play.Until(() => Browser.Instance.Modals.Any(), 600));
    }

    /// <summary>The positions the figures are sent to from now on (the warps the figures' views carry out), by figure id.</summary>
    static System.Collections.Generic.Dictionary<int, (float, float)> Warps()
    {
        var warps = new System.Collections.Generic.Dictionary<int, (float, float)>();
        GameMaster.FigureAll.OnPositionWarp.Subscribe(res => warps[res.FigureId] = (res.Position.X, res.Position.Z));
        return warps;
    }

    /// <summary>Answers the open modal: moves the selection to the button (the pad's cursor) and presses decide.</summary>
    static void Choose(string button)
    {
        var modal = Browser.Instance.Modals.Last();
        EventSystem.current.SetSelectedGameObject(modal.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == button).gameObject);
        InputSystem.Press("<Gamepad>/buttonSouth");
        EngineLoop.RunFrames(30);
    }

    [Fact]
    public void A1_TheHomeMovesToTheDungeonWhoseFirstFloorBoots()
    {
        EnterDungeon();

        var map = GameMaster.ReadField.Map;
        Assert.Equal((DungeonMap, Floor1, "始まりの迷宮\n地下1階"), (map.TemplateId, map.CurrentStageId, map.FloorName));
        // The player stands on dungeon_b1's start marker, which is also the first respawn point; the stairs stand on theirs.
        Assert.Equal(new Vector3(3.5f, 0, -3.5f), PlayerFigure.Transform.position);
        Assert.Equal(RespawnPointInfo.Types.PointType.StartPoint, GameMaster.ReadField.RespawnPointInfo.PointType);
        Assert.Equal(new Vector3(10, 0, -5), Gimmick<StairGimmick>().transform.position);
        Assert.Equal("Battle", ActionMap);
    }

    [Fact]
    public void A2_F5ReloadsTheMasterDataAndTheGameGoesOn()
    {
        Play.Home();
        var templates = G.MapTemplates;
        Input.Press(KeyCode.F5);
        EngineLoop.RunFrames(5);

        Assert.NotSame(templates, G.MapTemplates);
        Assert.NotNull(G.FindMapTemplateById(DungeonMap, false));
        // The reloaded data serves the next map.
        Assert.True(NextMapStarts(() => GameMaster.Instance.MoveMap(DungeonMap)));
        Assert.Equal(Floor1, GameMaster.ReadField.Map.CurrentStageId);
    }

    [Fact]
    public void A3_TheNextBootContinuesTheSavedHomeOrStartsANewOne()
    {
        // A new game: the player enters each map with 100 gold; going home keeps the gold and saves the home (200).
        EnterDungeon();
        GameManager.GoToHome();
        Assert.True(Play.Until(() => GameMaster.ReadField.Map.TemplateId == HomeMap && GameMaster.Instance.GameStarted));
        Assert.Equal(300, Gold);

        static void boot() => Assert.True(NextMapStarts(() => new GameObject("Boot", typeof(InitializeDownloadPanel), typeof(GameBoot))));
        boot();
        Assert.Equal((HomeMap, 300), (GameMaster.ReadField.Map.TemplateId, Gold));

        // A save that can't be read: the boot starts a new game rather than an empty home.
        File.WriteAllBytes(SavePath(StateSerializer.GetHomeInfoFilename()), new byte[] { 10, 200 });
        boot();
        Assert.Equal((HomeMap, 100), (GameMaster.ReadField.Map.TemplateId, Gold));
    }

    [Fact]
    public void A4_TheStairsGoDownAndTheLastFloorsEndTheRun()
    {
        EnterDungeon();
        Assert.True(NextMapStarts(TakeStairs));
        Assert.Equal((DungeonMap, Floor2, "始まりの迷宮\n地下2階"), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId, GameMaster.ReadField.Map.FloorName));
        Assert.Equal(new Vector3(3.5f, 0, -3.5f), PlayerFigure.Transform.position);

        // Floor 2's NextStageId is 0: its stairs open "ToBeContinue" (the GameClear mode, the world stopped).
        var master = GameMaster.Instance;
        TakeStairs();
        Assert.True(Play.Until(() => ActionMap == "GameClear"));
        Assert.Same(master, GameMaster.Instance);
        Assert.True(Play.Until(() => Time.timeScale == 0f, 5));

        // Going on past the last floor (F9, GameManager.GoToNextFloor) ends the run at home.
        Assert.True(NextMapStarts(() => Input.Press(KeyCode.F9)));
        Assert.Equal(HomeMap, GameMaster.ReadField.Map.TemplateId);
    }

    [Fact]
    public void A5_ReturnToTavernLeavesTheDungeon()
    {
        EnterDungeon();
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

    [Fact]
    public void A6_TheScenarioLoadMapCommandJumpsToTheMap()
    {
        Play.Home();
        Object.FindObjectOfType<Utage.AdvEngine>().LoadScenario("Command\tArg1\n*GoDown\nLoadMap\t10001\n", "Flow");

        Assert.True(NextMapStarts(() => GameManager.Ui.ScenarioPlayer.Play("GoDown", null).Forget()));
        Assert.Equal((DungeonMap, Floor1), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId));
    }

    [Fact]
    public void A7_DeathOffersARetryAtTheLastCamp()
    {
        EnterDungeon();
        Die();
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
    public void A7_DecliningTheRetryAndConfirmingGoesToTheTavern()
    {
        EnterDungeon();
        Die();
        Choose("noButton_");
        Assert.True(Play.Until(() => GameScene.Screen().Contains("酒場に戻りますがよろしいですか")));

        Assert.True(NextMapStarts(() => Choose("yesButton_")));
        Assert.Equal(HomeMap, GameMaster.ReadField.Map.TemplateId);
    }

    [Fact]
    public void A7_TheRetryFeeIsLentWhenTheGoldIsShortAndRepaidLater()
    {
        EnterDungeon();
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
    public void A7_WithoutMoneyForTheRetryOnlyTheTavernIsOffered()
    {
        EnterDungeon();
        GameMaster.Player.ConsumeItem(KeyItem.GOLD_ITEM_TEMPLATE_ID, Gold);
        PlayerModel.Inventory.ItemBox.AddItem(KeyItem.DEBT_ITEM_TEMPLATE_ID, 50);
        Die();
        // No retry is offered: the only answer of this message goes home.
        Assert.Contains("お金が無いので、死体回収屋が助けてくれませんでした。\n  酒場に戻ります。", GameScene.Screen());
        Assert.DoesNotContain("直前の拠点に戻ってやり直しますか", GameScene.Screen());
    }

    [Fact]
    public void A8_RetryLastCampReturnsToTheSavepoint()
    {
        EnterDungeon();
        // The player walks to the faucet and drinks: its spot becomes the respawn point.
        var savepoint = Gimmick<SavepointGimmick>();
        PlayerFigure.Transform.position = savepoint.transform.position;
        savepoint.ActGimmick(PlayerFigure).Forget();
        EngineLoop.RunFrames(1);
        Assert.Equal(RespawnPointInfo.Types.PointType.Faucet, GameMaster.ReadField.RespawnPointInfo.PointType);
        Assert.Contains("新しい拠点を発見しました", GameScene.Screen());

        // On game over the pad's start retries there: the player, who walked away, is sent back to it and revived.
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(1f, 0f), 20);
        EngineLoop.RunFrames(20);
        PlayerModel.Kill(loseLife: true, noItemDrop: false);
        Assert.True(Play.Until(() => ActionMap == "GameOver", 10));
        var warps = Warps();
        InputSystem.Press("<Gamepad>/start");
        EngineLoop.RunFrames(2);

        Assert.True(PlayerModel.IsAlive);
        var at = savepoint.transform.position;
        Assert.Equal((at.x, at.z), warps[PlayerModel.Id]);
        var position = PlayerFigure.Transform.position;
        Assert.Equal((at.x, at.z), (position.x, position.z));
        Assert.Equal(1, Home.Info.GameProgression.PlayerProgression.GetAmount("RespawnAtFaucet"));
    }

    [Fact]
    public void A9_RestartReloadsTheFloorFromItsAutosave()
    {
        EnterDungeon();
        ReachTheEnd();

        Assert.True(NextMapStarts(() => InputSystem.Press("<Gamepad>/start")));
        Assert.Equal((DungeonMap, Floor2), (GameMaster.ReadField.Map.TemplateId, GameMaster.ReadField.Map.CurrentStageId));
        Assert.Equal("Battle", ActionMap);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void K1_TheHomeIsSavedWhenItChanged()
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

    [Fact]
    public void K2_EachFloorChangeAutosavesTheFloorThatTheNextLoadRestores()
    {
        EnterDungeon();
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
