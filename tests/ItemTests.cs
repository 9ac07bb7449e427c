using System.Linq;
using Cysharp.Threading.Tasks;
using Game;
using Quabetro.Middleware;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The item, equipment, shop, cooking and party features, driven from a new game on the home map: the player
// walks up to the tavern's counters and presses the interact button, drops are acted on as the player's gimmick act
// does, menus and modals go through the UI's buttons.
[Collection("Engine")]
public class ItemTests
{
    const int Gold = 6101, Potion = 1003, LargePotion = 1004, LongSword = 8009, ChainMail = 8010;

    static IReadOnlyFigure Player => GameManager.GameBoard.GetFigure(GameMaster.ReadField.Player.Id);

    static int Count(int templateId) => GameMaster.ReadField.Player.Inventory.ItemBox.Items.Where(v => v.TemplateId == templateId).Sum(v => v.Count);

    static void Press(string path, int frames = 40)
    {
        InputSystem.Press(path);
        EngineLoop.RunFrames(frames);
    }

    /// <summary>
    /// The player walks from the start toward the tavern's counter of that name, stops 1.5 m short of it and presses the
    /// interact button, which opens the counter's page.
    /// </summary>
    static void Act(string name)
    {
        var at = Object.FindObjectsOfType<BaseGimmick>().First(g => g.name.StartsWith(name)).transform.position;
        var counter = new Vector2(at.x, at.z);
        Play.Walk(counter - counter.normalized * 1.5f);
        Press("<Gamepad>/buttonSouth");
    }

    /// <summary>Moves the UI's selection onto the button labelled so with the pad's d-pad.</summary>
    static void Select(string label) => Assert.True(Play.Navigate(label));

    /// <summary>Continues the saved home as the boot does: the home file, then the home map.</summary>
    static void Continue()
    {
        var master = GameMaster.Instance;
        Home.CreateInstance();
        StateSerializer.LoadHome();
        GameManager.LoadMap(GameBoot.HomeMapId);
        Assert.True(Play.Until(() => GameMaster.Instance != master && GameMaster.Instance.GameStarted));
    }

    static bool Open<T>() where T : Modal => Browser.Instance.Modals.Any(m => m is T);

