using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XInput;
using Xunit;

// The player's controls, driven from the pad (the Input System stand-in) after the host's boot to the home map.
[Collection("Engine")]
public class ControlTests
{
    static Game.IReadOnlyFigureModel Player => GameMaster.ReadField.Player;

    static void Press(string path, int frames = 1, int after = 2)
    {
        InputSystem.Press(path, frames);
        EngineLoop.RunFrames(after);
    }

    /// <summary>A goblin (130001) created through the board, as the game's summons are, at (x, 0, z).</summary>
    static int Goblin(float x, float z)
    {
        var command = new Command.CreateFigureCommand { FigureTemplateId = 130001, RegionType = Game.FigureRegionType.MonsterRegion };
        command.Position.Set(new Game.QuabetroVector3(x, 0f, z));
        return GameMaster.GameBoard.CreateFigure(command).FigureId;
    }

    /// <summary>The action skills the player starts from now on.</summary>
    static List<string> ActionsOfPlayer()
    {
        var list = new List<string>();
        ((FigureViewModel)GameMaster.GameDebug.FigureViewModels[Player.Id]).OnActionSkill
            .Subscribe(r => list.Add(GameMaster.ReadField.GetSkillContext(r.SkillContextId).ActionSkillId));
        return list;
    }

    [Fact]
    public void InputMapsAreBuiltFromMasterDataPerOperationMode()
    {
        Play.Home();
        var input = UnityEngine.Object.FindObjectOfType<PlayerInput>();
        var battle = input.currentActionMap;
        Assert.Equal("Battle", battle.name);
        // One action per InputKeyMapping row, named Layer/Action, bound to its InputKeyBinding's path.
        Assert.Equal("<Gamepad>/buttonWest", battle.FindAction("Battle/Attack").bindings.Single().path);
        Assert.Equal(4, battle.FindAction("Battle/MoveKey").bindings.Count(b => b.path.StartsWith("<Keyboard>"))); // the WASD composite
        // Only the map's default layer is on; the party layer waits for its modifier.
        Assert.True(battle.FindAction("Battle/Attack").enabled);
        Assert.False(battle.FindAction("Party/UseMemberSkill").enabled);
        Press("<Gamepad>/leftShoulder", 5, 2);
        Assert.True(battle.FindAction("Party/UseMemberSkill").enabled);
        EngineLoop.RunFrames(5);
        Assert.False(battle.FindAction("Party/UseMemberSkill").enabled);

        // A mode change builds that mode's map once and disables the old one.
        GameMaster.Player.ChangeOperationMode(global::Player.OperationMode.Talk);
        Assert.Equal("Talk", input.currentActionMap.name);
        Assert.False(battle.FindAction("Battle/Attack").enabled);
        GameMaster.Player.ChangeOperationModeByBattle();
        Assert.Same(battle, input.currentActionMap);
        Assert.Equal(new[] { "Battle", "Talk" }, input.actions.actionMaps.Select(m => m.name));

        // Only the first gamepad stays enabled.
        var second = InputSystem.AddDevice<XInputController>("SecondPad");
        try
        {
            EngineLoop.RunFrames(1);
            Assert.False(second.enabled);
            Assert.True(InputSystem.devices.OfType<Gamepad>().First().enabled);
        }
        finally { InputSystem.RemoveDevice(second); }
    }

    [Fact]
    public void PausingStopsWorldTimeAndTheBattleButtons()
    {
        Play.Home();
        var actions = ActionsOfPlayer();
        Press("<Gamepad>/rightShoulder");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("GamePause", UnityEngine.Object.FindObjectOfType<PlayerInput>().currentActionMap.name);
        var frame = GameMaster.Frame;
        Press("<Gamepad>/buttonWest", 1, 30);
        Assert.Equal(frame, GameMaster.Frame);
        Assert.Empty(actions);

        Press("<Gamepad>/rightShoulder");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Battle", UnityEngine.Object.FindObjectOfType<PlayerInput>().currentActionMap.name);
        Press("<Gamepad>/buttonWest", 1, 10);
        Assert.True(GameMaster.Frame > frame);
        Assert.Equal(new[] { "CombatSlash" }, actions);
    }

