using System.Linq;
using BrowserUi.Modals.CookingModal;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Cooking, driven from a new game on the home map: the main menu's キャンプ uses the camping set on the
// tavern's campfire, and the cooking modal's steps (main ingredient, sub-ingredient, seasoning, dish) are answered with the pad.
[Collection("Engine")]
public class CookingTests
{
    const int CampingSet = 1011, Meat = 3001, Herb = 3101, Stew = 3301, CampHash = 2659;

    static int Count(int templateId) => GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(v => v.TemplateId == templateId).Sum(v => v.Count);

    static bool Cooking => Browser.Instance.Modals.Any(m => m is CookingModal);

    static void Press(string path, int frames = 90)
    {
        InputSystem.Press(path);
        EngineLoop.RunFrames(frames);
    }

    /// <summary>Chooses キャンプ in the main menu, and waits while the camping set is used (its action, the camera, the fade).</summary>
    static void Camp()
    {
        Press("<Gamepad>/start");
        Assert.True(Play.Navigate("キャンプ"));
        Press("<Gamepad>/buttonSouth", 180);
    }

    /// <summary>The ingredients the modal offers.</summary>
    static int[] Offered() => Browser.Instance.GetComponentsInChildren<IngredientButton>().Select(b => b.ItemTemplateId).Where(id => id > 0).ToArray();

    /// <summary>Presses south through the dish, nutrition and growth panels until the modal closes, then waits out the camp.</summary>
    static bool FinishMeal() => Play.Until(() => { Press("<Gamepad>/buttonSouth", 30); return !Cooking; }, 40) && CampEnded();

    /// <summary>Waits while the party stands up from the fire and the camp ends (the campfire used).</summary>
    static bool CampEnded() => Play.Until(() => !Object.FindObjectOfType<CampGimmick>().Unused);