    /// <summary>Walks with the stick held at (x, y) for 40 frames (2 m), until the player finds an interaction.</summary>
    static void WalkToInteraction(float x, float y)
    {
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(x, y), 40);
        EngineLoop.RunFrames(40);
        Assert.True(Play.Until(() => GameMaster.ReadField.Player.FoundInteraction, 30));
    }

    [Fact]
    public void TraderSellsAPotionForItsPriceAndBuysItBack()
    {
        Play.Home();
        Singleton<ShopGenerator>.Instance.RePickAllShop(); // full stock (the shops outlive a test's game)
        Act("ShopModal"); // the trader's menu
        Assert.IsType<MenuPage>(Browser.Instance.CurrentPage);
        Press("<Gamepad>/buttonSouth"); // its first entry 購入
        Assert.True(Open<PurchaseModal>());
        Press("<Gamepad>/buttonSouth"); // the first ware, a potion at 10 gold, 5 in stock
        Assert.True(Open<BrowserUi.Modals.CountCheckModal>());
        Press("<Gamepad>/buttonSouth"); // yes, one
        Assert.Equal((90, 1), (Count(Gold), Count(Potion)));
        Select("40"); // the long sword, then the chain mail below it, at 40 gold each
        for (var i = 0; i < 2; i++) { Press("<Gamepad>/buttonSouth"); Press("<Gamepad>/buttonSouth"); Press("<Gamepad>/dpad/down", 5); }
        Assert.Equal((10, 1, 1), (Count(Gold), Count(LongSword), Count(ChainMail)));

        Press("<Gamepad>/buttonEast");
        Assert.False(Open<PurchaseModal>());
        Select("売却");
        Press("<Gamepad>/buttonSouth");
        Assert.Equal(new[] { "4", "20", "20" }, Prices()); // the potion, the long sword, the chain mail
        Press("<Gamepad>/buttonSouth"); // the potion
        Assert.True(Open<YesNoModal>());
        Press("<Gamepad>/buttonSouth"); // yes
        Assert.Equal((14, 0), (Count(Gold), Count(Potion)));
        // The list then shows the wares left, its empty slots no price.
        Assert.Equal(new[] { "20", "20" }, Prices());
        Assert.True(Play.Navigate(b => b && b.GetComponent<BrowserUi.Pages.ShopPage.ShopHavingItemButton>()?.ItemData?.TemplateId == ChainMail));
        Press("<Gamepad>/buttonSouth");
        Press("<Gamepad>/buttonSouth"); // yes
        Assert.Equal((34, 0), (Count(Gold), Count(ChainMail)));
        Assert.Equal(new[] { "20" }, Prices());
    }

    /// <summary>The prices that the sale list's buttons show, top to bottom.</summary>
    static string[] Prices() => System.Text.RegularExpressions.Regex.Matches(GameScene.Screen(), @"^[ >] (\d+) @555,\d+$", System.Text.RegularExpressions.RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

    // One press, one action: the interact press that opens a counter's page is not taken by the button the page selects
    // as well (the trader's 購入, the rack's first piece, the board's first slot).
    [Fact]
    public void OpeningACounterPressesNothingInIt()
    {
        Play.Home();
        Act("ShopModal");
        Assert.IsType<MenuPage>(Browser.Instance.CurrentPage);
        Assert.Empty(Browser.Instance.Modals);
        Press("<Gamepad>/buttonEast");
        Act("EquipmentSettingPage");
        Assert.IsType<EquipmentSettingPage>(Browser.Instance.CurrentPage);
        Assert.Empty(Browser.Instance.Modals);
        Press("<Gamepad>/buttonEast");
        Act("PartySettingPage");
        Assert.IsType<PartySettingPage>(Browser.Instance.CurrentPage);
        Assert.NotNull(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<BrowserUi.Pages.PartySettingPage.PartyMemberNameButton>());
    }

    [Fact]
    public void ShopSellsWithinGoldAndStockAndChargesPriceTimesCount()
    {
        Play.Home();
        var shop = Singleton<ShopGenerator>.Instance.RePickShop(1);
        var potion = shop.ShopItems.First(i => i.ItemId == Potion);
        Assert.True(shop.CanBuy(potion, out var info));
        Assert.Equal(5, info.MaxPurchaseUnitCount); // 100 gold buys 10 at 10 each; the stock holds 5

        shop.Buy(potion, 3);
        Assert.Equal((70, 3, 2), (Count(Gold), Count(Potion), shop.GetRemainCount(potion)));

        GameMaster.Player.ConsumeItem(Gold, 65); // 5 gold left: not one potion
        Assert.False(shop.CanBuy(potion, out info));
        Assert.Equal(0, info.MaxPurchaseUnitCount);

        GameMaster.Player.AddItem(Gold, 95);
        Assert.True(shop.CanBuy(potion, out info));
        Assert.Equal(2, info.MaxPurchaseUnitCount); // the rest of the stock
        shop.Buy(potion, 2);
        Assert.True(shop.IsItemSoldOut(potion));
        Assert.False(shop.CanBuy(potion, out _));
    }

    [Fact]
    public void GoingHomeRestocksTheShops()
    {
        Play.Home();
        var shop = Singleton<ShopGenerator>.Instance.GetShop(1);
        var potion = shop.ShopItems.First(i => i.ItemId == Potion);
        shop.Buy(potion, shop.GetRemainCount(potion));
        Assert.Same(shop, Singleton<ShopGenerator>.Instance.GetShop(1)); // the stock stays while the player is out

        var master = GameMaster.Instance;
        GameManager.GoToHome();
        Assert.True(Play.Until(() => GameMaster.Instance != master && GameMaster.Instance.GameStarted));
        var restocked = Singleton<ShopGenerator>.Instance.GetShop(1);
        Assert.NotSame(shop, restocked);
        Assert.Equal(5, restocked.GetRemainCount(potion));
    }

    [Fact]
    public void InventoryListsThePlayersItemsAndEquipsTheOnePicked()
    {
        Play.Home();
        Press("<Gamepad>/start"); // the main menu, on インベントリ
        Press("<Gamepad>/buttonSouth");
        Assert.True(Open<InventoryModal>());
        var listed = Browser.Instance.GetComponentsInChildren<ItemObject>().Where(o => o.Element.ItemData != null).ToList();
        Assert.Subset(listed.Select(o => o.Element.ItemData.Template.Name).ToHashSet(), new[] { "Short sword", "Leather armor", "Camping set", "Meat", "Gold" }.ToHashSet());

        Assert.True(Play.Navigate(go => go.GetComponent<ItemObject>() is { } o && o.Element.ItemData?.TemplateId == 8003)); // the short sword
        Assert.Contains(Browser.Instance.GetComponentInChildren<ItemInfoUiPanel>().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Short sword");
        Press("<Gamepad>/buttonSouth");
        Assert.Equal(8003, GameMaster.ReadField.Player.Inventory.Equipment.Weapon.TemplateId);

        Press("<Gamepad>/buttonEast");
        Assert.False(Open<InventoryModal>());
    }

    [Fact]
    public void EquipmentRackChangesTheWeaponAndSavesTheHome()
    {
        Play.Home();
        GameMaster.Player.ChangeEquipment(GameMaster.ReadField.Player.Inventory.ItemBox.GetItem(9001).Id); // the sword off: bare hands
        Assert.Equal(9001, GameMaster.ReadField.Player.Inventory.Equipment.Weapon.TemplateId);
        GameMaster.Player.AddItem(8009, 1); // a long sword in the bag
        Act("EquipmentSettingPage"); // bare hands act too
        Assert.IsType<EquipmentSettingPage>(Browser.Instance.CurrentPage);
        Assert.True(Play.Navigate(go => go.GetComponent<EquipmentButton>()?.Element.ItemData?.TemplateId == 8009));
        Press("<Gamepad>/buttonSouth");
        Assert.True(Open<YesNoModal>());
        Press("<Gamepad>/buttonSouth"); // 装備を変更しますか? yes
        Assert.Equal(8009, GameMaster.ReadField.Player.Inventory.Equipment.Weapon.TemplateId);
        Press("<Gamepad>/buttonEast");
        Assert.IsType<EmptyPage>(Browser.Instance.CurrentPage);
        Press("<Gamepad>/buttonSouth"); // the rack answers again
        Assert.IsType<EquipmentSettingPage>(Browser.Instance.CurrentPage);
        Press("<Gamepad>/buttonEast");
        Assert.IsType<EmptyPage>(Browser.Instance.CurrentPage);

        // The continued game keeps the rack's choice and the gold: the starting gear and money are a new game's.
        Continue();
        Assert.Equal((8009, 100), (GameMaster.ReadField.Player.Inventory.Equipment.Weapon.TemplateId, Count(Gold)));
    }

    // The rack's second weapon and armour: bought from the trader and put on at the rack (the d-pad on each), they
    // stay on in the dungeon, whose preset keeps what the party carries from the home; its slash breaks the barrel;
    // the long sword's attack (14) joins the slash, which takes 16 from the goblin (the short sword's 12).
    [Fact]
    public void TheRacksSecondWeaponAndArmourStayOnInTheDungeon()
    {
        static void pick<T>(System.Func<T, bool> which) where T : Component => Assert.True(Play.Navigate(go => go && go.GetComponent<T>() is T t && which(t)));
        Play.Home();
        Singleton<ShopGenerator>.Instance.RePickAllShop();
        Act("ShopModal");
        Press("<Gamepad>/buttonSouth"); // 購入
        foreach (var id in new[] { 8009, 8010 })
        {
            pick<BrowserUi.Pages.ShopPage.ShopItemButton>(b => b.ItemData?.ItemId == id);
            Press("<Gamepad>/buttonSouth");
            Press("<Gamepad>/buttonSouth"); // yes, one
        }
        Assert.Equal((20, 1, 1), (Count(Gold), Count(8009), Count(8010)));
        Press("<Gamepad>/buttonEast");
        Press("<Gamepad>/buttonEast");

        Act("EquipmentSettingPage");
        pick<EquipmentButton>(b => b.Element.ItemData?.TemplateId == 8009);
        Press("<Gamepad>/buttonSouth");
        Press("<Gamepad>/buttonSouth"); // 装備を変更しますか? yes
        Press("<Gamepad>/rightShoulder"); // the armour
        pick<EquipmentButton>(b => b.Element.ItemData?.TemplateId == 8010);
        Press("<Gamepad>/buttonSouth");
        Press("<Gamepad>/buttonSouth");
        Press("<Gamepad>/buttonEast");

        Assert.True(Play.GoDown());
        var equipment = GameMaster.ReadField.Player.Inventory.Equipment;
        Assert.Equal((8009, 8010), (equipment.Weapon.TemplateId, equipment.ChestArmor.TemplateId));
        // The long sword's blade (the short sword's model, with its hit box) breaks the barrel a step west, no lock-on.
        InputSystem.Press("<Gamepad>/leftStick", Vector2.left, 3);
        EngineLoop.RunFrames(13);
        Press("<Gamepad>/buttonWest", 60);
        Assert.Empty(Object.FindObjectsOfType<BreakableObject>().Where(b => !b.GetComponentInParent<FallTrapGimmick>()));

        var hits = new System.Collections.Generic.List<int>();
        using var _ = UniRx.ObservableExtensions.Subscribe(GameMaster.FigureAll.OnDamage, d => { if (d.OwnerFigureId == Player.Data.Id) hits.Add(d.Damage); });
        EngineLoop.RunFrames(10);
        Press("<Gamepad>/rightStickPress", 5); // the goblin by the start
        Press("<Gamepad>/buttonWest");
        Assert.Equal(16, hits.First());
    }

    // The equipment list's scroll update, with nothing selected on the home map, leaves the list where it is.
    [Fact]
    public void TheEquipmentListScrollUpdateWithNothingSelectedLeavesTheList()
    {
        Play.Home();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        Assert.Null(Record.Exception(() => new UiAction.GridLayoutGroupElementCountSettingData().UpdatePosition()));
    }

    // The third floor's chest gives the large potion (lott 7502), which the item slot takes beside the potion; the
    // d-pad's right and left pick the next and the previous, down drinks the one picked.
    [Fact]
    public void TheThirdFloorsChestGivesALargePotionThatTheItemSlotPicksBesideThePotion()
    {
        Play.Floor(3); // its start area: a chest (lott 7502) south of the start, a choice drop (set 7510, lott 7511) east
        var heals = new System.Collections.Generic.List<int>();
        UniRx.ObservableExtensions.Subscribe(((FigureViewModel)GameMaster.GameDebug.FigureViewModels[GameMaster.ReadField.Player.Id]).OnHealEvent, r => heals.Add(r.Heal));
        WalkToInteraction(0, -1);
        Press("<Gamepad>/buttonSouth", 120); // the chest opens
        Assert.Equal(1, Count(LargePotion));
        var slot = GameMaster.ReadField.Player.Inventory.ItemSlot;
        Assert.Equal(new[] { Potion, LargePotion }, slot.Items.Select(i => i.TemplateId));
        Assert.Equal(Potion, slot.Current.TemplateId);

        Press("<Gamepad>/dpad/right", 5);
        Assert.Equal(LargePotion, slot.Current.TemplateId);
        Press("<Gamepad>/dpad/down");
        Assert.Equal(0, Count(LargePotion));
        Assert.Equal(new[] { 60 }, heals);
        // Drinking it the player says so (the skill's PlayVoice: the avatar's voice "Adventurer_Drink", at the player).
        var voice = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip && a.clip.name == "Adventurer_Drink");
        Assert.Equal("VOICE", voice.outputAudioMixerGroup.name);
        Press("<Gamepad>/dpad/left", 5);
        Assert.Equal(Potion, slot.Current.TemplateId);
    }

    [Fact]
    public void PartyBoardSwapsInAFigureRemovesOneAndSavesTheHome()
    {
        Play.Home();
        string party() => string.Join(",", Home.Info.Party.Select(f => f.Template.Name));
        Assert.Equal("Knight,Mage,Thief", party());
        Act("PartySettingPage");
        Assert.IsType<PartySettingPage>(Browser.Instance.CurrentPage);
        Press("<Gamepad>/dpad/down");
        Press("<Gamepad>/buttonSouth"); // the middle slot: choose who goes there
        // The figure's panel, built again for the list's cursor from its pooled rows, keeps its rows' order.
        var texts = Browser.Instance.CurrentPage.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.True(texts.IndexOf("攻撃力") < texts.IndexOf("防御力"));
        Select("Barkeeper");
        Press("<Gamepad>/buttonSouth");
        Assert.Equal("Knight,Barkeeper,Thief", party());
        Press("<Gamepad>/buttonNorth"); // the middle slot again: take the barkeeper out
        Assert.Equal("Knight,Thief", party());
        // The member panel shows the thief, who is in the selected slot now, not the barkeeper.
        Assert.Equal("Thief", Browser.Instance.CurrentPage.GetComponentInChildren<BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo>().GetComponentInChildren<TMPro.TMP_Text>().text);
        Press("<Gamepad>/dpad/down"); // the empty third slot takes the cook
        Press("<Gamepad>/buttonSouth");
        Select("Cook");
        Press("<Gamepad>/buttonSouth");
        Assert.Equal("Knight,Thief,Cook", party());
        Press("<Gamepad>/buttonEast");
        Assert.IsType<EmptyPage>(Browser.Instance.CurrentPage);

        Continue();
        Assert.Equal("Knight,Thief,Cook", party());
        // The cook, a member now, has his member screen (his skills listed), which east closes.
        MemberScreen(3);
        var member = Assert.IsType<MemberInfoModal>(Browser.Instance.GetTopModal());
        Assert.Contains(member.GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Cook");
        Press("<Gamepad>/buttonEast");
        Assert.IsType<PartyViewModal>(Browser.Instance.GetTopModal());
        Press("<Gamepad>/buttonEast");
        Assert.Empty(Browser.Instance.Modals);
    }

    [Fact]
    public void DropsScatterAndArePickedUp()
    {
        Play.Home();
        var (gold, potions) = (Count(Gold), Count(Potion));
        // As a broken barrel drops its lott: a potion and 10 gold, each in its own pickup.
        GameMaster.Instance.DropItem(GameMaster.ReadField.Player.Position, GameMaster.ReadField.Map.GetDropItems(7501));
        Assert.True(Play.Until(() => Object.FindObjectsOfType<DropItemGimmick>().Length == 2));
        EngineLoop.RunFrames(60); // they bounce, then can be picked up
        foreach (var drop in Object.FindObjectsOfType<DropItemGimmick>()) ((IActGimmick)drop).ActGimmick(Player).Forget();
        EngineLoop.RunFrames(10);
        Assert.Equal((gold + 10, potions + 1), (Count(Gold), Count(Potion)));
        Assert.Empty(Object.FindObjectsOfType<DropItemGimmick>());
    }

    // The third floor's choice drop (a Tiled drop of set 7510, picked up by the player's interaction) stops the world
    // while the amulet modal offers its amulets, each held one (one at most) swapped for another of lott 7511, and gives
    // the one chosen; the main menu then shows the amulets held, each giving its passive (guard: defense +5, vigour:
    // health +10), which the modal's preview names.
    [Fact]
    public void AChoiceDropOffersItsLottsAmuletsAndGivesTheOneChosen()
    {
        Play.Floor(3);
        var (health, defense) = (GameMaster.ReadField.Player.TotalHealth, GameMaster.ReadField.Player.TotalDefense);
        GameMaster.Player.AddItem(7512, 1); // held already: the drop offers another of its lott instead
        EngineLoop.RunFrames(2);
        Assert.Equal((health, defense + 5), (GameMaster.ReadField.Player.TotalHealth, GameMaster.ReadField.Player.TotalDefense));
        WalkToInteraction(1, 0);
        InputSystem.Press("<Gamepad>/buttonSouth");
        Assert.True(Play.Until(Open<AmuletModal>, 120)); // after the player stoops for it
        EngineLoop.RunFrames(40);
        Assert.Equal(0f, GameMaster.ReadField.GameTimeSpeed.Value); // the world waits for the choice
        var names = Browser.Instance.GetTopModal().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.All(new[] { "Amulet of vigour", "Amulet of haste", "Amulet of wits" }, n => Assert.Contains(n, names));
        Assert.DoesNotContain("Amulet of guard", names);
        // Its character panel shows the player's attack and support skills.
        Assert.Equal(new[] { "Fire bolt", "Ward" }, names.Where(n => n is "Fire bolt" or "Ward"));
        Assert.Contains("Vigour", names); // the first's passive, previewed
        Press("<Gamepad>/dpad/down");
        Assert.Contains("Haste", Browser.Instance.GetTopModal().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));
        Press("<Gamepad>/dpad/up");

        Press("<Gamepad>/buttonSouth", 120); // the first, by id
        Assert.False(Open<AmuletModal>());
        Assert.Equal((1, 1, 0, 0), (Count(7511), Count(7512), Count(7513), Count(7514)));
        Assert.Empty(Object.FindObjectsOfType<DropItemGimmick>());
        Assert.NotEqual(0f, GameMaster.ReadField.GameTimeSpeed.Value);
        Assert.Equal((health + 10, defense + 5), (GameMaster.ReadField.Player.TotalHealth, GameMaster.ReadField.Player.TotalDefense));

        Press("<Gamepad>/start");
        var texts = Assert.IsType<MainMenuPage>(Browser.Instance.CurrentPage).GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text);
        Assert.Equal(new[] { "Amulet of guard", "Amulet of vigour" }, texts.Where(t => t.StartsWith("Amulet"))); // as held
    }

    // A choice from lott 7511 (four amulets, one held at most) offers only the amulets the player may still take: with two
    // held, three asked for give the other two (and the draw ends).
    [Fact]
    public void AChoiceFromALottOffersNoMoreThanTheAmuletsNotHeld()
    {
        Play.Home();
        GameMaster.Player.AddItem(7511, 1);
        GameMaster.Player.AddItem(7512, 1);
        var offered = System.Threading.Tasks.Task.Run(() => GameMaster.ReadField.Map.GetSelectDropItems(7511, 3));
        Assert.True(offered.Wait(5000));
        Assert.Equal(new[] { 7513, 7514 }, offered.Result.Select(i => i.TemplateId).OrderBy(id => id));
    }

    // The amulets held each give their passive (haste: 20% faster, wits: cooldowns 20% shorter).
    [Fact]
    public void MainMenuShowsTheAmuletsHeld()
    {
        Play.Home();
        var speed = GameMaster.ReadField.Player.MoveSpeed;
        GameMaster.Player.AddItem(7513, 1);
        EngineLoop.RunFrames(2);
        Assert.Equal(speed * 1.2f, GameMaster.ReadField.Player.MoveSpeed, 3);
        GameMaster.Player.AddItem(7511, 1);
        Press("<Gamepad>/start");
        var page = Assert.IsType<MainMenuPage>(Browser.Instance.CurrentPage);
        var texts = page.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        // In the amulets' order (ItemTemplate.Sort, then as held), each with its count.
        var shown = texts.Where(t => t.StartsWith("Amulet")).ToList();
        Assert.Equal(new[] { "Amulet of haste", "Amulet of vigour" }, shown);

        Press("<Gamepad>/buttonEast");
        GameMaster.Player.AddItem(7514, 1);
        EngineLoop.RunFrames(2); // the passive applies at the figure's next update, as haste's above
        Press("<Gamepad>/buttonNorth"); // the fire bolt, whose node cools down for 120 frames
        Assert.Contains(GameMaster.ReadField.Player.CooldownSlot.Slots, s => s.PeriodFrame == 96);
    }

    [Fact]
    public void TheFirstFloorsChestGivesItsLotOnceToThePlayersInteraction()
    {
        Play.Dungeon();
        Assert.Equal(new Vector3(5.5f, 0f, -3.5f), Object.FindObjectsOfType<TreasureBoxGimmick>().Single().transform.position); // the floor's Tiled chest, lot 7501
        Play.Walk(new Vector2(4.5f, -3.5f)); // 1 m short of it
        var model = GameMaster.ReadField.Player;
        Assert.True(Play.Until(() => model.FoundInteraction, 60));
        var (gold, potions) = (Count(Gold), Count(Potion));
        Press("<Gamepad>/buttonSouth", 120); // interact: the chest opens
        Assert.Equal((gold + 10, potions + 1), (Count(Gold), Count(Potion)));

        EngineLoop.RunFrames(30); // opened, it is not found again
        Assert.False(model.FoundInteraction);
        Press("<Gamepad>/buttonSouth", 120);
        Assert.Equal((gold + 10, potions + 1), (Count(Gold), Count(Potion)));
    }

    [Fact]
    public void AScenariosGetItemTeachesTheKnightASkillInPlaceOfTheOneHeld()
    {
        Play.Home();
        var knight = Home.Info.Figures.First(f => f.TemplateId == 100002); // the one figure skill 7521 is for
        var held = knight.Inventory.SkillSlot.AttackSkill.TemplateId;
        Teach(7521);
        Assert.True(Open<ItemDescModal>()); // スキルを入手しました
        Press("<Gamepad>/buttonEast");
        Assert.True(Open<ReplaceItemModal>()); // the skill held, and the new one
        var texts = Browser.Instance.GetTopModal().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.Contains(G.FindItemById(held).Name, texts);
        Assert.Contains("Shield bash", texts);
        Press("<Gamepad>/buttonSouth"); // yes
        Assert.False(Open<ReplaceItemModal>());
        Assert.Equal(7521, knight.Inventory.SkillSlot.AttackSkill.TemplateId);
    }

    static void Teach(int skill)
    {
        Object.FindObjectOfType<Utage.AdvEngine>().LoadScenario($"Command\tArg1\n*Item_Teach{skill}\nGetItem\t{skill}\n", "Item" + skill);
        GameManager.Ui.ScenarioPlayer.Play("Item_Teach" + skill, null).Forget();
        EngineLoop.RunFrames(90);
    }

    [Fact]
    public void DecliningAReplacementKeepsTheSkillHeldAndASkillInItsSlotIsNotOfferedAgain()
    {
        Play.Home();
        var knight = Home.Info.Figures.First(f => f.TemplateId == 100002);
        var held = knight.Inventory.SkillSlot.AttackSkill.TemplateId;
        Teach(7521);
        Press("<Gamepad>/buttonEast");
        Assert.True(Open<ReplaceItemModal>());
        Assert.True(Play.Navigate(go => go.name == "noBtn_"));
        Press("<Gamepad>/buttonSouth"); // no
        Assert.False(Open<ReplaceItemModal>());
        Assert.Equal(held, knight.Inventory.SkillSlot.AttackSkill.TemplateId);

        GameMaster.Player.EquipSkillSlot(knight.Id, knight.Inventory.ItemBox.GetItem(7521).Id);
        var again = GameManager.ReplaceActiveSkill(7521); // already in its slot: nothing to ask, nothing learned
        Assert.Equal((UniTaskStatus.Succeeded, false), (again.Status, again.GetAwaiter().GetResult()));
        Assert.False(Open<ReplaceItemModal>());
    }

    /// <summary>Opens the main menu's party view, then the member screen of the panel at that index (0: the player).</summary>
    static void MemberScreen(int panel)
    {
        Press("<Gamepad>/start");
        Select("パーティ");
        Press("<Gamepad>/buttonSouth");
        var panels = Browser.Instance.GetTopModal().GetComponentsInChildren<BrowserUi.Modals.PartyViewModal.PartyMemberPanel>();
        Assert.True(Play.Navigate(go => go == panels[panel].gameObject));
        Press("<Gamepad>/buttonSouth");
    }

    /// <summary>Moves the selection onto the member screen's button of that kind labelled so, with the d-pad.</summary>
    static void SelectIn<T>(string label) where T : Component =>
        Assert.True(Play.Navigate(go => go.GetComponent<T>() && go.GetComponentsInChildren<TMPro.TMP_Text>().Any(t => t.text == label)));

    static string[] Slots(Game.IReadOnlyFigureModel figure) => figure.Inventory.SkillSlot.SlotData.Select(s => s.Equipped ? s.Item.Template.Name : "").ToArray();

    [Fact]
    public void TheHudAndThePartyViewShowTheMembersInPartyOrderAndTheMemberScreenOpensOnTheOnePicked()
    {
        Play.Home();
        var party = GameMaster.Player.Party.Members.Select(f => f.Id).ToList(); // the player leads
        var faces = Object.FindObjectOfType<PartyStatusView>().GetComponentsInChildren<FigureFaceIcon>().Where(f => f.gameObject.activeSelf);
        Assert.Equal(party, faces.Select(f => f.FigureId));

        MemberScreen(1);
        var view = Assert.IsType<PartyViewModal>(Browser.Instance.Modals[0]);
        var panels = view.GetComponentsInChildren<BrowserUi.Modals.PartyViewModal.PartyMemberPanel>();
        Assert.Equal(new[] { "Adventurer", "Knight", "Mage", "Thief" }, panels.Select(p => p.GetComponentsInChildren<TMPro.TMP_Text>()[0].text));
        Assert.Contains(panels[0].GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Short sword"); // the player's equipment
        var member = Assert.IsType<MemberInfoModal>(Browser.Instance.GetTopModal());
        var shown = member.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToList();
        Assert.Contains("Knight", shown);
        Assert.DoesNotContain("Adventurer", shown);

        Press("<Gamepad>/buttonEast");
        Assert.Same(view, Browser.Instance.GetTopModal());
        Press("<Gamepad>/buttonEast");
        Assert.Empty(Browser.Instance.Modals);
    }

    // The member screens' stat rows: a row reused after showing a tinted entry shows an entry of no colour of its own in
    // the row's own colour again.
    [Fact]
    public void AStatRowReusedAfterATintedEntryShowsAnUntintedOneInItsOwnColour()
    {
        var rows = RenriRia.AddressableAssets.Addressables.Blank("Ui/DescValuePairContainer").GetComponent<BrowserUi.CommonComponent.DescValuePairContainer>();
        rows.SetInfo(new() { new BrowserUi.CommonComponent.DescValuePairContainer.Info<int> { Desc = "攻撃力", Value = 12, Color = Color.red } });
        rows.SetInfo(new() { new BrowserUi.CommonComponent.DescValuePairContainer.Info<int> { Desc = "攻撃力", Value = 14 } });
        Assert.DoesNotContain(rows.GetComponentsInChildren<TMPro.TMP_Text>(true), t => t.color == Color.red);
    }

    [Fact]
    public void TheMemberScreenPutsTheSkillPickedIntoThePlayersSlotPicked()
    {
        Play.Home();
        var player = Home.Info.Player;
        Assert.Equal(new[] { "Fire bolt", "Ward" }, Slots(player).Take(2));
        MemberScreen(0);
        Assert.True(Open<MemberInfoModal>());
        SelectIn<BrowserUi.Modals.MemberInfoModal.MemberSkillInfoButton>("Ward");
        Press("<Gamepad>/buttonSouth"); // the skill, then the slot: the first
        Press("<Gamepad>/buttonSouth");
        Assert.Equal(new[] { "Ward", "" }, Slots(player).Take(2));
    }

    [Fact]
    public void PickingTheSlotThatHoldsTheSkillTakesItOffAndAMemberTogglesItsSkillInItsOwnSlot()
    {
        Play.Home();
        MemberScreen(0);
        SelectIn<BrowserUi.Modals.MemberInfoModal.MemberSkillInfoButton>("Ward");
        Press("<Gamepad>/buttonSouth"); // a skill whose slot is asked for, then left: it goes in no slot picked later
        for (var i = 0; i < 4; i++) Press("<Gamepad>/rightShoulder"); // round the party: the knight, the mage, the thief, the player
        SelectIn<BrowserUi.Modals.MemberInfoModal.MemberSkillInfoButton>("Fire bolt");
        Press("<Gamepad>/buttonSouth"); // the skill, then the slot holding it: the first
        Press("<Gamepad>/buttonSouth");
        Assert.Equal(new[] { "", "Ward" }, Slots(Home.Info.Player).Take(2));

        Press("<Gamepad>/rightShoulder"); // the next member: the knight, who has a slot of each kind
        var knight = Home.Info.Figures.First(f => f.TemplateId == 100002);
        Assert.Contains(Browser.Instance.GetTopModal().GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "Knight");
        var slots = Slots(knight);
        SelectIn<BrowserUi.Modals.MemberInfoModal.MemberSkillInfoButton>("Ward");
        Press("<Gamepad>/buttonSouth"); // off
        Assert.DoesNotContain("Ward", Slots(knight));
        Press("<Gamepad>/buttonSouth"); // on again
        Assert.Equal(slots, Slots(knight));
    }
}
