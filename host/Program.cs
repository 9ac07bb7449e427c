// The start: plays Unity's part for the game's scripts: builds GameScene, runs the game's boot, then runs frames as typed commands say.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    const string Help = "commands: frames N (or N) | key <KeyCode> | press <binding path> [x,y] [frames] | mouse x,y | screen | quit";

    public static int Main(string[] args)
    {
        GameScene.Start();
        for (string line; (line = Console.ReadLine()) != null && !EngineLoop.QuitRequested;)
        {
            var w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            if (int.TryParse(w[0], out var n)) EngineLoop.RunFrames(n);
            else if (w[0] == "quit") break;
            else if (w[0] == "screen") Console.Write(GameScene.Screen());
            else if (w.Length < 2) Console.WriteLine(Help);
            else if (w[0] == "frames" && int.TryParse(w[1], out n)) EngineLoop.RunFrames(n);
            else if (w[0] == "key" && Enum.TryParse<KeyCode>(w[1], true, out var key)) { Input.Press(key); EngineLoop.RunFrames(1); }
            else if (w[0] == "press") Press(w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries));
            else if (w[0] == "mouse" && w[1].Split(',') is { Length: 2 } m && int.TryParse(m[0], out var x) && int.TryParse(m[1], out var y)) Input.MoveMouse(new Vector2(x, y));
            else Console.WriteLine(Help);
        }
        return 0;
    }

    /// <summary>press &lt;path&gt; [x,y] [frames]: a button, or a stick held at (x, y), for frames frames (1), which run.</summary>
    static void Press(string[] a)
    {
        var frames = a.Length > 1 && int.TryParse(a[^1], out var n) ? n : 1;
        var xy = a.Length > 1 ? a[1].Split(',') : Array.Empty<string>();
        if (xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var x)
            && float.TryParse(xy[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var y))
            UnityEngine.InputSystem.InputSystem.Press(a[0], new Vector2(x, y), frames);
        else UnityEngine.InputSystem.InputSystem.Press(a[0], frames);
        EngineLoop.RunFrames(frames);
    }
}