    [Fact]
    public void CampCooksAStewThatRaisesThePartysStats()
    {
        Play.Home();
        GameMaster.Player.AddItem(Herb, 1);
        var members = GameMaster.Player.Party.Members.ToList();
        Assert.Equal(4, members.Count);
        Camp();
        Assert.True(Cooking);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip && s.clip.name == "111_Bonfire"); // the fire lit
        for (var i = 0; i < 4; i++) Press("<Gamepad>/buttonSouth"); // the meat, the herb, no seasoning, the stew
        Assert.Equal((1, 0, 0), (Count(Stew), Count(Meat), Count(Herb)));
        Assert.Equal(Stew, GameMaster.ReadField.Cooking.DishHistory.Single().Dish);
        var shown = new System.Collections.Generic.List<string>();
        var camera = GameManager.CameraHandler.PlayerCamera.GameCamera;
        var fov = camera.fieldOfView;
        Assert.True(Play.Until(() => { shown.Add(GameScene.Screen()); fov = Mathf.Min(fov, camera.fieldOfView); Press("<Gamepad>/buttonSouth", 30); return !Cooking; }, 40));
        Assert.True(fov < 30f, $"the eating zoom's FOV {fov}"); // the meal zooms in on the fire
        Assert.Equal(0, Count(CampingSet)); // used up by a meal
        // Rank 3 raises each stat by 1.5 to 2.0 (CookingTables), rounded to two decimals: 10 → 11 or 12.
        Assert.All(members, m => Assert.InRange(m.StatsData.Strength, 11, 12));
        // Each member's growth panel shows the growth that happened: 10 → his own new value.
        Assert.All(members, m => Assert.Contains(shown, s => System.Text.RegularExpressions.Regex.IsMatch(s, $"  {m.Template.Name}\n  (体力|敏捷性)\n") && s.Contains($"  筋力\n  10\n  {m.StatsData.Strength}\n")));
        // After the meal the camera comes back to the player and follows him as he walks off.
        Assert.True(CampEnded());
        Assert.Contains("\ncamera Default", GameScene.Screen());
        var player = GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id).Transform;
        var (from, offset) = (player.position, camera.transform.position - player.position);
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 60);
        EngineLoop.RunFrames(60);
        Assert.True(Vector3.Distance(from, player.position) > 2f);
        Assert.True(Vector3.Distance(offset, camera.transform.position - player.position) < 0.05f, $"the camera at {camera.transform.position}, the player at {player.position}");
    }

    // From cooking: meat with herbs also makes a hunter's stew, which packs the fire slash (7306, the thief's alone): once it
    // is eaten its performance hands the skill over, and the replacement modal asks to put it in place of his attack skill.
    [Fact]
    public void AHuntersStewTeachesTheThiefItsSkillIfTheModalAgrees()
    {
        Play.Home();
        GameMaster.Player.AddItem(Herb, 1);
        var thief = GameMaster.Player.Party.Members.Single(m => m.Template.Id == 100013);
        Camp();
        for (var i = 0; i < 3; i++) Press("<Gamepad>/buttonSouth"); // the meat, the herb, no seasoning
        Assert.True(Play.Navigate("Hunter's stew")); // the dishes stand side by side
        Press("<Gamepad>/buttonSouth");
        var chimed = false; // the handing over chimes (CookingSystemConfig's FoodEffectiveSe)
        Assert.True(Play.Until(() =>
        {
            Press("<Gamepad>/buttonSouth", 30);
            chimed |= Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip && s.clip.name == "161_Rare");
            return Browser.Instance.Modals.Any(m => m is ReplaceItemModal);
        }, 10));
        Assert.True(chimed);
        Assert.Contains("Fire slash", GameScene.Screen());
        Press("<Gamepad>/buttonSouth", 30); // yes
        Assert.Equal(7306, thief.Inventory.SkillSlot.AttackSkill.TemplateId);
        Assert.True(FinishMeal());
    }

    [Fact]
    public void CampRefusesWithoutAnIngredientOrACampingSet()
    {
        Play.Home();
        GameMaster.Player.ConsumeItem(Meat, 1);
        Camp();
        Assert.False(Cooking);
        Assert.Contains("食材を持っていない", GameScene.Screen());

        GameMaster.Player.AddItem(Meat, 1);
        GameMaster.Player.ConsumeItem(CampingSet, 1);
        EngineLoop.RunFrames(240);
        Camp();
        Assert.False(Cooking);
        Assert.Contains("キャンプセットを持っていない", GameScene.Screen());
        Assert.Equal(1, Count(Meat));
    }

    [Fact]
    public void GoingBackRechoosesTheIngredientAndALoneIngredientMakesTheFallbackDish()
    {
        Play.Home();
        GameMaster.Player.AddItem(Herb, 1);
        Camp();
        Press("<Gamepad>/buttonSouth"); // the meat
        Assert.Equal(new[] { Herb }, Offered());
        Press("<Gamepad>/buttonEast"); // back from the sub-ingredient to the main ingredient
        Assert.Equal(new[] { Meat }, Offered());
        Press("<Gamepad>/buttonSouth"); // the meat again
        for (var i = 0; i < 3; i++) Press("<Gamepad>/buttonSouth"); // the herb, no seasoning, the stew
        var dish = GameMaster.ReadField.Cooking.DishHistory.Single();
        Assert.Equal(new[] { Meat, Herb }, dish.Ingredients); // the meat chosen twice counts once
        Assert.True(FinishMeal());

        // A meal's ranks: unbalance 20 (rank 2 of thresholds 100/50/0); a liked ingredient lifts a member one rank (rises
        // 1.5-2), the player takes the members' average rank (2: rises 1-1.5).
        var player = dish.PartyGrowingParameter.Single(p => p.FigureTemplateId == 100001);
        Assert.InRange(player.Strength, 1f, 1.5f);
        Assert.All(dish.PartyGrowingParameter.Where(p => p != player), p => Assert.InRange(p.Strength, 1.5f, 2f));

        // Meat alone matches no recipe: the fallback dish is offered and made (a new game: a campfire serves once).
        Play.Home();
        Camp();
        for (var i = 0; i < 4; i++) Press("<Gamepad>/buttonSouth"); // the meat, no sub-ingredient, no seasoning, the hash
        Assert.Equal((1, 0), (Count(CampHash), Count(Meat)));
        Assert.True(FinishMeal());
    }
}