    [Fact]
    public void WeaponAndSkillButtonsActAndTheSkillCoolsDown()
    {
        Play.Home();
        var actions = ActionsOfPlayer();
        Press("<Gamepad>/buttonWest", 1, 40);
        Assert.Equal(new[] { "CombatSlash" }, actions);

        // The skill button plays the current skill slot's skill (7301) and starts its node's cooldown (120 frames).
        Assert.Equal(7301, Player.Inventory.SkillSlot.CurrentSkill.TemplateId);
        Press("<Gamepad>/buttonNorth", 1, 60);
        Assert.Equal(new[] { "CombatSlash", "Control_FireBolt" }, actions);
        Assert.False(Player.CooldownSlot.IsEmptyCommonSkill);
        // While it cools down the button is refused; afterwards it works again.
        Press("<Gamepad>/buttonNorth", 1, 40);
        Assert.Equal(2, actions.Count);
        Assert.True(Play.Until(() => Player.CooldownSlot.IsEmptyCommonSkill, 120));
        Press("<Gamepad>/buttonNorth", 1, 40);
        Assert.Equal(3, actions.Count);

        // The skill button acts while the weapon button is held too.
        Assert.True(Play.Until(() => Player.CooldownSlot.IsEmptyCommonSkill, 120));
        InputSystem.Press("<Gamepad>/buttonWest", 90);
        EngineLoop.RunFrames(40);
        Press("<Gamepad>/buttonNorth", 1, 60);
        Assert.Equal(3, actions.Count(v => v == "Control_FireBolt"));
    }

    [Fact]
    public void ItemAndSkillSlotsCycleAndTheItemSlotDrinksAPotion()
    {
        Play.Home();
        var vm = (FigureViewModel)GameMaster.GameDebug.FigureViewModels[Player.Id];
        var heals = new List<int>();
        vm.OnHealEvent.Subscribe(r => heals.Add(r.Heal));
        int potions() => Player.Inventory.ItemBox.Items.Where(i => i.TemplateId == 1003).Sum(i => i.Count);

        // With no potion the slot is empty and the button does nothing.
        Press("<Gamepad>/dpad/down", 1, 40);
        Assert.Empty(heals);

        Input.Press(KeyCode.F2);
        EngineLoop.RunFrames(2);
        Input.Press(KeyCode.F2);
        EngineLoop.RunFrames(2);
        Assert.Equal(2, potions());
        Assert.Equal(1003, Player.Inventory.ItemSlot.Current.TemplateId);
        Press("<Gamepad>/dpad/down", 1, 40);
        Assert.Equal(1, potions());
        Assert.Equal(new[] { 30 }, heals);

        // The HUD's item slot follows the d-pad: right brings the next entry (the large potion, none held) to the current
        // slot and the potion to the next one; left brings the potion back.
        string[] hud() => UnityEngine.Object.FindObjectOfType<PlayerHudView>().GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).Where(t => t != "").Take(3).ToArray();
        Assert.Equal(new[] { "1", "回復瓶", "大回復瓶" }, hud());
        Press("<Gamepad>/dpad/right");
        Assert.Equal(new[] { "0", "大回復瓶", "回復瓶" }, hud());
        Press("<Gamepad>/dpad/left");
        Assert.Equal(new[] { "1", "回復瓶", "大回復瓶" }, hud());