/// <summary>What the engine loads as "GameScene": the scene's objects with the game's classes, wired as the scene file would.</summary>
public static class GameScene
{
    /// <summary>Registers the scene and puts the game's boot in the first scene; the boot loads GameScene.</summary>
    public static void Start()
    {
        typeof(VirtualMouseScaler).GetMethod("Initialize", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        SceneManager.Register("GameScene", Build);
        // CanvasLog's line prefab: a text.
        RenriRia.AddressableAssets.Addressables.Register("CanvasLogText", () => new GameObject("CanvasLogText", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(CanvasLogText)));
        // The home map's prefab (MapTemplate 10999's "Tavern"; no art is shipped): the map and the player's marker.
        RenriRia.AddressableAssets.Addressables.Register("Dungeon/Tavern", () =>
        {
            var map = new GameObject("Tavern", typeof(SimpleMap), typeof(MapObjectGenerator));
            Child(map, "PlayerMarker", typeof(PlacementFigureMarker)).GetComponent<PlacementFigureMarker>().IsPlayer = true;
            // The floor the figures stand on: a 40 m square whose top is at y = 0.
            Ground(Child(map, "Floor"), 40f);
            // The floor map that the map page shows (a UiMap, as the generator gives each floor one): the floors' map, built
            // with no cells (the tavern is no Tiled floor).
            Cysharp.Threading.Tasks.UniTaskExtensions.Forget(Object.Instantiate(uiMap_, map.transform).Create(System.Threading.CancellationToken.None,
                Array.Empty<Quabetro.Dungeon.Tiled.Layer>(), Array.Empty<System.Collections.Generic.KeyValuePair<Vector3, string>>(), Array.Empty<Quabetro.Dungeon.Tiled.Tmx>()));
            // A savepoint (a checkable crystal at chest height) 4 m ahead of the start.
            var savepoint = new GameObject("Savepoint");
            savepoint.SetActive(false);
            savepoint.transform.SetParent(map.transform, false);
            savepoint.transform.localPosition = new Vector3(0f, 1f, 4f);
            savepoint.AddComponent<SavepointGimmick>().InteractionType = InteractionEntity.Type.Checking;
            savepoint.SetActive(true);
            // The camp point the camping set acts on: a campfire two steps ahead of the start.
            Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/CampGimmick"), map.transform).transform.localPosition = new Vector3(0, 0, 2);
            // The tavern's counters (UiActionGimmick): the trader (shop lott 1), the equipment rack and the party board.
            // Each wakes once set up, as a placed prefab's settings are there before its Awake.
            var counterPrefab = new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/UiActionGimmick");
            counterPrefab.SetActive(false);
            foreach (var (type, ui, x) in new[] { (InteractionEntity.Type.OpenShop, "ShopModal", -2), (InteractionEntity.Type.ChangeEquipment, "EquipmentSettingPage", 2), (InteractionEntity.Type.PartySetting, "PartySettingPage", 4) })
            {
                var counter = Object.Instantiate(counterPrefab, map.transform).GetComponent<UiActionGimmick>();
                counter.name = ui;
                counter.transform.localPosition = new Vector3(x, 0, 0);
                counter.InteractionType = type;
                Set(counter, "showUiName_", ui);
                if (ui == "ShopModal")
                {
                    var parameterType = typeof(UiActionGimmick).GetField("parameterType_", BindingFlags.Instance | BindingFlags.NonPublic);
                    parameterType.SetValue(counter, Enum.Parse(parameterType.FieldType, "ShopModal"));
                    Set(counter, "shopPageParameter_", new ShopModal.ShopPageParameter { LottId = 1 });
                }
                counter.gameObject.SetActive(true);
            }
            counterPrefab.SetActive(true);
            return map;
        });
        // A drop answers the pick-up interaction.
        RenriRia.AddressableAssets.Addressables.Prepare<DropItemGimmick>(g => g.InteractionType = InteractionEntity.Type.PickUpItem);
        // The drop the player chooses from after picking it up (GameMaster.DropItem with a lott: amulets).
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/007_ChoiceDropItem", () =>
        {
            var drop = Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/DropItemGimmick"));
            Set(drop.GetComponent<DropItemGimmick>(), "useSelectMenu_", true);
            return drop;
        });
        // An amulet modal's choices are ingredient buttons.
        RenriRia.AddressableAssets.Addressables.Prepare<AmuletModal>(m => Set(m, "ingredientObjPool_",
            Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Ui/IngredientObjectButton"), m.transform).AddComponent<PoolBehaviour>()));
        // A campfire (CampGimmick) answers the "Campfire" interaction, has a collider (its model) and four seats around it.
        RenriRia.AddressableAssets.Addressables.Prepare<CampGimmick>(c =>
        {
            c.InteractionType = InteractionEntity.Type.Campfire;
            c.gameObject.AddComponent<SphereCollider>();
            var seats = (System.Collections.IList)Get(c, "seatDataList_");
            for (var i = 0; i < 4; i++)
            {
                var seat = Activator.CreateInstance(seats.GetType().GetGenericArguments()[0]);
                var at = Child(c.gameObject, "Seat" + i).transform;
                at.localPosition = Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 1.5f;
                Set(seat, "SittingPosition", at);
                seats.Add(seat);
            }
        });
        // What the UI prefabs' widgets carry beyond blanks: item lists are grids of one column and eight rows on a
        // ScrollRect; item-type tabs are one tab holding every item type.
        RenriRia.AddressableAssets.Addressables.Prepare<BrowserUi.CommonComponent.ScrollRectExtension>(s =>
        {
            var content = Child(s.gameObject, "Content", typeof(RectTransform), typeof(UnityEngine.UI.GridLayoutGroup));
            s.gameObject.AddComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)content.transform;
            Set(s, "columnCount_", 1);
            Set(s, "rowCount_", 8);
        });
        RenriRia.AddressableAssets.Addressables.Prepare<ItemTypePanel>(p =>
        {
            var tab = ((System.Collections.Generic.List<ItemTypeDisplayPack>)Get(p, "itemTypePanelOptionList_"))[0];
            tab.DisplayPackName = "All";
            tab.TypeList = ItemTypeDisplayPack.ItemTypePanelOption.ItemTypeStringList.Select(t => new ItemTypeDisplayPack.ItemTypePanelOption { ItemTypeSetting = t }).ToList();
            p.defaultFocusItemTypeSetting = tab;
        });
        // The Addressables catalog lists the content pack's situation maps (TmxPool.ListupSituationFiles; their text is read from content/tmx).
        var situations = System.IO.Path.Combine(Configure.ContentDir, "tmx", "Situation");
        if (System.IO.Directory.Exists(situations))
            foreach (var file in System.IO.Directory.GetFiles(situations, "*.xml"))
                UnityEngine.AddressableAssets.Addressables.Register("Tiled/Xml/Situation/" + System.IO.Path.GetFileNameWithoutExtension(file), new TextAsset(System.IO.File.ReadAllText(file)));
        // The audio system's listener rooms (a Resources asset): the default room, which unknown rooms fall back to.
        var rooms = ScriptableObject.CreateInstance<AudioSystemEnvironmentVolumeSet>();
        rooms.data = new System.Collections.Generic.List<AudioSystemEnvironmentVolume> { new AudioSystemEnvironmentVolume { roomTypeName = "Default", minDistance = 1f, maxDistance = 30f } };
        Resources.Register("AudioSystemEnvironmentVolumeData", rooms);
        // The dungeon palette "Basic" (MapStage.Palette; no art is shipped) is the loader's blank placeholder; its stair
        // carries the stairs' gimmick, its faucet the savepoint and its chest the treasure box, each making its own interaction point; its fog prefab
        // the fog volume mesh that FogOfWar.Setup copies per box.
        var palette = new RenriRia.AddressableAssets.Addressables().Load<Palette>("Tiled/Palette/Basic");
        palette.Stair[0].AddComponent<StairGimmick>().InteractionType = InteractionEntity.Type.MoveToNextFloor;
        palette.Faucet[0].AddComponent<SavepointGimmick>().InteractionType = InteractionEntity.Type.DrinkWater;
        palette.Chest.AddComponent<TreasureBoxGimmick>().InteractionType = InteractionEntity.Type.OpenTreasureBox;
        Child(palette.FogOfWar, "FogVolume", typeof(MeshFilter), typeof(MeshRenderer));
        Theme("3DCastleDungeon");
        // The range alarm (Tiled AlarmToRange's "Map/Object/002_AlarmTrap"): the trap, which makes its own trigger.
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/002_AlarmTrap", () => RenriRia.AddressableAssets.Addressables.Blank("Map/Object/AlarmTrap"));
        // The collapsing ground (Tiled CollapseGround, the palette's first): a fall trap that the figure stepping into its area
        // (a trigger) acts on by itself and that breaks the ground it links: a breakable (weighed on its Rigidbody) whose
        // child is floor ground 1.5 m wide, as the floor tile below (CollapseGround stands a quarter metre off its cell's
        // centre, so the ground covers the cell).
        RenriRia.AddressableAssets.Addressables.Prepare<FallTrapGimmick>(trap =>
        {
            trap.InteractionType = InteractionEntity.Type.AutoActGimmick;
            trap.transform.Find("activationArea_").GetComponent<Collider>().isTrigger = true;
            trap.BreakableObject.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            Ground(Child(trap.BreakableObject.gameObject, "Ground"), 1.5f);
        });
        palette.CollapseGround[0] = RenriRia.AddressableAssets.Addressables.Blank("Map/Object/FallTrapGimmick");
        // The floor map's debug icon (a label) and its cell (a quad).
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/DebugIcon", () => new GameObject("DebugIcon", typeof(TMPro.TextMeshPro)));
        RenriRia.AddressableAssets.Addressables.Register("Dungeon/UiMap/Cell", () =>
        {
            var cell = new GameObject("Cell", typeof(MeshFilter), typeof(MeshRenderer));
            cell.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Quabetro/URP/MapObject/Common"));
            return cell;
        });
        // The slime's model (FigureAvatar 140001, "Slime"; no art is shipped): a figure model (FigureModel, made inactive, as
        // Zenject instantiates a prefab, so that GameBoard injects it before it wakes) that also carries the figure's AI.
        RenriRia.AddressableAssets.Addressables.Register("Figure/Slime", () => FigureModel("Slime", typeof(FigureAi)));
        // The rally's cut-in banner (CutinEvent "AdventurerCombatRally" → "Ui/CutIn/CombatBanner"): a message that opens and
        // closes in 0.25 s each; made inactive, as CutinEventView wakes it once it is filled.
        RenriRia.AddressableAssets.Addressables.Register("Ui/CutIn/CombatBanner", () =>
        {
            var banner = new GameObject("CombatBanner", typeof(RectTransform));
            banner.SetActive(false);
            banner.AddComponent<UIPlayable>().states.AddRange(new[] { "Open", "Close" }.Select(n => new UIPlayables.UIPlayableState { name = n, length = 0.25f }));
            banner.AddComponent<SingleCutinMoment>().MessageText = Child(banner, "Message", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            return banner;
        });
        // Its floor tile is ground the figures stand on: a 1 m cell whose top is at the tile's height.
        Ground(palette.Floor, 1f);
        // The models of the content's other figures (FigureAvatar keys): the boot's, the wanderer and the goblin.
        foreach (var key in new[] { "Adventurer", "Knight", "Mage", "Thief", "Barkeeper", "Cook", "Merchant", "Wanderer", "Goblin" })
            RenriRia.AddressableAssets.Addressables.Register("Figure/" + key, () => FigureModel(key));
        // The per-object debug menus: the panel (contents) holds the menus, the object's name and the page number; the
        // menu they copy is inactive; its rows (the item) are a node with its label and button.
        foreach (var key in new[] { "Ui/FigureDebugMenuView", "Ui/SummonDebugMenuView" })
            RenriRia.AddressableAssets.Addressables.Register(key, () =>
            {
                var view = RenriRia.AddressableAssets.Addressables.Blank(key);
                Component part(string name) => (Component)typeof(RenriRia.Debug.ObjectDebug).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view.GetComponent<RenriRia.Debug.ObjectDebug>());
                foreach (var name in new[] { "menuPool_", "objectName_", "pageCountText_" }) part(name).transform.SetParent(part("contents_").transform, false);
                var menu = view.GetComponentInChildren<RenriRia.Debug.ObjectDebugMenu>(true);
                menu.gameObject.SetActive(false);
                var node = Child(menu.gameObject, "Node", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(UnityEngine.UI.Button), typeof(RenriRia.Debug.ObjectDebugNode));
                Set(node.GetComponent<RenriRia.Debug.ObjectDebugNode>(), "name_", node.GetComponent<TMPro.TextMeshProUGUI>());
                Set(node.GetComponent<RenriRia.Debug.ObjectDebugNode>(), "button_", node.GetComponent<UnityEngine.UI.Button>());
                typeof(Scrmizu.InfiniteScrollRect).GetField("itemBase_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, node);
                return view;
            });
        // The party members think for themselves (FigureAi), as the slime does.
        foreach (var key in new[] { "Knight", "Mage", "Thief" })
            RenriRia.AddressableAssets.Addressables.Register("Figure/" + key, () => FigureModel(key, typeof(FigureAi)));
        // The player's model clears the fog it walks into (FogVoid).
        RenriRia.AddressableAssets.Addressables.Register("Figure/Adventurer", () => FigureModel("Adventurer", typeof(Quabetro.Dungeon.Tiled.FogVoid)));
        // The palette's fog boxes clear once explored (AnimationFogVoid): each is a trigger on the fog's layer, as large as
        // the box (FogOfWar.Setup scales the 1 m volume to it), drawn with a blank material that the fog's colour tints.
        var fogVolume = palette.FogOfWar.transform.Find("FogVolume").gameObject;
        fogVolume.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Blank"));
        fogVolume.AddComponent<BoxCollider>().isTrigger = true;
        fogVolume.AddComponent<AnimationFogVoid>();
        fogVolume.layer = LayerMask.NameToLayer(LayerTagPack.RENDER_LAYER_4);
        // The party face icons (FigureFaceIcon) wait hidden until their figure comes (Show); an icon's health is split into
        // units of 25 (ValueUnitInfo), each a pooled unit (ValueUnitObject) with its fill images.
        RenriRia.AddressableAssets.Addressables.Prepare<PartyStatusView>(v => ((Component)Get(v, "laiosFigureFaceIcon_")).gameObject.SetActive(false));
        RenriRia.AddressableAssets.Addressables.Prepare<Views.GameResidentUi.PartyPlanView.ValueUnitInfo>(v => Set(v, "unitValue_", 25));
        RenriRia.AddressableAssets.Addressables.Prepare<Views.GameResidentUi.PartyPlanView.ValueUnitObject>(u =>
        {
            foreach (var image in new[] { "mainIcon_", "tracingMainIconFillAmountIcon_", "tracingFlashIconFillAmountIcon_" })
                Set(u, image, Add<UnityEngine.UI.Image>(u.gameObject, image));
        });
        // The party plan's view holds its banner (InProgressTactics: the plan's title, In and Out) and the party's plan card
        // (PlanCard: Stop, Completed and End; its atlas has no art).
        RenriRia.AddressableAssets.Addressables.Prepare<PartyPlanView>(v =>
        {
            foreach (var part in new[] { "Ui/InProgressTactics", "Ui/PlanCard" })
                RenriRia.AddressableAssets.Addressables.Blank(part).transform.SetParent(v.transform, false);
        });
        RenriRia.AddressableAssets.Addressables.Prepare<InProgressTactics>(t => States(t.GetComponent<UIPlayable>(), "In", "Out"));
        RenriRia.AddressableAssets.Addressables.Prepare<PlanCard>(c =>
        {
            Set(c, "spriteAtlas_", new UnityEngine.U2D.SpriteAtlas());
            States(((Component)Get(c, "uiPlayable_")).GetComponent<UIPlayable>(), "Stop", "Completed", "End");
        });
        // The HUD's amulet slots are item slots (SlotItemInfo) that its pool clones.
        RenriRia.AddressableAssets.Addressables.Prepare<PlayerHudView>(v =>
        {
            var slot = RenriRia.AddressableAssets.Addressables.Blank("Ui/SlotItemInfo", typeof(PoolBehaviour));
            slot.transform.SetParent(v.transform, false);
            Object.DestroyImmediate(((Component)Get(v, "amuletSlotItemInfoPool_")).gameObject);
            Set(v, "amuletSlotItemInfoPool_", slot.GetComponent<PoolBehaviour>());
        });
        // The floor title (ShowMessageView's AnimationMessage): two lines (the map's name, the floor) on a panel, held 0.5 s,
        // that its Close state hides (in 0.25 s) and its Open state shows again (at once). Each view is built afresh, as
        // its states' ends act on its own panel.
        RenriRia.AddressableAssets.Addressables.Register("Ui/ShowMessageView", () =>
        {
            var view = RenriRia.AddressableAssets.Addressables.Blank("Ui/ShowMessageView");
            var message = (AnimationMessage)Get(view.GetComponent<ShowMessageView>(), "animationMessage_");
            var panel = Child(message.gameObject, "Panel", typeof(RectTransform));
            var lines = (System.Collections.Generic.List<TMPro.TextMeshProUGUI>)Get(message, "messageTextList_");
            lines[0].transform.SetParent(panel.transform, false);
            lines.Add(Add<TMPro.TextMeshProUGUI>(panel, "Floor"));
            Set(message, "showingSecond_", 0.5f);
            var states = States((UIPlayable)Get(message, "uiPlayable_"), "Open", "Close");
            states[0].length = 0f;
            states[0].onAnimationEnd.AddListener(() => panel.SetActive(true));
            states[1].onAnimationEnd.AddListener(() => panel.SetActive(false));
            return view;
        });
        // An emoticon image pops in and out (the Emoticon rows' ShowAnimation "Pop": its emote pool's states PopIn, PopOut)
        // and is held 1.5 s.
        RenriRia.AddressableAssets.Addressables.Prepare<Views.FigureUi.FigureTextMessageView.FigureEmoteView>(v =>
            ((Views.FigureUi.FigureTextMessageView.EmoteMessagePool.Info)Get(v, "msgCommonInfo")).EmoteAnimationInfo.Add(
                new Views.FigureUi.FigureTextMessageView.Message.EmoteMessage.AnimationInfo { AnimationKey = "Pop", UiPlayableStateName = "PopIn", ReverseStateName = "PopOut" }));
        RenriRia.AddressableAssets.Addressables.Prepare<Views.FigureUi.FigureTextMessageView.EmoteMessagePool>(p =>
        {
            Set(p, "displaySecond_", 1.5f);
            States((UIPlayable)Get(p, "imageUiPlayable_"), "PopIn", "PopOut");
        });
        // The camera events that a campfire and scenarios play ("Camera/<setting>"): a point the event camera looks at from
        // where the game camera is, until the caller cancels it (CameraEventPointAction with its info).
        foreach (var key in new[] { "Camera/013_CampFocus", "Camera/011_PlayScenario", "Camera/019_ScenarioCommand" })
            RenriRia.AddressableAssets.Addressables.Register(key, () =>
            {
                var point = RenriRia.AddressableAssets.Addressables.Blank(key);
                var info = point.AddComponent<Quabetro.CameraSystem.CameraEventPointInfo>();
                (info.CancelByCalling, info.UseFov) = (true, false);
                point.AddComponent<Quabetro.CameraSystem.CameraEventPointAction>();
                return point;
            });
        new GameObject("Boot", typeof(InitializeDownloadPanel), typeof(GameBoot));
    }

    static Quabetro.Dungeon.Map.UiMap uiMap_;

    /// <summary>Each object is built inactive, wired, then woken in this order (services before GameManager, whose Awake makes the game master the rest subscribe to).</summary>
    public static void Build()
    {
        var browser = Make("Browser", typeof(RectTransform), typeof(Canvas), typeof(UnityEngine.EventSystems.EventSystem),
            typeof(UnityEngine.InputSystem.UI.InputSystemUIInputModule), typeof(TdUiInputSystem), typeof(Browser));
        var audio = Make("AudioSystem", typeof(AudioSystem), typeof(TELSALIA.UnityAudioSystem.AudioSystemLib));
        var logger = Make("LoggerGui", typeof(RectTransform), typeof(LoggerGui));
        var astar = Make("AstarPath", typeof(AstarPath));
        // The floors are dressed by the theme pass (Production, the generator's default; its theme and room-group managers beside it) from the theme the host registers (Theme).
        var dungeon = Make("DungeonGenerator", typeof(Quabetro.Dungeon.DungeonGenerator), typeof(Quabetro.Dungeon.Theme.ThemeManager), typeof(Quabetro.Dungeon.RoomGroup.RoomGroupManager));
        var services = new[]
        {
            browser, audio,
            Make("EffectSystem", typeof(TELSALIA.EffectSystem)),
            Make("BufferSystem", typeof(TELSALIA.BufferSystem)),
            Make("GameGizmos", typeof(RenriRia.GameGizmos)),
            logger,
            Make("FontManager", typeof(Quabetro.Ui.FontManager)),
            Make("RestrictedAreaManager", typeof(RestrictedAreaManager)),
            Make("ObjectlDestroyer", typeof(ObjectlDestroyer)),
            Make("MarkerManager", typeof(NavigationAI.MarkerManager)),
            Make("GlobalVolumeSetter", typeof(UnityEngine.Rendering.Volume), typeof(Quabetro.ShaderBase.Graphics.GlobalVolumeSetter)),
            Make("GlobalLightSetter", typeof(Quabetro.ShaderBase.Graphics.GlobalLightSetter)),
            astar, dungeon,
        };
        astar.GetComponent<AstarPath>().data.graphs = new[] { "PlayerNavmesh", "NpcNavmesh" }.Select(n => new Pathfinding.RecastGraph { name = n }).ToArray();
        var manager = Make("GameManager", typeof(GameManager), typeof(Ui.UiMediator.UiMediator), typeof(InitializeDownloadPanel));
        var board = Make("GameBoard", typeof(GameBoard), typeof(GameSceneInstaller), typeof(Zenject.SceneContext));
        // The player's camera rig: the main camera with Cinemachine's brain, the driver with its "Default" virtual camera and target group, the fog control.
        var camera = Make("PlayerCamera", typeof(PlayerCamera));
        var view = Add<Camera>(camera, "Camera");
        view.tag = "MainCamera";
        view.gameObject.AddComponent<AudioListener>();
        var driver = Add<Quabetro.CameraSystem.CinemachineCameraDriver>(camera, "CinemachineCameraDriver");
        // The default camera orbits the target it follows (the player) and aims at it.
        var vcam = Add<Cinemachine.CinemachineVirtualCamera>(driver.gameObject, "Default");
        vcam.AddCinemachineComponent<Cinemachine.CinemachineOrbitalTransposer>();
        vcam.AddCinemachineComponent<Cinemachine.CinemachineComposer>();
        Add<Cinemachine.CinemachineVirtualCamera>(driver.gameObject, "DebugFreeLook"); // the debug free camera (key C)
        Add<Cinemachine.CinemachineVirtualCamera>(driver.gameObject, "OnEvent"); // the camera events' camera (CameraEventPointAction)
        Add<Cinemachine.CinemachineTargetGroup>(driver.gameObject, "TargetGroup");
        driver.BindCinemachineBrain(view.gameObject.AddComponent<Cinemachine.CinemachineBrain>());
        Set(camera.GetComponent<PlayerCamera>(), "gameCamera_", view);
        Set(camera.GetComponent<PlayerCamera>(), "cameraDriver_", driver);
        Set(camera.GetComponent<PlayerCamera>(), "cameraFogControlAction_", Add<Quabetro.CameraSystem.CameraFogControlAction>(camera, "CameraFogControlAction"));
        // The floor map's orthographic camera, which the map page (MapPage) looks through; it hides itself until then.
        // While the map page has the game camera off, it is the main camera (the audio listener follows Camera.main).
        var mapCamera = Make("MapUiCamera", typeof(Quabetro.Dungeon.Map.MapUiCamera));
        var mapView = Add<Camera>(mapCamera, "Camera");
        mapView.orthographic = true;
        mapView.tag = "MainCamera";
        Set(mapCamera.GetComponent<Quabetro.Dungeon.Map.MapUiCamera>(), "selfMapCamera_", mapView);
        var residentUi = Make("ResidentUiSystem", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(ResidentUiSystem));
        var canvasLog = Make("CanvasLog", typeof(RectTransform), typeof(CanvasLog));
        var input = Make("TdInputSystem", typeof(GameManager).Assembly.GetType("TdInputSystem"));
        var scenario = Make("ScenarioPlayer", typeof(Quabetro.Scenario.ScenarioPlayer));
        // The scenario engine with its sheets and the game's custom commands: the Utage prefab, as ScenarioPlayer.Reload makes it.
        Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Utage/Utage"), scenario.transform).name = "Utage";

        Set(audio.GetComponent<AudioSystem>(), "audioSystemForUnity_", new TNRD.SerializableInterface<IAudioSystem> { Value = audio.GetComponent<TELSALIA.UnityAudioSystem.AudioSystemLib>() });
        // The mixers are assets: one per AudioSystemLib.MixerType ("AudioMixer" is the master), each with its groups and snapshots.
        Set(audio.GetComponent<TELSALIA.UnityAudioSystem.AudioSystemLib>(), "audioMixers", new[] { "AudioMixer", "BGM", "Field", "Object", "GameUI", "UI" }
            .Select(n => new UnityEngine.Audio.AudioMixer(n, new[] { "BGM", "SE", "VOICE" }, new[] { "Default", "Reverb" })).ToArray());
        var scroll = Child(logger, "Scroll", typeof(RectTransform), typeof(Scrmizu.InfiniteScrollRect));
        var line = Child(scroll, "Item", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(LoggerContent));
        line.GetComponent<LoggerContent>().Content = line.GetComponent<TMPro.TextMeshProUGUI>();
        Set(scroll.GetComponent<Scrmizu.InfiniteScrollRect>(), "itemBase_", line);
        Set(logger.GetComponent<LoggerGui>(), "infiniteScrollRect_", scroll.GetComponent<Scrmizu.InfiniteScrollRect>());
        Set(manager.GetComponent<GameManager>(), "gameBoard_", board.GetComponent<GameBoard>());
        Set(manager.GetComponent<GameManager>(), "uiMediator_", manager.GetComponent<Ui.UiMediator.UiMediator>());
        manager.GetComponent<GameManager>().DownloadPanel = manager.GetComponent<InitializeDownloadPanel>();
        Set(board.GetComponent<GameBoard>(), "dungeonGenerator_", dungeon.GetComponent<Quabetro.Dungeon.DungeonGenerator>());
        // The floor map prefab: a UiMap whose map chips hold the fog chip.
        var generator = dungeon.GetComponent<Quabetro.Dungeon.DungeonGenerator>();
        if (!uiMap_)
        {
            uiMap_ = RenriRia.AddressableAssets.Addressables.Blank("UiMap", typeof(Quabetro.Dungeon.Map.UiMap)).GetComponent<Quabetro.Dungeon.Map.UiMap>();
            Set(uiMap_, "<mapchip_>k__BackingField", new UnityEngine.U2D.SpriteAtlas(Chip("Fog")));
        }
        generator.UiMap = uiMap_;
        board.GetComponent<GameSceneInstaller>().GameBoard = board.GetComponent<GameBoard>();
        Set(residentUi.GetComponent<ResidentUiSystem>(), "selfCamera_", Add<Camera>(residentUi, "UiCamera"));
        Set(residentUi.GetComponent<ResidentUiSystem>(), "canvasGroup_", residentUi.GetComponent<CanvasGroup>());
        Set(residentUi.GetComponent<ResidentUiSystem>(), "canvas_", residentUi.GetComponent<Canvas>());
        Set(canvasLog.GetComponent<CanvasLog>(), "original_", new RenriRia.AddressableAssets.Addressables().Load<GameObject>("CanvasLogText"));

        var scene = services.Concat(new[] { manager, board, camera, mapCamera, residentUi, canvasLog, input, scenario }).ToList();
        // Zenject's SceneContext injects the scene before anything in it wakes.
        board.GetComponent<Zenject.SceneContext>().Run();
        foreach (var go in scene) go.SetActive(true);
    }

    /// <summary>
    /// A figure's model ("Figure/&lt;model&gt;"; no art is shipped), built inactive as a prefab asset is: the body (Rigidbody
    /// moved by FigureMover, the path agent, the animator), the push box "[Body]PushBox" that sensors find, and the
    /// handlers that move the figure, search around it, act on gimmicks, enter trigger areas and create and paint its effects; components: what else the model carries.
    /// </summary>
    public static GameObject FigureModel(string name, params Type[] components)
    {
        var go = new GameObject(name) { tag = LayerTagPack.FIGURE_TAG };
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        foreach (var c in new[] { typeof(Pathfinding.RichAI), typeof(Animator), typeof(FigureMover), typeof(FigureSearchSensor), typeof(FigureInteractionSensor), typeof(FigureActGimmick), typeof(FigureAreaEventInvoker), typeof(FigureEffectCreator), typeof(FigureMaterialPainter) }.Concat(components))
            go.AddComponent(c);
        go.AddComponent<MaterialPainter>();
        go.AddComponent<Pathfinding.AIDestinationSetter>(); // gives the path agent the mover's destination (FigureMover.SetDestination)
        go.AddComponent<FigureWarpMove>(); // moves the figure when it is warped (a retry at camp, a scenario)
        go.AddComponent<FigureSoundEffect>(); // plays its voices and sound effects
        go.AddComponent<FigureShortEvent>(); // plays its short events (timelines)
        // The loader's UI placeholders it carries: its debug overlay's text (FigureDebugInfo), damage numbers from a text
        // pool (FigureMessageView) and emoticons from an emote pool (FigureEmoteView).
        foreach (var view in new[] { "Ui/FigureDebugInfo", "Ui/FigureMessageView", "Ui/FigureEmoteView" })
            RenriRia.AddressableAssets.Addressables.Blank(view).transform.SetParent(go.transform, false);
        Child(go, "Body", typeof(MeshFilter), typeof(MeshRenderer)); // the mesh its painter paints
        // The avatar's parts: the body's centre and the head.
        Transform point(CharacterSystem.AvatarPartsInfo.AvatarPartsType type, float height)
        {
            var t = Child(go, type.ToString()).transform;
            t.localPosition = new Vector3(0f, height, 0f);
            return t;
        }
        go.AddComponent<CharacterSystem.AvatarPartsInfo>().PartsInfos = new[]
        {
            new CharacterSystem.AvatarPartsInfo.PartsInfo { Type = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Center, Transform = point(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Center, 0.9f) },
            new CharacterSystem.AvatarPartsInfo.PartsInfo { Type = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head, Transform = point(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head, 1.6f) },
        };
        var box = Child(go, "[Body]PushBox", typeof(CapsuleCollider));
        box.tag = LayerTagPack.FIGURE_TAG;
        box.layer = LayerMask.NameToLayer("PushBox");
        var capsule = box.GetComponent<CapsuleCollider>();
        (capsule.radius, capsule.height, capsule.center) = (0.3f, 1.8f, new Vector3(0f, 0.9f, 0f));
        return go;
    }

    /// <summary>
    /// The dungeon theme of that name (a MapStage's DefaultGlobalVolume; no art is shipped), which the theme pass
    /// (ThemeManager.PrepareMapThemeData) loads by label: floor A laid with blank floor tiles that figures stand on
    /// (patterns: 0 the 1x1, 1 the 2x2 filler, the last the largest), and the link logic "Main" giving wall A a blank piece
    /// at every height for every wall shape and side count (a part's container "<shape letter><sides>_", e.g. "C1_").
    /// </summary>
    static void Theme(string name)
    {
        var floor = ScriptableObject.CreateInstance<Quabetro.Dungeon.Theme.ObjectData.WalkableFloorThemeObject>();
        var check = ScriptableObject.CreateInstance<Quabetro.Dungeon.Theme.ObjectData.ThemeFloorCheckData>();
        (check.TileType, check.TypesForProcess, floor.CheckData) = (Quabetro.Dungeon.Tiled.TileTypes.FloorA, new(), check);
        floor.Data.Pattern = new[] { 1, 2, 2 }.Select(n =>
        {
            var tile = RenriRia.AddressableAssets.Addressables.Blank($"Theme/Floor{n}x{n}");
            Ground(tile, n);
            return new Quabetro.Dungeon.Theme.Pattern { width = n, height = n, Props = new() { new() { Prop = tile } } };
        }).ToList();
        RenriRia.AddressableAssets.Addressables.RegisterLabel(name + "_WalkableFloor", floor);
        var logic = ScriptableObject.CreateInstance<Quabetro.Dungeon.ObjectGroup.ObjectCombiner.LinkLogicData>();
        logic.Name = "Main";
        var wall = RenriRia.AddressableAssets.Addressables.Blank("Theme/Wall");
        // A wall piece is a solid 1 m cell one storey (Layer.CeilingHeight) high, on the Field layer as the game's walls are.
        var wallBox = wall.AddComponent<BoxCollider>();
        (wallBox.center, wallBox.size) = (new Vector3(0f, 2f, 0f), new Vector3(1f, 4f, 1f));
        (wall.layer, wall.tag) = (LayerMask.NameToLayer("Field"), LayerTagPack.WALL_TAG);
        var group = new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.GroupDataInfo { Name = "Wall", GroupName = "Wall", GUID = "Wall" };
        foreach (var shape in "ABCDEF")
            foreach (var sides in new[] { 1, 2 })
                group.UsableParts.Add(new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.PartInfo { Name = $"{shape}{sides}", Length = 1, ContainerName = $"{shape}{sides}_",
                    ObjectParts = Enum.GetValues<Quabetro.Dungeon.ObjectGroup.ObjectCombiner.PartPositions>().Select(p => new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.Part { PartPosition = p, Object = wall }).ToList() });
        logic.GroupDatas.Add(group);
        logic.LinkLogics.Add(new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.TileTypePackData { Name = "Wall", TileType = Quabetro.Dungeon.Tiled.TileTypes.WallA, RootGroupName = "Wall", GroupDataGuid = new() { "Wall" } });
        RenriRia.AddressableAssets.Addressables.RegisterLabel(name + "_LinkLogicData", logic);
    }

    static GameObject Make(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Makes the object ground that figures stand on: a square box (width metres, 1 m deep) whose top is at its height, on the Field layer.</summary>
    static void Ground(GameObject go, float width)
    {
        var box = go.AddComponent<BoxCollider>();
        (box.center, box.size) = (new Vector3(0f, -0.5f, 0f), new Vector3(width, 1f, width));
        (go.layer, go.tag) = (LayerMask.NameToLayer("Field"), "MapGround");
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name, typeof(T)).GetComponent<T>();

    /// <summary>Gives the playable states of these names, a quarter second each, and answers them.</summary>
    static UIPlayables.UIPlayableState[] States(UIPlayable playable, params string[] names)
    {
        var states = names.Select(n => new UIPlayables.UIPlayableState { name = n, length = 0.25f }).ToArray();
        playable.states.AddRange(states);
        return states;
    }

    static object Get(object target, string field)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    static Sprite Chip(string name)
    {
        var sprite = Sprite.Create(new Texture2D(20, 20), new Rect(0, 0, 20, 20), Vector2.one / 2);
        sprite.name = name;
        return sprite;
    }

    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>The current page and the open modals with the texts they show, then the texts the resident UI shows and where the player stands.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        var browser = Browser.Instance;
        if (browser && browser.CurrentPage) s.Append(Texts("page " + browser.CurrentPage.GetType().Name, browser.CurrentPage.gameObject));
        if (browser) foreach (var modal in browser.Modals) s.Append(Texts("modal " + modal.GetType().Name, modal.gameObject));
        var hud = Object.FindObjectOfType<ResidentUiSystem>();
        if (hud) s.Append(Texts("hud", hud.gameObject));
        var log = Object.FindObjectOfType<CanvasLog>();
        if (log) s.Append(Texts("log", log.gameObject));
        // Over the figures: their floating texts (damage numbers) and the emoticons they show (the image's name).
        foreach (var figure in Object.FindObjectsOfType<Figure>())
        {
            var emotes = figure.GetComponentsInChildren<Views.FigureUi.FigureTextMessageView.EmoteMessagePool>().SelectMany(e => e.GetComponentsInChildren<UnityEngine.UI.Image>())
                .Where(i => i.enabled && i.sprite && i.sprite.name != "").Select(i => "  emote " + i.sprite.name + "\n");
            var shown = Texts("figure " + figure.name, figure.gameObject) + string.Concat(emotes);
            if (shown.Contains("\n  ")) s.Append(shown);
        }
        var player = Quabetro.Middleware.GameMaster.Instance && Quabetro.Middleware.GameMaster.Instance.GameStarted ? Quabetro.Middleware.GameMaster.ReadField.Player : null; // none while a map loads
        if (player != null) s.Append($"player at ({player.Position.X:0.##}, {player.Position.Y:0.##}, {player.Position.Z:0.##})\n");
        return s.ToString();
    }

    static string Texts(string title, GameObject root)
    {
        var texts = root.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text)
            .Concat(root.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text))
            .Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => "  " + t.Replace("\n", "\n  "));
        return title + "\n" + string.Concat(texts.Select(t => t + "\n"));
    }
}