        // The d-pad cycles the skill slots: 7301, 7302, then the grab and the rally, back to 7301; the HUD's skill slot
        // reads the armed one.
        var view = UnityEngine.Object.FindObjectOfType<SpecialActionView>();
        string slot() => view.GetComponentsInChildren<TMPro.TMP_Text>().First(t => t.isActiveAndEnabled && t.text != "").text;
        Assert.Equal((7301, "Fire bolt"), (Player.Inventory.SkillSlot.CurrentSkill.TemplateId, slot()));
        Press("<Gamepad>/dpad/up");
        Assert.Equal((7302, "Ward"), (Player.Inventory.SkillSlot.CurrentSkill.TemplateId, slot()));
        // The ward (7302) guards the party round the player for 10 s (each member takes half the damage).
        Press("<Gamepad>/buttonNorth", 1, 20);
        Assert.All(Player.Party.Members.Append(Player), m => Assert.True(m.Status.HasStatusActive("Control_Warded"), m.Template.Name));
        Press("<Gamepad>/dpad/up");
        Assert.Equal("Grab", slot());
        Press("<Gamepad>/dpad/up");
        Assert.Equal("Rally", slot());
        Press("<Gamepad>/dpad/up");
        Assert.Equal((7301, "Fire bolt"), (Player.Inventory.SkillSlot.CurrentSkill.TemplateId, slot()));
    }

    [Fact]
    public void RebindingAButtonOnTheControllerPageSwapsItAndKeepsItInTheHome()
    {
        Play.Home();
        var actions = ActionsOfPlayer();
        string page() => Browser.Instance.CurrentPage.GetType().Name;
        // The first row (OpenMenu) is selected: south clears it, then the button is captured; the action that had it takes
        // OpenMenu's. East asks to save; south says yes.
        void rebindOpenMenu(string button)
        {
            Input.Press(KeyCode.F11);
            Assert.True(Play.Until(() => page() == "ControllerSettingPage", 60));
            EngineLoop.RunFrames(2);
            Assert.Equal(0f, Time.timeScale);
            Press("<Gamepad>/buttonSouth", 1, 5);
            Press(button, 1, 20);
            Press("<Gamepad>/buttonEast", 1, 30);
            Assert.Single(Browser.Instance.Modals, m => m is YesNoModal); // one press asks once
            Press("<Gamepad>/buttonSouth", 1, 30);
        }
        rebindOpenMenu("<Gamepad>/buttonWest"); // Attack, which had west, takes start
        Assert.Equal("EmptyPage", page());
        Assert.Equal(1f, Time.timeScale);
        var saved = Home.Info.InputActionBindings.ToDictionary(b => b.ActionName, b => b.BindingPath);
        Assert.Equal("<Gamepad>/buttonWest", saved["Battle/OpenMenu"]);
        Assert.Equal("<Gamepad>/start", saved["Battle/Attack"]);

        // The battle map follows at once: start attacks, west opens the main menu.
        Press("<Gamepad>/start", 1, 40);
        Assert.Equal(new[] { "CombatSlash" }, actions);
        Assert.Equal("EmptyPage", page());
        Press("<Gamepad>/buttonWest", 1, 30);
        Assert.Equal("MainMenuPage", page());

        // A second rebinding (OpenMenu onto north) and a restart straight after: each yes saved the home; the next boot reads
        // it and builds the battle map with them.
        Press("<Gamepad>/buttonEast", 1, 30);
        rebindOpenMenu("<Gamepad>/buttonNorth");
        var last = GameMaster.Instance;
        new GameObject("Boot", typeof(InitializeDownloadPanel), typeof(GameBoot));
        Assert.True(Play.Until(() => GameMaster.Instance != last && GameMaster.Instance.GameStarted, 1200));
        actions = ActionsOfPlayer();
        Press("<Gamepad>/start", 1, 40);
        Assert.Equal(new[] { "CombatSlash" }, actions);
        Press("<Gamepad>/buttonNorth", 1, 30);
        Assert.Equal("MainMenuPage", page());        Press("<Gamepad>/buttonEast", 1, 30);
    }

    [Fact]
    public void TheStickWalksThePlayerAndDashRunsAndRollsIt()
    {
        Play.Home();
        var figure = UnityEngine.Object.FindObjectsOfType<Figure>().Single(f => ((IReadOnlyFigure)f).Data.IsPlayer);
        var start = figure.transform.position;

        // Walking (3 m/s) forward for a second, then the stick is let go and the player stops.
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 60);
        EngineLoop.RunFrames(80);
        var walked = figure.transform.position - start;
        Assert.InRange(walked.z, 2.7f, 3.3f);
        Assert.Equal(walked.z, Player.Position.Z, 3);
        Assert.True(Player.MoveVelocity.IsZero);

        // Running (the left trigger held) doubles the speed.
        InputSystem.Press("<Gamepad>/leftTrigger", 60);
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 60);
        EngineLoop.RunFrames(80);
        Assert.InRange(figure.transform.position.z - start.z - walked.z, 5.4f, 6.6f);
        Assert.False(Player.IsRunMove);

        // A tap of the roll trigger with the stick at rest rolls 3 m forward.
        var before = figure.transform.position;
        Press("<Gamepad>/rightTrigger", 2, 40);
        Assert.Equal("Control_Roll", Player.ExecutedActionContext.ActionSkillId);
        Assert.InRange(figure.transform.position.z - before.z, 2.7f, 3.3f);
    }

    [Fact]
    public void TheInteractButtonActsOnTheSavepointInReachOnce()
    {
        Play.Home();
        // The tavern's savepoint stands 4 m ahead: out of reach (2 m) the button does nothing.
        Press("<Gamepad>/buttonSouth", 1, 20);
        Assert.False(Player.FoundInteraction);
        Assert.Equal(0f, GameMaster.ReadField.RespawnPointInfo.Position.Z);

        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 50);
        EngineLoop.RunFrames(60);
        Assert.True(Player.FoundInteraction);
        Assert.Equal("Checking", Player.InteractionContext.InteractionKey);
        Press("<Gamepad>/buttonSouth", 1, 30);
        var here = Player.Position.Z;
        Assert.Equal(here, GameMaster.ReadField.RespawnPointInfo.Position.Z);
        Assert.Contains("新しい拠点を発見しました", GameScene.Screen());
        // The common message closes once its 3 s have run.
        Assert.True(Play.Until(() => !GameScene.Screen().Contains("新しい拠点を発見しました"), 300));

        // Used once, it is not found again, and the respawn point stays where it was set.
        InputSystem.Press("<Gamepad>/leftStick", new Vector2(0f, 1f), 10);
        EngineLoop.RunFrames(30);
        Assert.False(Player.FoundInteraction);
        Press("<Gamepad>/buttonSouth", 1, 30);
        Assert.Equal(here, GameMaster.ReadField.RespawnPointInfo.Position.Z);
    }

    // The ladder and the climbable step of floor 3's gallery (one storey up): at the ladder's foot south takes the player
    // up onto the gallery (floor 1 of the floor layers); at its north edge, facing out, south puts him down by the step; below,
    // facing the edge, south puts him up; at the ladder's head south takes him down again.
    [Fact]
    public void TheLadderAndTheClimbableStepTakeThePlayerUpAndDown()
    {
        Play.Floor(3);
        var layers = GameManager.FloorLayerManager.FloorLayer;
        void act(Vector2[] way, int frames)
        {
            Play.Walk(way);
            Assert.True(Player.FoundInteraction);
            Assert.Equal("Climb", Player.InteractionContext.InteractionKey);
            Press("<Gamepad>/buttonSouth", 1, frames);
        }
        act(new[] { new Vector2(3.5f, -8.5f), new Vector2(6f, -8.5f) }, 150);
        Assert.InRange(Player.Position.Y, 4f, 4.1f);
        Assert.True(Player.OnGround);
        Assert.Equal(1, layers.PlayerFloor);

        act(new[] { new Vector2(10.5f, -8f), new Vector2(10.5f, -7.4f) }, 60);
        Assert.True(Player.OnGround && Player.Position.Y == 0f && Player.Position.Z > -7f, Player.Position.ToString());

        act(new[] { new Vector2(10.5f, -5.5f), new Vector2(10.5f, -6.5f) }, 60);
        Assert.True(Player.OnGround && Player.Position.Y == 4f && Player.Position.Z < -7f, Player.Position.ToString());

        act(new[] { new Vector2(8f, -7.2f), new Vector2(8f, -8.5f) }, 150);
        Assert.InRange(Player.Position.Y, -0.1f, 0f);
        Assert.Equal(0, layers.PlayerFloor);
    }

    // Holding the left trigger turns the "Camera" layer on: d-pad right turns the camera a step (to the next
    // diagonal), the right stick turns it, its press turns it back; let go, d-pad right is the item slot's again.
    [Fact]
    public void HoldingTheLeftTriggerTurnsTheCamera()
    {
        Play.Home();
        // The world runs a step first: a layer enabled on the same world frame as the Battle layer (the map's start) ties
        // with it, and both layers' right-stick actions (the camera's turn and the target switch, which turns it too) act.
        EngineLoop.RunFrames(2);
        float rotation() => GameMaster.Camera.Info.Rotation;
        Assert.Equal(0f, rotation());
        InputSystem.Press("<Gamepad>/leftTrigger", 40);
        Press("<Gamepad>/dpad/right");
        Assert.Equal(-45f, rotation());
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(1f, 0f), 10);
        EngineLoop.RunFrames(12);
        Assert.InRange(rotation(), -70f, -50f); // about 1.44° a frame
        Press("<Gamepad>/rightStickPress");
        Assert.Equal(-45f, rotation());
        EngineLoop.RunFrames(30);
        Press("<Gamepad>/dpad/right");
        Assert.Equal(-45f, rotation());
    }

    [Fact]
    public void TheRightStickLocksOnTheNearestEnemyAndSwitchesSideways()
    {
        Play.Home();
        // With no enemy around the lock-on button finds nothing.
        Press("<Gamepad>/rightStickPress", 1, 5);
        Assert.False(Player.IsTargeting);

        var ahead = Goblin(0f, 3f);
        var left = Goblin(-3f, 3f);
        EngineLoop.RunFrames(20);
        Press("<Gamepad>/rightStickPress", 1, 5);
        Assert.Equal(ahead, Player.TargetFigureId.Value);
        // A flick of the right stick moves the lock to the enemy on that side, and back.
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(-1f, 0f), 5);
        EngineLoop.RunFrames(40);
        Assert.Equal(left, Player.TargetFigureId.Value);
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(1f, 0f), 5);
        EngineLoop.RunFrames(40);
        Assert.Equal(ahead, Player.TargetFigureId.Value);
        // The button again lets go.
        Press("<Gamepad>/rightStickPress", 1, 5);
        Assert.False(Player.IsTargeting);
    }

    // The members whose skills are used take their cooldowns only, not the skills' blows.
    [Fact]
    public void HoldingTheShoulderLetsTheStickPickAPartyMembersSkill()
    {
        Play.Home();
        var members = Player.PartyMembers.Select(m => m.Id).ToArray();
        int[] health() => Player.PartyMembers.Select(m => m.HealthGauge.Value).ToArray();
        var before = health();
        Assert.Equal(3, members.Length);
        var used = new List<(int, Game.SkillSlotData.Types.SlotType)>();
        GameMaster.FigureAll.OnUseActiveSkill.Subscribe(r => used.Add((r.TargetFigureId, r.SlotType)));

        // Without the shoulder held, south is the interact button: no member acts.
        Press("<Gamepad>/buttonSouth", 1, 10);
        Assert.Empty(used);

        // Held, the party layer takes the stick and south: up-right (30°) is the first member's attack skill, down-left
        // (210°) the third member's support skill. The HUD's party action view shows the player's slot (Fire bolt, 2 s)
        // and the name of the skill the stick picks; the one used shows its cooldown.
        var view = UnityEngine.Object.FindObjectOfType<SpecialActionView>();
        string[] shown() => view.GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.isActiveAndEnabled && t.text != "").Select(t => t.text).ToArray();
        InputSystem.Press("<Gamepad>/leftShoulder", 60);
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(0.5f, 0.866f), 10);
        EngineLoop.RunFrames(3);
        Assert.Equal(global::Player.ActionShortcutMode.Party, GameMaster.Player.OnActionShortcutMode.Value);
        Assert.Equal(new[] { "Fire bolt", "2", "Fire bolt" }, shown());
        Press("<Gamepad>/buttonSouth", 1, 20);
        InputSystem.Press("<Gamepad>/rightStick", new Vector2(-0.5f, -0.866f), 10);
        EngineLoop.RunFrames(3);
        Assert.Equal(new[] { "Fire bolt", "2", "Ward" }, shown());
        Press("<Gamepad>/buttonSouth", 1, 20);
        Assert.Equal(new[] { (members[0], Game.SkillSlotData.Types.SlotType.Attack), (members[2], Game.SkillSlotData.Types.SlotType.Support) }, used);
        Assert.Equal(before, health());
        var slot = view.GetComponentsInChildren<Views.GameResidentUi.SpecialActionView.ActionSlotPanel>(true).Last(s => s.IdentificationKey == $"CommonSkillAction:{members[2]}");
        Assert.True(slot.GetComponentInChildren<Views.GameResidentUi.PartyStatusView.SlotCoolDown>(true).IsCoolDownCounting);
        EngineLoop.RunFrames(30);
        Assert.Equal(global::Player.ActionShortcutMode.None, GameMaster.Player.OnActionShortcutMode.Value);

        // The debug menu's パーティアクションUI hides the view and shows it again.
        Play.OpenDebugMenu("表示", "パーティアクションUI");
        Assert.Empty(shown());
        Play.OpenDebugMenu("表示", "パーティアクションUI");
        Play.CloseDebugMenu();
        Assert.Contains("Ward", shown());
    }
}
