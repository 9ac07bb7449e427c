// The start: plays Unity's part for the game's scripts: builds GameScene, runs the game's boot, then runs frames as typed commands say.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using Object = UnityEngine.Object;

public static class Program
{
    const string Help = "commands: frames N (or N) | key <KeyCode> | press <binding path> [x,y] [frames] | hold <binding path> [x,y] frames | mouse x,y | type <text> | screen | quit";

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
            else if (w[0] == "press" || w[0] == "hold") Press(w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries), w[0] == "press");
            else if (w[0] == "type") { Input.Type(w[1]); EngineLoop.RunFrames(1); }
            else if (w[0] == "mouse" && w[1].Split(',') is { Length: 2 } m && int.TryParse(m[0], out var x) && int.TryParse(m[1], out var y)) Input.MoveMouse(new Vector2(x, y));
            else Console.WriteLine(Help);
        }
        return 0;
    }

    /// <summary>press &lt;path&gt; [x,y] [frames]: a button, or a stick held at (x, y), for frames frames (1), which run; hold: the
    /// same, but the frames run with the commands that follow (a shoulder held while the stick and a button are pressed).</summary>
    static void Press(string[] a, bool run)
    {
        var frames = a.Length > 1 && int.TryParse(a[^1], out var n) ? n : 1;
        var xy = a.Length > 1 ? a[1].Split(',') : Array.Empty<string>();
        if (xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var x)
            && float.TryParse(xy[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var y))
            UnityEngine.InputSystem.InputSystem.Press(a[0], new Vector2(x, y), frames);
        else UnityEngine.InputSystem.InputSystem.Press(a[0], frames);
        if (run) EngineLoop.RunFrames(frames);
    }
}

/// <summary>What the engine loads as "GameScene": the scene's objects with the game's classes, wired as the scene file would.</summary>
public static class GameScene
{
    /// <summary>Registers the scene and puts the game's boot in the first scene; the boot loads GameScene.</summary>
    public static void Start()
    {
        typeof(VirtualMouseScaler).GetMethod("Initialize", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        // The project's layer collision matrix (its physics settings): a figure's hurt box passes through the field (ground and
        // walls), which its push box stands on.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("HurtBox"), LayerMask.NameToLayer("Field"));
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
            // The tavern's counters (UiActionGimmick), at chest height and answering every time: the trader (shop lott 1) 4 m
            // left of the start, the equipment rack 4 m right and the party board 4 m right and 4 m back.
            // Each wakes once set up, as a placed prefab's settings are there before its Awake.
            var counterPrefab = new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/UiActionGimmick");
            counterPrefab.SetActive(false);
            foreach (var (type, ui, x, z) in new[] { (InteractionEntity.Type.OpenShop, "ShopModal", -4, 0), (InteractionEntity.Type.ChangeEquipment, "EquipmentSettingPage", 4, 0), (InteractionEntity.Type.PartySetting, "PartySettingPage", 4, -4) })
            {
                var counter = Object.Instantiate(counterPrefab, map.transform).GetComponent<UiActionGimmick>();
                counter.name = ui;
                counter.transform.localPosition = new Vector3(x, 1, z);
                counter.InteractionType = type;
                counter.OneShot = false;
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
            // The way down: the exit 8 m ahead of the start (past the savepoint), an interaction point at chest height that
            // takes the player to the dungeon map 10001 (MoveMap).
            var exit = InteractionEntity.CreateInteractionPoint(InteractionEntity.Type.MoveMap, map.transform);
            exit.name = "Exit";
            exit.EntityInfo.MapId = 10001;
            exit.transform.localPosition = new Vector3(0f, 1f, 8f);
            // The bar, 4 m left and 4 m ahead: walking up to it starts the tavern chat and hands the knight of the party the
            // barkeeper's talk (s01_barkeeper), after which he can be talked to. Map event triggers: 2 m areas the player enters.
            foreach (var eventName in new[] { "Talk,TavernChat", "SetScenario,Knight,s01_barkeeper" })
            {
                var area = Child(map, "Event: " + eventName);
                area.SetActive(false);
                area.transform.localPosition = new Vector3(-4f, 0f, 4f);
                area.layer = LayerMask.NameToLayer("PushBoxOnly");
                var box = area.AddComponent<BoxCollider>();
                (box.isTrigger, box.center, box.size) = (true, new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f));
                var trigger = area.AddComponent<Quabetro.Dungeon.EventTrigger>();
                (trigger.EventName, trigger.OneShot) = (eventName, true);
                Set(trigger, "collider_", box);
                area.SetActive(true);
            }
            return map;
        });
        // A drop answers the pick-up interaction.
        // Its interaction point is half a metre up, where the player's sensor sees it over the floor.
        RenriRia.AddressableAssets.Addressables.Prepare<DropItemGimmick>(g =>
        {
            g.InteractionType = InteractionEntity.Type.PickUpItem;
            InteractionPoint(g, Vector3.up * 0.5f);
        });
        // The drop the player chooses from after picking it up (GameMaster.DropItem with a lott: amulets); the player stoops for
        // it first (its pick-up animation), then chooses.
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/007_ChoiceDropItem", () =>
        {
            var drop = Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/DropItemGimmick"));
            Set(drop.GetComponent<DropItemGimmick>(), "useSelectMenu_", true);
            drop.GetComponent<DropItemGimmick>().CharacterAnimationName = "PickUp";
            return drop;
        });
        // An amulet modal's choices are ingredient buttons, in its column; it sounds as it shows and as it tells the amulet chosen.
        RenriRia.AddressableAssets.Addressables.Prepare<AmuletModal>(m =>
        {
            Set(m, "ingredientObjPool_", Object.Instantiate(new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Ui/IngredientObjectButton"), RenriRia.AddressableAssets.Addressables.Column(m.transform)).AddComponent<PoolBehaviour>());
            Set(m, "showUpSe_", "134_Amulet01");
            Set(m, "effectMessageSe_", "115_AmuletDrop");
        });
        // The character panel (CharacterDataInfo, AmuletModal's preview) names each status in a pooled line and the attack
        // and support skills in two.
        RenriRia.AddressableAssets.Addressables.Prepare<CharacterDataInfo>(i =>
        {
            var buff = ((Component)Get(i, "buffInfoPool_")).gameObject.AddComponent<CharacterDataBuffInfo>();
            Set(buff, "effectDescriptionText_", Add<TMPro.TextMeshProUGUI>(buff.gameObject, "Effect"));
            Set(buff, "effectValueText_", Add<TMPro.TextMeshProUGUI>(buff.gameObject, "Value"));
            var skills = (System.Collections.IList)Get(i, "SkillSetList");
            foreach (var name in new[] { "AttackSkill", "SupportSkill" })
            {
                var skill = Activator.CreateInstance(skills.GetType().GetGenericArguments()[0]);
                Set(skill, "SkillIcon", Add<UnityEngine.UI.Image>(i.gameObject, name + "Icon"));
                Set(skill, "SkillNameText", Add<TMPro.TextMeshProUGUI>(i.gameObject, name));
                ((UnityEngine.UI.Image)Get(skill, "SkillIcon")).raycastTarget = ((TMPro.TextMeshProUGUI)Get(skill, "SkillNameText")).raycastTarget = false;
                skills.Add(skill);
            }
        });
        // A campfire (CampGimmick) answers the "Campfire" interaction, has a collider (its model), four seats around it and
        // the sound of its fire.
        RenriRia.AddressableAssets.Addressables.Prepare<CampGimmick>(c =>
        {
            c.InteractionType = InteractionEntity.Type.Campfire;
            Set(c, "fireSe_", "111_Bonfire");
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
        // The map page's camera zooms from 5 to 25 (its orthographic size, 15 at first) by a quarter a frame while a trigger is
        // held, and the left stick pans it a quarter metre a frame.
        RenriRia.AddressableAssets.Addressables.Prepare<MapPage>(p =>
        {
            var zoom = Get(p, "changeCameraSizeInfo_");
            foreach (var (field, value) in new[] { ("MinSize", 5f), ("MaxSize", 25f), ("ChangeSpeed", 0.25f) }) Set(zoom, field, value);
            Set(p, "changeCameraSizeInfo_", zoom);
            Set(p, "mapMoveSpeed_", 0.25f);
        });
        // The Addressables catalog lists the content pack's situation maps (TmxPool.ListupSituationFiles; their text is read from content/tmx).
        var situations = System.IO.Path.Combine(Configure.ContentDir, "tmx", "Situation");
        if (System.IO.Directory.Exists(situations))
            foreach (var file in System.IO.Directory.GetFiles(situations, "*.xml"))
                UnityEngine.AddressableAssets.Addressables.Register("Tiled/Xml/Situation/" + System.IO.Path.GetFileNameWithoutExtension(file), new TextAsset(System.IO.File.ReadAllText(file)));
        // The audio system's listener rooms (a Resources asset): the default room, which unknown rooms fall back to.
        var rooms = ScriptableObject.CreateInstance<AudioSystemEnvironmentVolumeSet>();
        // The rooms the game names (a boss's death: GameManager picks "Boss" while the boss can revive, else "Dungeon").
        rooms.data = new System.Collections.Generic.List<AudioSystemEnvironmentVolume> { new AudioSystemEnvironmentVolume { roomTypeName = "Default", minDistance = 1f, maxDistance = 30f },
            new AudioSystemEnvironmentVolume { roomTypeName = "Dungeon", minDistance = 1f, maxDistance = 20f, listenerType = AudioSystem.ListenerType.Player },
            new AudioSystemEnvironmentVolume { roomTypeName = "Boss", minDistance = 2f, maxDistance = 40f, listenerType = AudioSystem.ListenerType.Camera } };
        Resources.Register("AudioSystemEnvironmentVolumeData", rooms);
        // The dungeon palette "Basic" (MapStage.Palette; no art is shipped) is the loader's blank placeholder; its stair
        // carries the stairs' gimmick, its faucet the savepoint and its chest the treasure box, each making its own interaction point; its fog prefab
        // the fog volume mesh that FogOfWar.Setup copies per box.
        var palette = new RenriRia.AddressableAssets.Addressables().Load<Palette>("Tiled/Palette/Basic");
        palette.Stair[0].AddComponent<StairGimmick>().InteractionType = InteractionEntity.Type.MoveToNextFloor;
        palette.Faucet[0].AddComponent<SavepointGimmick>().InteractionType = InteractionEntity.Type.DrinkWater;
        // The faucet's interaction point: 1 m up and half a metre in front of it, clear of the wall it is set in, where the
        // player's sensor sees it.
        InteractionPoint(palette.Faucet[0].GetComponent<SavepointGimmick>(), new Vector3(0f, 1f, 0.5f));
        palette.Chest.AddComponent<TreasureBoxGimmick>().InteractionType = InteractionEntity.Type.OpenTreasureBox;
        InteractionPoint(palette.Chest.GetComponent<TreasureBoxGimmick>(), Vector3.up * 0.5f); // over the floor, as the drop's
        // Its drop (Tiled DropItem, filled from its lott: content/tmx/dungeon_b3a's amulets) is the drop the player chooses from.
        palette.DropItem = new RenriRia.AddressableAssets.Addressables().Load<GameObject>("Map/Object/007_ChoiceDropItem");
        Child(palette.FogOfWar, "FogVolume", typeof(MeshFilter), typeof(MeshRenderer));
        Theme("3DCastleDungeon");
        // The range alarm (Tiled AlarmToRange's "Map/Object/002_AlarmTrap"): the trap, which makes its own trigger.
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/002_AlarmTrap", () => RenriRia.AddressableAssets.Addressables.Blank("Map/Object/AlarmTrap"));
        // Its signal: the tactics key "Alarm" it sends the figures in range (FigureAi.onGetSignal).
        RenriRia.AddressableAssets.Addressables.Prepare<AlarmTrap>(a => a.SignalKey = "Alarm");
        // The collapsing ground (Tiled CollapseGround, the palette's first): a fall trap that the figure stepping into its area
        // (a trigger) acts on by itself and that breaks the ground it links: a breakable (weighed on its Rigidbody) whose
        // child is floor ground 1.5 m wide, as the floor tile below (CollapseGround stands a quarter metre off its cell's
        // centre, so the ground covers the cell), with its hurt box.
        RenriRia.AddressableAssets.Addressables.Prepare<FallTrapGimmick>(trap =>
        {
            trap.InteractionType = InteractionEntity.Type.AutoActGimmick;
            InteractionPoint(trap, Vector3.up * 0.5f); // over the floor, so that the sensor's sight of it does not scrape the floor
            trap.transform.Find("activationArea_").GetComponent<Collider>().isTrigger = true;
            trap.BreakableObject.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            Ground(Child(trap.BreakableObject.gameObject, "Ground"), 1.5f);
            HurtBox(trap.BreakableObject.gameObject, 1.5f);
            DeathZone(trap.gameObject, 1.5f);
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
        // The goblin's (FigureAvatar 130001, "Goblin") thinks as the slime's does.
        foreach (var key in new[] { "Slime", "Goblin" })
            RenriRia.AddressableAssets.Addressables.Register("Figure/" + key, () => NameLabel(FigureModel(key, typeof(FigureAi), typeof(AiActionInput))));
        // The slime king's (FigureAvatar 140004, "SlimeKing") is the slime's with a crown and bursting jelly (SlimeKing).
        RenriRia.AddressableAssets.Addressables.Register("Figure/SlimeKing", () => NameLabel(SlimeKing(FigureModel("SlimeKing", typeof(FigureAi), typeof(AiActionInput)))));
        // The crown it drops: a loose part (its Rigidbody takes the drop's blow).
        RenriRia.AddressableAssets.Addressables.Register("FigureParts/SlimeKingCrown", () => new GameObject("SlimeKingCrown", typeof(Rigidbody), typeof(MeshFilter), typeof(MeshRenderer)));
        // The trees the figures' AI loads ("AiBehaviorTree/<thinking pattern>Tree") and the short event's timeline.
        Trees();
        ShortEvents();
        // The graphics qualities the debug menu's 画質 lists (label "GraphicQuality"): the quality levels' pipeline assets, in the
        // levels' order (choosing one sets the level of its index).
        RenriRia.AddressableAssets.Addressables.RegisterLabel("GraphicQuality", new[] { "Low", "Medium", "High" }.Select(n =>
        {
            var asset = ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.UniversalRenderPipelineAsset>();
            asset.name = n;
            return (Object)asset;
        }).ToArray());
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
        // Its 8 m door (the join of a Solid floor's two areas, content/tmx/dungeon_b3*) stands on a floor of its length (the door
        // cells hold no floor tile), ground cut out of the navmesh (a NavmeshCut over it, "Doorway") while the door is shut: it
        // walks the one who opens it through, and the open door's doorway is walked (MapObjects).
        Ground(palette.Door8m, 1f);
        palette.Door8m.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 8f);
        Add<Pathfinding.NavmeshCut>(palette.Door8m, "Doorway").rectangleSize = new Vector2(1f, 8f);
        // The third floor's dressing (content/tmx/dungeon_b3*). Its global light (MapStage.DefaultGlobalLight, Light/Global/<name>)
        // and the one its local light turns to: directional lights.
        foreach (var (name, color) in new[] { ("Torchlight", new Color(1f, 0.7f, 0.4f)), ("Moonlight", new Color(0.5f, 0.6f, 1f)) })
            RenriRia.AddressableAssets.Addressables.Register("Light/Global/" + name, () =>
            {
                var light = new GameObject(name).AddComponent<Light>();
                (light.type, light.color) = (LightType.Directional, color);
                return light.gameObject;
            });
        // The palette's local directional light (Tiled LocalDirectionLight, placed at its rectangle's centre): a trigger area,
        // the unit box its object scales, that turns the global light to its own while the player is in it.
        var localLight = palette.LocalDirectionLight;
        var localArea = localLight.AddComponent<BoxCollider>();
        (localArea.isTrigger, localArea.center) = (true, new Vector3(0f, 0.5f, 0f));
        localLight.AddComponent<LocalDirectionLightEventTrigger>();
        localLight.layer = LayerMask.NameToLayer("PushBoxOnly");
        // A restricted area (Tiled PrefabAnchor "Map/Prefab/RestrictedArea"): the graph update that closes a 4 m square to
        // the navmesh (makes it unwalkable) once it is scanned, on its anchor.
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/RestrictedArea", () =>
        {
            var area = new GameObject("RestrictedArea", typeof(Pathfinding.GraphUpdateScene), typeof(BoxCollider));
            area.GetComponent<Pathfinding.GraphUpdateScene>().modifyWalkability = true;
            area.AddComponent<RestrictedArea>().GraphUpdateScene = area.GetComponent<Pathfinding.GraphUpdateScene>();
            (area.GetComponent<BoxCollider>().isTrigger, area.GetComponent<BoxCollider>().size) = (true, new Vector3(4f, 1f, 4f));
            Child(area, "Anchor", typeof(Anchor));
            return area;
        });
        // The floor's layers (Tiled PrefabAnchor "Map/Prefab/FloorLayer"): a FloorLayerSetterWithBoxCollider whose floor chunks are
        // 40 m squares one storey (Layer.CeilingHeight) high (a cube mesh gives their bounds), stacked upward from the ground
        // (floor 0, then the upper level's floor 1), triggers that tell the floor layers which floor the player is on.
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/FloorLayer", () =>
        {
            var setter = new GameObject("FloorLayer");
            setter.SetActive(false);
            var chunk = Child(setter, "BaseFloor", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(Quabetro.Dungeon.FloorLayer.FloorLayerTriggerChecker));
            chunk.SetActive(false);
            chunk.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { -Vector3.one / 2, Vector3.one / 2 } };
            chunk.GetComponent<BoxCollider>().isTrigger = true;
            (chunk.transform.localScale, chunk.layer) = (new Vector3(40f, Quabetro.Dungeon.Tiled.Layer.CeilingHeight, 40f), LayerMask.NameToLayer("PushBoxOnly"));
            setter.AddComponent<Quabetro.Dungeon.FloorLayer.FloorLayerSetterWithBoxCollider>().BaseFloor = chunk;
            setter.GetComponent<Quabetro.Dungeon.FloorLayer.FloorLayerSetterWithBoxCollider>().FloorSpawnDirection = Vector3.up;
            Child(setter, "Anchor", typeof(Anchor));
            setter.SetActive(true);
            return setter;
        });
        // The palette's upper level (Tiled StructureObject, at its 4x3 rectangle's centre): a gallery whose floor, ground 4 m wide
        // and 3 m deep, is one storey (Layer.CeilingHeight) up, drawn with a blank material; under it the area (three corner
        // points, FloorLayerViewSetterWithBounds) where the player sees no floor above his (VisibleRange x 4 below, y 0 above),
        // so the gallery's floor fades while he walks under it.
        var gallery = palette.StructureObject[0];
        var deck = Child(gallery, "Floor", typeof(MeshFilter), typeof(MeshRenderer));
        deck.transform.localPosition = Vector3.up * Quabetro.Dungeon.Tiled.Layer.CeilingHeight;
        deck.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Blank"));
        var deckBox = deck.AddComponent<BoxCollider>();
        (deckBox.center, deckBox.size, deck.layer, deck.tag) = (new Vector3(0f, -0.5f, 0f), new Vector3(4f, 1f, 3f), LayerMask.NameToLayer("Field"), "MapGround");
        var under = Child(gallery, "Under", typeof(Quabetro.Dungeon.FloorLayer.FloorLayerViewSetterWithBounds), typeof(Quabetro.Dungeon.FloorLayer.FloorLayerViewSetter));
        var view = under.GetComponent<Quabetro.Dungeon.FloorLayer.FloorLayerViewSetterWithBounds>();
        (view.AutoUsePlayAsTarget, view.UseChildeAsPoints, view.VisibleRange) = (true, true, new Vector2(4f, 0f));
        under.GetComponent<Quabetro.Dungeon.FloorLayer.FloorLayerViewSetter>().ProcessStaging = view;
        foreach (var corner in new[] { new Vector3(-1.5f, 0.5f, -1f), new Vector3(1.5f, 2.5f, 1f), new Vector3(-1.5f, 0.5f, 1f) })
            Child(under, "Point").transform.localPosition = corner; // each point takes a unit cube: the box is the gallery's, 3 m high
        // The palette's ladder (Tiled Ladder, turned to face what it leans on): a LadderGimmick at its foot that takes the one who
        // uses it up to its head, one storey up, and one at its head that takes him down to its foot, each answering the
        // interaction "Climb" (the head's saying 降りる) from its own side and used again and again; the climber holds
        // "GimmickEvent_Ladder" (content's row: he floats, out of gravity's pull) until he is off.
        var ladder = palette.Ladder[0];
        var (foot, head) = (Child(ladder, "Foot"), Child(ladder, "Head"));
        head.transform.localPosition = Vector3.up * Quabetro.Dungeon.Tiled.Layer.CeilingHeight;
        foreach (var (end, to, way, side, text) in new[] { (foot, head, Quabetro.Dungeon.LadderGimmick.MoveType.Up, -0.5f, ""), (head, foot, Quabetro.Dungeon.LadderGimmick.MoveType.Down, 0.5f, "降りる") })
        {
            var rung = end.AddComponent<Quabetro.Dungeon.LadderGimmick>();
            (rung.InteractionType, rung.OneShot, rung.MovingMethod, rung.EndPosition, rung.InteractionText) = (InteractionEntity.Type.Climb, false, way, to.transform, text);
            rung.AnimationData = new Quabetro.Dungeon.LadderGimmick.LadderAnimationData { startStateName = "LadderStart", moveStateName = "Ladder", endStateName = "LadderEnd" };
            InteractionPoint(rung, new Vector3(0f, 1f, side)); // at chest height, in front of the foot, behind the head (on what it leans on)
        }
        // The palette's climbable step (Tiled ClimbableObject, its front turned away from the ledge it stands under): a
        // ClimbObjectsGimmick whose ray point is half a metre over the ledge's height, a metre in front (over the ground below
        // the ledge), so its ray reaches the ground there: the one who faces the ledge within 0.7 m is put up on it, the one on
        // it facing out is put down. Its interaction "Climb" is a 1 m sphere at the ledge's edge, half way up, seen from above
        // and below through the ledge (IgnoreWall). Its parts (VariablePartsController, which its Tiled switches turn on and off)
        // are none.
        var step = palette.ClimbableObject[0];
        step.AddComponent<VariablePartsController>().Parts = new System.Collections.Generic.List<GameObject>();
        var ledge = Child(step, "Ledge"); // the gimmick, at the top of the ledge's edge
        ledge.transform.localPosition = new Vector3(0f, Quabetro.Dungeon.Tiled.Layer.CeilingHeight, 0.5f);
        var climb = ledge.AddComponent<ClimbObjectsGimmick>();
        climb.OneShot = false;
        var rayPoint = Child(ledge, "RayHeightPoint").transform;
        rayPoint.localPosition = new Vector3(0f, 0.5f, 0.5f);
        Set(climb, "rayHeightPoint_", rayPoint);
        var climbPoint = Child(ledge, "InteractionFlag", typeof(SphereCollider));
        (climbPoint.GetComponent<SphereCollider>().isTrigger, climbPoint.GetComponent<SphereCollider>().radius, climbPoint.transform.localPosition) = (true, 1f, new Vector3(0f, -2.5f, 0f));
        var climbEntity = climbPoint.AddComponent<InteractionEntity>();
        (climbEntity.InteractionType, climbEntity.EntityInfo.IgnoreWall) = (InteractionEntity.Type.Climb, true);
        // The palette's local volume (Tiled LocalVolume, at its rectangle's centre): a post-processing volume over its area (the
        // unit box its object scales, a trigger) whose profile ("Volume/Local/<setting>") applies while the camera's volume
        // trigger (the player) is in it.
        var localVolume = palette.LocalVolume[0];
        localVolume.AddComponent<UnityEngine.Rendering.Volume>().isGlobal = false;
        var volumeArea = localVolume.AddComponent<BoxCollider>();
        (volumeArea.isTrigger, volumeArea.center, localVolume.layer) = (true, new Vector3(0f, 0.5f, 0f), LayerMask.NameToLayer("PushBoxOnly"));
        // The models of the content's other figures (FigureAvatar keys): the boot's tavern folk and the wanderer.
        foreach (var key in new[] { "Barkeeper", "Cook", "Merchant", "Wanderer" })
            RenriRia.AddressableAssets.Addressables.Register("Figure/" + key, () => FigureModel(key));
        // The party's: the player's model clears the fog it walks into (FogVoid); the others think for themselves, as the
        // slime does (the figure's AI: its tree and the skills it uses).
        RenriRia.AddressableAssets.Addressables.Register("Figure/Adventurer", () => FigureModel("Adventurer", typeof(Quabetro.Dungeon.Tiled.FogVoid)));
        foreach (var key in new[] { "Knight", "Mage", "Thief" })
            RenriRia.AddressableAssets.Addressables.Register("Figure/" + key, () => FigureModel(key, typeof(FigureAi), typeof(AiActionInput)));
        // A figure's debug overlay (FigureDebugInfo, on the figure models) is a canvas in the world that takes clicks, half a
        // metre square (5 mm a unit) 1.5 m over the figure's feet: its page buttons stand in its column, labelled.
        RenriRia.AddressableAssets.Addressables.Prepare<FigureDebugInfo>(d =>
        {
            d.gameObject.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            d.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            (d.transform.localPosition, d.transform.localScale) = (new Vector3(0f, 1.5f, 0f), Vector3.one * 0.005f);
            foreach (var (button, label) in new[] { ("changeParamNextButton_", "次ページ"), ("changeParamBackButton_", "前ページ") })
            {
                var b = (Component)Get(d, button);
                b.gameObject.AddComponent<TMPro.TextMeshProUGUI>().text = label;
                ((RectTransform)b.transform).sizeDelta = new Vector2(100f, 30f);
            }
        });
        // The per-object debug menus: the panel (contents) holds the menus, the object's name and the page number; the
        // menu they copy is inactive; its rows (the item) are a node with its label and button.
        foreach (var key in new[] { "Ui/FigureDebugMenuView", "Ui/SummonDebugMenuView" })
            RenriRia.AddressableAssets.Addressables.Register(key, () =>
            {
                var view = RenriRia.AddressableAssets.Addressables.Blank(key);
                Component part(string name) => (Component)typeof(RenriRia.Debug.ObjectDebug).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view.GetComponent<RenriRia.Debug.ObjectDebug>());
                // The panel hangs from its top left corner (where ObjectDebug puts it, on screen); the menus stand side by side from
                // there, and its last row (ObjectDebug leaves a node's height and the page number's below the menus) holds the
                // object's name, the page buttons (under "PagingSystem", whose clicks ObjectDebug keeps the menu open for) and
                // the page number.
                var contents = (RectTransform)part("contents_").transform;
                contents.pivot = new Vector2(0f, 1f);
                var pool = (RectTransform)part("menuPool_").transform;
                pool.SetParent(contents, false);
                (pool.anchorMin, pool.anchorMax, pool.pivot, pool.anchoredPosition) = (Vector2.up, Vector2.up, Vector2.up, Vector2.zero);
                pool.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
                var paging = (RectTransform)Child(contents.gameObject, "PagingSystem", typeof(RectTransform), typeof(UnityEngine.UI.HorizontalLayoutGroup)).transform;
                (paging.anchorMin, paging.anchorMax, paging.pivot, paging.anchoredPosition) = (Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero);
                paging.sizeDelta = new Vector2(400f, 44f);
                void page(string label, UnityEngine.Events.UnityAction turn)
                {
                    var button = Child(paging.gameObject, label, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(UnityEngine.UI.Button));
                    button.GetComponent<TMPro.TextMeshProUGUI>().text = label;
                    button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(turn);
                }
                part("objectName_").transform.SetParent(paging, false);
                page("前ページ", view.GetComponent<RenriRia.Debug.ObjectDebug>().PageBack);
                part("pageCountText_").transform.SetParent(paging, false);
                page("次ページ", view.GetComponent<RenriRia.Debug.ObjectDebug>().PageNext);
                foreach (Transform b in paging) ((RectTransform)b).sizeDelta = new Vector2(100f, 44f);
                view.AddComponent<ObjectDebugColumns>();
                var menu = view.GetComponentInChildren<RenriRia.Debug.ObjectDebugMenu>(true);
                menu.gameObject.SetActive(false);
                var node = Child(menu.gameObject, "Node", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(UnityEngine.UI.Button), typeof(RenriRia.Debug.ObjectDebugNode));
                ((RectTransform)node.transform).sizeDelta = new Vector2(100f, 44f); // ObjectDebug's NodeSize
                Set(node.GetComponent<RenriRia.Debug.ObjectDebugNode>(), "name_", node.GetComponent<TMPro.TextMeshProUGUI>());
                Set(node.GetComponent<RenriRia.Debug.ObjectDebugNode>(), "button_", node.GetComponent<UnityEngine.UI.Button>());
                typeof(Scrmizu.InfiniteScrollRect).GetField("itemBase_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, node);
                return view;
            });
        CombatPrefabs(palette);
        MapObjects(palette);
        // The debug menu's argument field (a debug panel) has the button that hands the typed text on, and its input field an
        // image that takes the click that selects it (then the keyboard types into it).
        RenriRia.AddressableAssets.Addressables.Prepare<RenriRia.Debug.InputArgumentField>(f =>
        {
            Child(f.gameObject, "OK", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(UnityEngine.UI.Button)).GetComponent<TMPro.TextMeshProUGUI>().text = "OK";
            f.GetComponentInChildren<TMPro.TMP_InputField>(true).gameObject.AddComponent<UnityEngine.UI.Image>();
        });
        // The search debug draws' material (SearchTargetDebug, SearchRangePainter).
        UnityEngine.AddressableAssets.Addressables.Register("Assets/Scripts/Debug/ObjectDebugger/SearchTargetDebugger/SearchDebugMaterial.mat", new Material(Shader.Find("Blank")));
        // The camera adjuster (ResourceCache "CameraAdjuster", a debug panel; built inactive, as its copy is woken): its panel,
        // over all of it, holds a row a value, stacked from the top left: the slider with the behaviour that moves it, within
        // its range, and its name, the value's label and the buttons that step it, "+" and "-" (a button finds the slider
        // beside it).
        RenriRia.AddressableAssets.Addressables.Register("Debug/CameraAdjuster", () =>
        {
            static GameObject sized(GameObject g, float width) { ((RectTransform)g.transform).sizeDelta = new Vector2(width, 40f); return g; }
            var adjuster = new GameObject("CameraAdjuster", typeof(RectTransform));
            adjuster.SetActive(false);
            var panel = Child(adjuster, "Ui", typeof(RectTransform), typeof(UnityEngine.UI.VerticalLayoutGroup));
            var panelRect = (RectTransform)panel.transform;
            (panelRect.anchorMin, panelRect.anchorMax, panelRect.sizeDelta) = (Vector2.zero, Vector2.one, Vector2.zero);
            panel.SetActive(false);
            Set(adjuster.AddComponent<CameraAdjuster>(), "ui_", panel);
            foreach (var (name, slider, min, max, value, buttons) in new (string, Type, float, float, Type, Type[])[]
            {
                ("Fov", typeof(FovSlider), 1f, 179f, typeof(FovValue), new[] { typeof(FovAddButton), typeof(FovSubButton) }),
                ("Distance", typeof(DistanceSlider), -39f, 60f, typeof(DistanceValue), new Type[0]),
                ("CameraPositionX", null, -10f, 10f, typeof(CameraPositionXValue), new[] { typeof(CameraPositionXSliderSubButton) }),
                ("CameraPositionY", typeof(CameraPositionYSlider), -10f, 10f, typeof(CameraPositionYValue), new[] { typeof(CameraPositionYSliderAddButton), typeof(CameraPositionYSliderSubButton) }),
                ("CameraPositionZ", typeof(CameraPositionZSlider), -10f, 10f, typeof(CameraPositionZValue), new[] { typeof(CameraPositionZSliderAddButton), typeof(CameraPositionZSliderSubButton) }),
                ("CameraRotateX", typeof(CameraRotateXSlider), -180f, 180f, typeof(CameraRotateXValue), new[] { typeof(CameraRotateXSliderAddButton), typeof(CameraRotateXSliderSubButton) }),
                ("CameraRotateY", typeof(CameraRotateYSlider), -180f, 180f, typeof(CameraRotateYValue), new[] { typeof(CameraRotateYSliderAddButton), typeof(CameraRotateYSliderSubButton) }),
                ("CameraRotateZ", typeof(CameraRotateZSlider), -180f, 180f, typeof(CameraRotateZValue), new[] { typeof(CameraRotateZSliderAddButton), typeof(CameraRotateZSliderSubButton) }),
            })
            {
                var row = sized(Child(panel, name, typeof(RectTransform), typeof(UnityEngine.UI.HorizontalLayoutGroup)), 700f);
                var bar = sized(Child(row, name + "Slider", typeof(RectTransform), typeof(UnityEngine.UI.Slider)), 200f).GetComponent<UnityEngine.UI.Slider>();
                sized(Child(bar.gameObject, "Name", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)), 200f).GetComponent<TMPro.TextMeshProUGUI>().text = name;
                Set(bar, "m_MinValue", min);
                bar.maxValue = max;
                if (slider != null) Set(bar.gameObject.AddComponent(slider), "Slider", bar);
                var label = sized(Child(row, name + "Value", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)), 100f);
                Set(label.AddComponent(value), "Value", label.GetComponent<TMPro.TextMeshProUGUI>());
                foreach (var button in buttons)
                    sized(Child(row, button.Name, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(UnityEngine.UI.Button), button), 200f)
                        .GetComponent<TMPro.TextMeshProUGUI>().text = name + (button.Name.Contains("Add") ? " +" : " -");
            }
            return adjuster;
        });
        // The palette's fog boxes clear once explored (AnimationFogVoid): each is a trigger on the fog's layer, as large as
        // the box (FogOfWar.Setup scales the 1 m volume to it), drawn with a blank material that the fog's colour tints.
        var fogVolume = palette.FogOfWar.transform.Find("FogVolume").gameObject;
        fogVolume.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Blank"));
        fogVolume.AddComponent<BoxCollider>().isTrigger = true;
        fogVolume.AddComponent<AnimationFogVoid>();
        fogVolume.layer = LayerMask.NameToLayer(LayerTagPack.RENDER_LAYER_4);
        // The party face icons (FigureFaceIcon) wait hidden until their figure comes (Show); an icon's health is split into
        // units of 25 (ValueUnitInfo), each a pooled unit (ValueUnitObject) with its fill images (blank art: no click targets).
        RenriRia.AddressableAssets.Addressables.Prepare<PartyStatusView>(v => ((Component)Get(v, "laiosFigureFaceIcon_")).gameObject.SetActive(false));
        RenriRia.AddressableAssets.Addressables.Prepare<Views.GameResidentUi.PartyPlanView.ValueUnitInfo>(v => Set(v, "unitValue_", 25));
        RenriRia.AddressableAssets.Addressables.Prepare<Views.GameResidentUi.PartyPlanView.ValueUnitObject>(u =>
        {
            foreach (var image in new[] { "mainIcon_", "tracingMainIconFillAmountIcon_", "tracingFlashIconFillAmountIcon_" })
            {
                Set(u, image, Add<UnityEngine.UI.Image>(u.gameObject, image));
                ((UnityEngine.UI.Image)Get(u, image)).raycastTarget = false;
            }
        });
        // The party plan's view holds its banner (InProgressTactics: the plan's title, In and Out) and the party's plan card
        // (PlanCard: Stop, Completed and End; its atlas has no art).
        RenriRia.AddressableAssets.Addressables.Prepare<PartyPlanView>(v =>
        {
            foreach (var part in new[] { "Ui/InProgressTactics", "Ui/PlanCard" })
                RenriRia.AddressableAssets.Addressables.Blank(part).transform.SetParent(v.transform, false);
        });
        // Its banner's In shows the plan's title and its Out hides it again (each view is built afresh, as those states act on
        // its own title); under it the plan's task line (TaskContents, Required) draws its task items from its pool.
        RenriRia.AddressableAssets.Addressables.Register("Ui/PartyPlanView", () => RenriRia.AddressableAssets.Addressables.Blank("Ui/PartyPlanView"));
        RenriRia.AddressableAssets.Addressables.Prepare<InProgressTactics>(t =>
        {
            var states = States(t.GetComponent<UIPlayable>(), "In", "Out");
            states[0].onAnimationEnd.AddListener(() => t.TitleText.enabled = true);
            states[1].onAnimationEnd.AddListener(() => t.TitleText.enabled = false);
            var tasks = Child(t.gameObject, "TaskContents", typeof(RectTransform), typeof(TaskContents)).GetComponent<TaskContents>();
            tasks.TaskType = TaskContents.PlanTaskType.Required;
            var item = RenriRia.AddressableAssets.Addressables.Blank("Ui/TaskItem", typeof(PoolBehaviour));
            item.transform.SetParent(tasks.transform, false);
            Set(tasks, "taskItemBase_", item.GetComponent<PoolBehaviour>());
        });
        // A task item: its text, its icon (a blank sprite) that its atlas's blank icons turn off or on (those of a task with
        // no icon of its own), its In, InProgress and Completed states and the sound its completion plays.
        RenriRia.AddressableAssets.Addressables.Prepare<TaskItem>(i =>
        {
            Set(i, "completedSe_", "031_missiontassei");
            ((UnityEngine.UI.Image)Get(i, "icon_")).sprite = Chip("");
            Set(i, "atlas_", new UnityEngine.U2D.SpriteAtlas(Chip("PlanIconOff000"), Chip("PlanIconOn000")));
            States(((Component)Get(i, "effecter_")).GetComponent<UIPlayable>(), "In", "InProgress", "Completed");
        });
        RenriRia.AddressableAssets.Addressables.Prepare<PlanCard>(c =>
        {
            Set(c, "spriteAtlas_", new UnityEngine.U2D.SpriteAtlas());
            States(((Component)Get(c, "uiPlayable_")).GetComponent<UIPlayable>(), "Stop", "Completed", "End");
        });
        // The full-screen overlays (FullScreenOverlayView.OverOverlayList, shown by name): "ToBeContinue", which the last floor's
        // stairs open: its text and the hints of the GameClear map's buttons (south returns to the tavern, start restarts).
        RenriRia.AddressableAssets.Addressables.Prepare<FullScreenOverlayView>(v =>
        {
            foreach (var blank in v.OverOverlayList) Object.DestroyImmediate(blank.gameObject);
            var overlay = Child(v.gameObject, "ToBeContinue", typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.VerticalLayoutGroup));
            foreach (var text in new[] { "To Be Continued", "酒場に戻る", "やり直す" })
            {
                var label = Add<TMPro.TextMeshProUGUI>(overlay, text);
                (label.text, label.raycastTarget) = (text, false);
            }
            v.OverOverlayList = new[] { overlay.GetComponent<CanvasGroup>() };
        });
        // The HUD's amulet slots are item slots (SlotItemInfo) that its pool clones.
        RenriRia.AddressableAssets.Addressables.Prepare<PlayerHudView>(v =>
        {
            var slot = RenriRia.AddressableAssets.Addressables.Blank("Ui/SlotItemInfo", typeof(PoolBehaviour));
            slot.transform.SetParent(v.transform, false);
            Object.DestroyImmediate(((Component)Get(v, "amuletSlotItemInfoPool_")).gameObject);
            Set(v, "amuletSlotItemInfoPool_", slot.GetComponent<PoolBehaviour>());
            RenriRia.AddressableAssets.Addressables.Blank("Ui/SpecialActionView").transform.SetParent(v.transform, false);
        });
        // The party action view (SpecialActionView, in the HUD), under its debug switch: the player's two slots (the weapon's
        // skill, the skill slot's) and the party's six twice, those shown while none is chosen and those the right stick
        // chooses from (each slot its skill's name, its cooldown, its user's icon), and the stick's arrow.
        RenriRia.AddressableAssets.Addressables.Prepare<SpecialActionView>(v =>
        {
            var root = ((GameObject)Get(v, "debugActiveController_")).transform;
            var players = (System.Collections.Generic.List<Views.GameResidentUi.SpecialActionView.ActionSlotPanel>)Get(v, "playerActionSlotList_");
            States((UIPlayable)Get(players[0], "uiPlayable_"), "OnSelect", "DeSelect", "Decide");
            players[0].transform.SetParent(root, false);
            players.Add(Object.Instantiate(players[0], root));
            var party = Get(v, "partyActionSlot_");
            foreach (var name in new[] { "deselectSlotPack_", "onSelectSlotPack_" })
            {
                var pack = Get(party, name);
                var container = ((GameObject)Get(pack, "Container")).transform;
                container.SetParent(root, false);
                var slots = (System.Collections.Generic.List<Views.GameResidentUi.SpecialActionView.ActionSlotPanel>)Get(pack, "SlotList");
                slots.ForEach(s => Object.DestroyImmediate(s.gameObject));
                slots.Clear();
                for (var i = 0; i < 6; i++) slots.Add(Object.Instantiate(players[0], container));
            }
            ((Component)Get(party, "stickArrow_")).transform.SetParent(root, false);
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
            lines[1].raycastTarget = false; // blank art, as the first line
            Set(message, "showingSecond_", 0.5f);
            var states = States((UIPlayable)Get(message, "uiPlayable_"), "Open", "Close");
            states[0].length = 0f;
            states[0].onAnimationEnd.AddListener(() => panel.SetActive(true));
            states[1].onAnimationEnd.AddListener(() => panel.SetActive(false));
            // The common message (its MessageDialogue: the text and the icon on a panel), that its Open state shows (at once)
            // and its Close state hides (in 0.25 s), once its seconds have run.
            var dialogue = (MessageDialogue)Get(view.GetComponent<ShowMessageView>(), "messageDialogue_");
            var dialoguePanel = Child(dialogue.gameObject, "Panel", typeof(RectTransform));
            foreach (var part in new[] { "messageText_", "icon_" }) ((Component)Get(dialogue, part)).transform.SetParent(dialoguePanel.transform, false);
            var dialogueStates = States((UIPlayable)typeof(BaseMessageDialogue).GetField("uiPlayable_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialogue), "Open", "Close");
            dialogueStates[0].length = 0f;
            dialogueStates[0].onAnimationEnd.AddListener(() => dialoguePanel.SetActive(true));
            dialogueStates[1].onAnimationEnd.AddListener(() => dialoguePanel.SetActive(false));
            return view;
        });
        // A right-hand message (a got item, a casual talk line) is held 3 s of game time, then goes back to its pool; its count
        // shows in its count group (hidden for none).
        RenriRia.AddressableAssets.Addressables.Prepare<RightMessage>(m =>
        {
            Set(m, "displayFrame_", 180);
            ((Component)Get(m, "countText_")).transform.SetParent(((GameObject)Get(m, "countGroup_")).transform, false);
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
        // The camera events that a campfire, scenarios, a door and a view spot play ("Camera/<setting>"): a point the event camera
        // looks at from where the game camera is, until the caller cancels it (CameraEventPointAction with its info). The
        // campfire's eating zoom closes in on the fire (a FOV of 25 against the lens's 40).
        foreach (var key in new[] { "Camera/013_CampFocus", "Camera/020_CampEatingFocus", "Camera/011_PlayScenario", "Camera/019_ScenarioCommand", "Camera/004_DoorOpenFocus", "Camera/014_WindowLookAtPoint" })
            RenriRia.AddressableAssets.Addressables.Register(key, () =>
            {
                var point = RenriRia.AddressableAssets.Addressables.Blank(key);
                var info = point.AddComponent<Quabetro.CameraSystem.CameraEventPointInfo>();
                (info.CancelByCalling, info.UseFov, info.PointCameraFov) = (true, key.Contains("Eating"), 25f);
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
        // Its canvas answers the pointer too (the camera adjuster, a debug panel the game puts on it, takes clicks).
        browser.AddComponent<UnityEngine.UI.GraphicRaycaster>();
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
        // The graphs keep the figures' radius (their agents' and push boxes', 0.3 m) from the ground's edges.
        astar.GetComponent<AstarPath>().data.graphs = new[] { "PlayerNavmesh", "NpcNavmesh" }.Select(n => new Pathfinding.RecastGraph { name = n, characterRadius = 0.3f }).ToArray();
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
        // the camera events' camera (CameraEventPointAction), with the offset an event point sets
        Add<Cinemachine.CinemachineVirtualCamera>(driver.gameObject, "OnEvent").gameObject.AddComponent<Cinemachine.CinemachineCameraOffset>();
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
        // Its canvas answers the pointer (the input module's clicks, the figure debug menu's RaycastAll), as a scene's canvas does with its raycaster.
        residentUi.AddComponent<UnityEngine.UI.GraphicRaycaster>();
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
            // Its cells (sprite quads) lie on the ground, and it holds the player's icon (an explorer of the fog), which it takes
            // for the player once he is made (no player before: the fog around him clears within 3 m).
            uiMap_.Container.localRotation = Quaternion.Euler(90f, 0f, 0f);
            var icon = Child(uiMap_.gameObject, "PlayerIcon", typeof(Quabetro.MiniMap.UiMapIcon), typeof(FogOfWarExplorer));
            Set(icon.GetComponent<Quabetro.MiniMap.UiMapIcon>(), "markType_", Quabetro.MiniMap.UiMapMarkType.Player);
            (icon.GetComponent<FogOfWarExplorer>().radius, uiMap_.Range) = (3f, 3);
            Set(uiMap_, "<player_>k__BackingField", null);
        }
        generator.UiMap = uiMap_;
        board.GetComponent<GameSceneInstaller>().GameBoard = board.GetComponent<GameBoard>();
        Set(residentUi.GetComponent<ResidentUiSystem>(), "selfCamera_", Add<Camera>(residentUi, "UiCamera"));
        Set(residentUi.GetComponent<ResidentUiSystem>(), "canvasGroup_", residentUi.GetComponent<CanvasGroup>());
        Set(residentUi.GetComponent<ResidentUiSystem>(), "canvas_", residentUi.GetComponent<Canvas>());
        // The build's commit id, on the resident UI, in its lower right corner: placed once the overlay covers the screen
        // (the stand-in canvas takes the screen's size when enabled, and its children keep their places, not their anchors).
        residentUi.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        var commitId = Child(residentUi, "CommitId", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
        var commitRect = (RectTransform)commitId.transform;
        (commitRect.anchorMin, commitRect.anchorMax, commitRect.pivot, commitRect.sizeDelta, commitRect.anchoredPosition) = (Vector2.right, Vector2.right, Vector2.right, new Vector2(600f, 30f), Vector2.zero);
        Set(commitId.AddComponent<CommitId>(), "commitId_", commitId.GetComponent<TMPro.TextMeshProUGUI>());
        Set(canvasLog.GetComponent<CanvasLog>(), "original_", new RenriRia.AddressableAssets.Addressables().Load<GameObject>("CanvasLogText"));

        var scene = services.Concat(new[] { manager, board, camera, mapCamera, residentUi, canvasLog, input, scenario }).ToList();
        // Zenject's SceneContext injects the scene before anything in it wakes.
        board.GetComponent<Zenject.SceneContext>().Run();
        foreach (var go in scene) go.SetActive(true);
    }

    /// <summary>
    /// A figure's model ("Figure/&lt;model&gt;"; no art is shipped), built inactive as a prefab asset is: the body (Rigidbody
    /// moved by FigureMover, the path agent, the animator), the push box "[Body]PushBox" that sensors find, and the
    /// handlers that move the figure, search around it (on its child "SearchArea", where the debug menu finds the search
    /// sensor), act on gimmicks, enter trigger areas, create and paint its effects and bend its spine under a hitback; components: what else the model carries.
    /// </summary>
    public static GameObject FigureModel(string name, params Type[] components)
    {
        var go = new GameObject(name) { tag = LayerTagPack.FIGURE_TAG };
        go.SetActive(false);
        go.AddComponent<Rigidbody>().useGravity = false;
        foreach (var c in new[] { typeof(Pathfinding.RichAI), typeof(Animator), typeof(FigureMover), typeof(FigureInteractionSensor), typeof(FigureActGimmick), typeof(FigureAreaEventInvoker), typeof(FigureEffectCreator), typeof(FigureMaterialPainter), typeof(FigureDamageTilt) }.Concat(components))
            go.AddComponent(c);
        Child(go, "SearchArea", typeof(FigureSearchSensor));
        go.AddComponent<MaterialPainter>();
        go.AddComponent<Pathfinding.AIDestinationSetter>(); // gives the path agent the mover's destination (FigureMover.SetDestination)
        go.AddComponent<FigureWarpMove>(); // moves the figure when it is warped (a retry at camp, a scenario)
        go.AddComponent<FigureSoundEffect>(); // plays its voices and sound effects
        go.AddComponent<FigureShortEvent>(); // plays its short events (timelines)
        // The loader's UI placeholders it carries: its debug overlay's text (FigureDebugInfo), damage numbers from a text
        // pool (FigureMessageView) and emoticons from an emote pool (FigureEmoteView).
        foreach (var view in new[] { "Ui/FigureDebugInfo", "Ui/FigureMessageView", "Ui/FigureEmoteView" })
            RenriRia.AddressableAssets.Addressables.Blank(view).transform.SetParent(go.transform, false);
        go.AddComponent<AimingPartsInfo>(); // where others aim at it (its root: no aiming spots)
        // Where the short event "CombatFinisher" sets the one who plays it on this figure: a point a step in front of it.
        var finisher = Child(go, "CombatFinisher");
        (finisher.tag, finisher.transform.localPosition) = ("PartsPoint", Vector3.forward);
        Child(go, "Body", typeof(MeshFilter), typeof(MeshRenderer)); // the mesh its painter paints
        // The avatar's parts: the body's centre, the spine and the head.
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
            new CharacterSystem.AvatarPartsInfo.PartsInfo { Type = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Spine1, Transform = point(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Spine1, 1.2f) },
        };
        go.transform.Find("Spine1").gameObject.AddComponent<AnimatedBone>(); // posed by its animation, under the bend
        var box = Child(go, "[Body]PushBox", typeof(CapsuleCollider));
        box.tag = LayerTagPack.FIGURE_TAG;
        box.layer = LayerMask.NameToLayer("PushBox");
        var capsule = box.GetComponent<CapsuleCollider>();
        (capsule.radius, capsule.height, capsule.center) = (0.3f, 1.8f, new Vector3(0f, 0.9f, 0f));
        CombatParts(go, point(CharacterSystem.AvatarPartsInfo.AvatarPartsType.RightWeaponRoot, 1f));
        return go;
    }

    /// <summary>
    /// The slime king's parts: a crown on its head that a break of its body (FigureBodyPartsInfo "SlimeKing") knocks off and that
    /// it picks up again (DropPartsModule: key "Crown", dropped as "FigureParts/SlimeKingCrown"), and its jelly (shown while
    /// whole), which bursts into three fragments that fly up when the crown falls and come back onto their places on the
    /// body when it is picked up (FragmentController, active while they are out). The frame events of its animations
    /// "Action.CrownFall" (CombatCrownFall, the break's reaction) and "Action.CrownPickUp" (CombatCrownPickUp, its tree plays it
    /// at the dropped crown) set these off, as "Action.Slash" starts the sword's trail.
    /// </summary>
    static GameObject SlimeKing(GameObject model)
    {
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var crown = Child(model.GetComponent<CharacterSystem.AvatarPartsInfo>().PartsInfos.Single(p => p.Type == CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head).Transform.gameObject, "Crown", typeof(DropPartsModule));
        var drop = crown.GetComponent<DropPartsModule>();
        Set(drop, "dropPartsName_", "SlimeKingCrown");
        var option = Activator.CreateInstance(typeof(DropPartsModule).GetNestedType("DropOption", flags));
        option.GetType().GetField("Key").SetValue(option, "Crown");
        option.GetType().GetField("BlowAwayMultiplier_").SetValue(option, 1f);
        option.GetType().GetField("LocalVelocity").SetValue(option, new Vector3(0f, 2f, -2f));
        var options = (System.Collections.IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(option.GetType()));
        options.Add(option);
        Set(drop, "dropOptions_", options);

        var jelly = Child(model, "Jelly", typeof(MeshFilter), typeof(MeshRenderer));
        var fragments = Child(model, "Fragments");
        fragments.SetActive(false);
        var controller = fragments.AddComponent<Views.Physics.Fragment.FragmentController>();
        var infos = new System.Collections.Generic.List<Views.Physics.Fragment.FragmentInfo>();
        foreach (var at in new[] { new Vector3(0.3f, 0.5f, 0f), new Vector3(-0.3f, 0.5f, 0f), new Vector3(0f, 0.9f, 0f) })
        {
            var place = Child(jelly, "Piece").transform;
            place.localPosition = at;
            var info = Add<Views.Physics.Fragment.FragmentInfo>(fragments, "Fragment");
            (info.transform.localPosition, info.PositionReference) = (at, place);
            info.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
            infos.Add(info);
        }
        Set(controller, "inactiveTargetOnSplit_", new System.Collections.Generic.List<GameObject> { jelly });
        Set(controller, "fragmentInfoList_", infos);
        // The burst ("Burst", the key of CrownFall's event): each fragment flies up at 2 m/s; the recovery moves them back in 20 frames.
        var velocity = new Views.Physics.Fragment.SplitProperty.SelectableProperty.FragmentVelocity();
        var up = Activator.CreateInstance(typeof(Views.Physics.Fragment.SplitProperty.SelectableProperty.FragmentVelocity).Assembly.GetType("Views.Physics.Fragment.SplitProperty.SelectableProperty.FixedVelocity"), true);
        Set(up, "value_", Vector3.up * 2f);
        Set(velocity, "fixedVelocity_", up);
        var keys = new Views.Physics.Fragment.SplitProperty.Setting.AnimationKeyPropertyCollection();
        Set(keys, "keyPropertyList_", new System.Collections.Generic.List<Views.Physics.Fragment.SplitProperty.Setting.AnimationKeyProperty> { new() { Key = "Burst", Velocity = velocity } });
        var split = new Views.Physics.Fragment.SplitProcess();
        Set(split, "animationKeyPropertyCollection_", keys);
        Set(controller, "splitProcess_", split);
        var back = new Views.Physics.Fragment.RecoveryProperty.AllRecoveryPropertyFactory { MoveFrameSetting = new Common.MultiAttributeValue.MultiAttributeIntFactory() };
        Set(back.MoveFrameSetting, "fixInt_", Activator.CreateInstance(typeof(Common.MultiAttributeValue.MultiAttributeIntFactory).Assembly.GetType("Common.MultiAttributeValue.FixInt"), 20));
        var recovery = new Views.Physics.Fragment.RecoveryProcess();
        Set(recovery, "recoveryPropertyFactory_", back);
        Set(controller, "recoveryProcess_", recovery);

        AnimationFrameEvent part(int frame, AnimationFrameEvent.EventType type) =>
            new() { Frame = frame, Event = type, Key = "Crown", Option = new() { Parts = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Head } };
        var fall = ScriptableObject.CreateInstance<ActionEventStateMachineBehaviour>();
        fall.FrameEvents = new() { new() { Frame = 5, Event = AnimationFrameEvent.EventType.FragmentPlay, Key = "Burst" }, part(5, AnimationFrameEvent.EventType.DropParts) };
        var pickUp = ScriptableObject.CreateInstance<ActionEventStateMachineBehaviour>();
        pickUp.FrameEvents = new() { new() { Frame = 20, Event = AnimationFrameEvent.EventType.FragmentRecovery }, part(20, AnimationFrameEvent.EventType.PickUpParts) };
        var controllerAsset = model.GetComponent<Animator>().runtimeAnimatorController;
        controllerAsset.AddBehaviour(fall, 0, "Action.CrownFall");
        controllerAsset.AddBehaviour(pickUp, 0, "Action.CrownPickUp");
        model.GetComponent<Animator>().runtimeAnimatorController = controllerAsset; // the animator takes them up
        return model;
    }

    /// <summary>The AI's debug name label over a model's head (Behavior Designer's NameLabel): a label on a world-space canvas.</summary>
    static GameObject NameLabel(GameObject model)
    {
        var label = Child(model, "NameLabel", typeof(RectTransform), typeof(Canvas), typeof(TMPro.TextMeshProUGUI));
        label.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        label.transform.localPosition = new Vector3(0f, 2f, 0f);
        Set(label.AddComponent<Quabetro.BehaviorDesigner.Debug.NameLabel>(), "label_", label.GetComponent<TMPro.TextMeshProUGUI>());
        return model;
    }

    /// <summary>
    /// A figure model's combat parts: the body's hurt box "[Body]HurtBox" under the model root (AvatarPartsInfo.ModelRoot)
    /// that hit boxes and range skills hit (FigureHurtBox), the hit boxes (FigureHitBox), the hit effects
    /// (FigureSkillHitEffect) and the weapon, which FigureEquipment loads ("Equipment/&lt;model&gt;") onto the RightWeaponRoot part.
    /// </summary>
    static void CombatParts(GameObject go, Transform weaponRoot)
    {
        foreach (var c in new[] { typeof(FigureHurtBox), typeof(FigureHitBox), typeof(FigureSkillHitEffect), typeof(FigureEquipment) })
            go.AddComponent(c);
        // The animator's handler, which ends an emote once played (a gimmick's act, e.g. a chest's trap, waits for that).
        go.AddComponent<FigureAnimator>();
        // The animator's controller: the layers CharacterAnimator plays on, and on the state "Action.Slash" (CombatSlash's
        // animation) the frame events that start the sword's trail at frame 4 and end it at frame 14, as its hit box.
        var slash = ScriptableObject.CreateInstance<ActionEventStateMachineBehaviour>();
        slash.FrameEvents = new() { new() { Frame = 4, Event = AnimationFrameEvent.EventType.StartByWeaponTrail }, new() { Frame = 14, Event = AnimationFrameEvent.EventType.EndByWeaponTrail } };
        var controller = new RuntimeAnimatorController { layers = new[] { CharacterSystem.CharacterAnimator.BASE_LAYER, CharacterSystem.CharacterAnimator.UPPER_BODY_LAYER } };
        controller.AddBehaviour(slash, 0, "Action.Slash");
        // The base layer's transition data (AnimatorTransitionsData; its row names the layer), by which an emote has ended once
        // the state the figure plays has played through (a door's push, then idle).
        var transitions = ScriptableObject.CreateInstance<AnimatorTransitionsData>();
        transitions.TransitionDataAsset = ScriptableObject.CreateInstance<TransitionDataAsset>();
        transitions.TransitionDataAsset.TransitionDatas.Add(new TransitionData(CharacterSystem.CharacterAnimator.BASE_LAYER, "", 0, "", 0));
        controller.AddBehaviour(transitions);
        go.GetComponent<Animator>().runtimeAnimatorController = controller;
        var avatar = go.GetComponent<CharacterSystem.AvatarPartsInfo>();
        avatar.ModelRoot = go.transform.Find("Body");
        avatar.PartsInfos = avatar.PartsInfos.Append(new CharacterSystem.AvatarPartsInfo.PartsInfo { Type = CharacterSystem.AvatarPartsInfo.AvatarPartsType.RightWeaponRoot, Transform = weaponRoot }).ToArray();
        var hurt = Child(avatar.ModelRoot.gameObject, "[Body]HurtBox", typeof(CapsuleCollider));
        (hurt.tag, hurt.layer) = (LayerTagPack.HURT_BOX_TAG, LayerMask.NameToLayer("HurtBox"));
        var capsule = hurt.GetComponent<CapsuleCollider>();
        (capsule.radius, capsule.height, capsule.center) = (0.4f, 1.8f, new Vector3(0f, 0.9f, 0f));
    }

    /// <summary>
    /// What the fights load (no art is shipped): the sword, the fire bolt, the traps a chest holds, the palette's barrel and
    /// the hit effects.
    /// </summary>
    static void CombatPrefabs(Palette palette)
    {
        // The short sword (EquipmentParam 8003's model "Sword"): the weapon with its trail's spawner (the blade's tip and
        // base, the slash material) and its hit box "[Weapon]HitBox", a box reaching 1.6 m ahead of the hand, off until a slash.
        RenriRia.AddressableAssets.Addressables.Register("Equipment/Sword", () =>
        {
            var sword = new GameObject("Sword", typeof(Weapon));
            var trail = sword.AddComponent<SlashSpawner>();
            (trail.TopPointer, trail.BottomPointer) = (Child(sword, "Top").transform, Child(sword, "Bottom").transform);
            trail.TopPointer.localPosition = new Vector3(0f, 0f, 1f);
            trail.SlashMaterial = new Material(Shader.Find("Quabetro/Effects/Weapon/Slash"));
            var hit = Child(sword, "[Weapon]HitBox", typeof(BoxCollider));
            hit.tag = LayerTagPack.HIT_BOX_TAG;
            var box = hit.GetComponent<BoxCollider>();
            (box.isTrigger, box.center, box.size) = (true, new Vector3(0f, 0f, 0.8f), new Vector3(0.8f, 1.4f, 1.6f));
            return sword;
        });
        // The fire bolt ("RangeSkillPrefab/FireBolt", fired by a figure's RangeSkill event or a RangeSkillCreator): a trigger
        // sphere tagged HitBox whose node graph (RangeSkillEx.EngineBuildInfo, as ProjectileRangeSkill.GetBuildInfo builds
        // one) flies it forward at 10 m/s, then stops and releases it at its first hit or at a wall. Each bolt is built anew,
        // its graph pointing at itself. The dragon's falling rock ("RangeSkillPrefab/FallingRock") flies as the bolt, and stops
        // at the ground.
        foreach (var (name, end) in new[] { ("FireBolt", "MapWall"), ("FallingRock", "MapGround") })
        RenriRia.AddressableAssets.Addressables.Register("RangeSkillPrefab/" + name, () =>
        {
            var bolt = new GameObject(name) { tag = LayerTagPack.HIT_BOX_TAG };
            bolt.SetActive(false);
            bolt.transform.position = Vector3.up; // a figure's bolt flies 1 m above its feet (FigureHitBox adds the prefab's offset)
            var sphere = bolt.AddComponent<SphereCollider>();
            (sphere.isTrigger, sphere.radius) = (true, 0.3f);
            var release = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.ReleaseGameObjectInfo { Target = new System.Collections.Generic.List<GameObject> { bolt } };
            var stop = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.MoveInfo { Speed = 0f };
            var off = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.SetColliderEnableInfo { AllHitBox = true, Enable = false };
            var flying = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder.EngineBuilder.NodeInfo("Flying", new()
            {
                new(new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.SkillCountInfo { Count = 1 }, stop, off, release) { PathName = "Hit" },
                new(new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.ColliderHitInfo { HitTargetTag = end }, stop, off, release) { PathName = "Wall" },
            });
            var start = new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder.EngineBuilder.NodeInfo("Start", new()
            {
                new(new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition.NoneConditionInfo(),
                    new Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process.MoveInfo { Speed = 10f }) { PathName = "Fly" },
            }, new() { ElementInfo = flying });
            bolt.AddComponent<Views.ActionSkill.ActionSkill.RangeSkillModule.RangeSkillEx>().EngineBuildInfo = new(new() { ElementInfo = start });
            return bolt;
        });
        // A chest's trap "BoltTrap" (Tiled Treasure's Trap): opening the chest fires a fire bolt of "CombatBoltTrap" from 1 m
        // above it, along its front, at the one who opened it (RangeSkillCreator, the trap's creator).
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/BoltTrap", () =>
        {
            var trap = new GameObject("BoltTrap");
            trap.SetActive(false);
            var creator = trap.AddComponent<RangeSkillCreator>();
            (creator.ActionSkillId, creator.SkillPrefabName, creator.FireWhenCreated, creator.ActiveFrame) = ("CombatBoltTrap", "FireBolt", false, 120);
            creator.SkillRoot = Child(trap, "SkillRoot").transform;
            creator.SkillRoot.localPosition = Vector3.up;
            trap.AddComponent<Trap>();
            trap.SetActive(true);
            return trap;
        });
        // A chest's trap "TeleportTrap": opening the chest shows its sign and opens its area (a 3 m trigger sphere on the
        // PushBoxOnly layer, where figures' areas are found) for a moment; the player inside is sent to the chest's MovePoint.
        RenriRia.AddressableAssets.Addressables.Register("Map/Object/TeleportTrap", () =>
        {
            var trap = new GameObject("TeleportTrap") { layer = LayerMask.NameToLayer("PushBoxOnly") };
            trap.SetActive(false);
            var area = trap.AddComponent<SphereCollider>();
            (area.isTrigger, area.radius, area.enabled) = (true, 3f, false);
            var teleport = trap.AddComponent<TeleportTrap>();
            Set(teleport, "collider_", area);
            Set(teleport, "effect_", "CombatTeleportSign");
            trap.AddComponent<Trap>();
            trap.SetActive(true);
            return trap;
        });
        RenriRia.AddressableAssets.Addressables.Register("EffectPrefab/CombatTeleportSign", () => RenriRia.AddressableAssets.Addressables.Blank("EffectPrefab/CombatTeleportSign", typeof(SimpleAutoDestroyEffect)));
        // A blow's hit effect (the slimes' FigureAvatar.DamagedEffect) ends by itself, a quarter second after it shows.
        RenriRia.AddressableAssets.Addressables.Register("EffectPrefab/CombatHitSpark", () =>
        {
            var spark = RenriRia.AddressableAssets.Addressables.Blank("EffectPrefab/CombatHitSpark", typeof(SimpleAutoDestroyEffect));
            (spark.GetComponent<SimpleAutoDestroyEffect>().UseDestroyAfterSeconds, spark.GetComponent<SimpleAutoDestroyEffect>().DestroyAfterSeconds) = (true, 0.25f);
            return spark;
        });
        // A turret (Tiled PrefabAnchor "Map/Prefab/BoltTurret", turned by its RotateOffset): a RangeSkillCreator that fires a fire
        // bolt of "CombatBoltTrap" from 1 m above its anchor along its front every 2 s (RepeatFrame), from the map's start.
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/BoltTurret", () =>
        {
            var turret = new GameObject("BoltTurret");
            turret.SetActive(false);
            var creator = turret.AddComponent<RangeSkillCreator>();
            (creator.ActionSkillId, creator.SkillPrefabName, creator.RepeatFrame, creator.ActiveFrame) = ("CombatBoltTrap", "FireBolt", 120, 120);
            creator.SkillRoot = Child(turret, "SkillRoot").transform;
            creator.SkillRoot.localPosition = Vector3.up;
            // The anchor marks the cell's corner (turned west, the turret stands a cell west of its anchor's cell).
            CornerAnchor(turret);
            turret.SetActive(true);
            return turret;
        });
        // The dragon's falling rocks (Tiled PrefabAnchor "Map/Prefab/DragonFallRockTrap"): rocks hanging 4 m over the anchor's
        // cell (the dummy it hides once they fall), a RangeSkillCreator that drops a rock of "CombatFallingRock" from there, and
        // the cell's event trigger (on the PushBoxOnly layer, where figures' areas are found) that sets the trap off when the
        // player steps in, once.
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/DragonFallRockTrap", () =>
        {
            var trap = new GameObject("DragonFallRockTrap");
            trap.SetActive(false);
            var rocks = trap.AddComponent<DragonFallRockTrap>();
            var drop = Add<RangeSkillCreator>(trap, "RockDrop");
            (drop.ActionSkillId, drop.SkillPrefabName, drop.FireWhenCreated, drop.ActiveFrame) = ("CombatFallingRock", "FallingRock", false, 60);
            drop.SkillRoot = Child(drop.gameObject, "SkillRoot").transform;
            (drop.SkillRoot.localPosition, drop.SkillRoot.localRotation) = (new Vector3(0f, 4f, 0f), Quaternion.Euler(90f, 0f, 0f)); // its front points down
            Set(rocks, "fallRockTrap_", drop);
            var hanging = Child(trap, "HangingRocks");
            hanging.transform.localPosition = drop.SkillRoot.localPosition;
            Set(rocks, "dummyObj_", hanging);
            var trigger = Child(trap, "Trigger", typeof(BoxCollider));
            var cell = trigger.GetComponent<BoxCollider>();
            (cell.isTrigger, cell.center, trigger.layer) = (true, new Vector3(0f, 0.5f, 0f), LayerMask.NameToLayer("PushBoxOnly"));
            var events = trigger.AddComponent<Quabetro.Dungeon.EventTrigger>();
            (events.EventName, events.OneShot, events.Targets) = ("FallRock", true, new System.Collections.Generic.List<GameObject> { trap });
            Set(events, "collider_", cell);
            CornerAnchor(trap);
            trap.SetActive(true);
            return trap;
        });
        // The dragon's pitfall (Tiled PrefabAnchor "Map/Prefab/DragonPitfallTrap", over a pit): a breakable (weighed on its
        // Rigidbody) of ground a metre square over the pit, with its hurt box, which the trap breaks once it has set the red
        // dragon (100038) on it, the pit's death zone, and its dragon trigger, a strip 9 m long across the anchor's row (on the PushBoxOnly layer),
        // that acts the trap when the dragon steps in and then goes (its events: a persistent call that sets it inactive).
        // Nothing else acts it (its interaction is the automatic one, with no area).
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/DragonPitfallTrap", () =>
        {
            var trap = new GameObject("DragonPitfallTrap");
            trap.SetActive(false);
            var pitfall = trap.AddComponent<DragonPitfallTrap>();
            pitfall.InteractionType = InteractionEntity.Type.AutoActGimmick;
            var ground = RenriRia.AddressableAssets.Addressables.Blank("Map/Object/BreakableObject");
            ground.transform.SetParent(trap.transform, false);
            ground.AddComponent<Rigidbody>().isKinematic = true;
            Ground(Child(ground, "Ground"), 1f);
            HurtBox(ground, 1f);
            Set(pitfall, "breakableObject_", ground.GetComponent<BreakableObject>());
            DeathZone(trap, 1f);
            var area = Child(trap, "DragonArea", typeof(BoxCollider));
            var strip = area.GetComponent<BoxCollider>();
            (strip.isTrigger, strip.center, strip.size, area.layer) = (true, new Vector3(0f, 0.5f, 0f), new Vector3(9f, 1f, 1f), LayerMask.NameToLayer("PushBoxOnly"));
            Set(area.AddComponent<DragonEventTrigger>(), "baseGimmick_", pitfall);
            var once = new UnityEngine.Events.UnityEvent();
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(once, area.SetActive, false);
            Set(area.GetComponent<DragonEventTrigger>(), "events_", once);
            typeof(Quabetro.Dungeon.EventTrigger).GetField("collider_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(area.GetComponent<DragonEventTrigger>(), strip);
            CornerAnchor(trap);
            trap.SetActive(true);
            return trap;
        });
        // The palette's dragon portcullis (a Tiled door of variant 2; the placeholder carries its DragonPortcullis): a shutter
        // along the 2 m door, 3 m high, that starts raised (at its end point, 3 m up) and that each act lowers to its start
        // point or raises again, a metre a second; an event trigger that targets the door (Tiled EventTrigger's Target1) acts
        // it. Its looks (its ExtraProcessHelper's processes) are art. It stands on a floor of its length (the door cells hold no
        // floor tile), which the shutter cuts out of the navmesh once down (a NavmeshCut on it, a metre high about it): walked
        // under while it is up, not once it is down.
        var portcullis = palette.DragonPortcullis.GetComponent<DragonPortcullis>();
        portcullis.InteractionType = InteractionEntity.Type.AutoActGimmick;
        var shutter = ((GameObject)Get(portcullis, "shutterObj_")).AddComponent<BoxCollider>();
        (shutter.center, shutter.size, shutter.tag) = (new Vector3(0f, 1.5f, 0f), new Vector3(0.2f, 3f, 2f), "MapWall"); // along the door
        ((Transform)Get(portcullis, "endPoint_")).localPosition = Vector3.up * 3f;
        var underneath = Child(palette.DragonPortcullis, "Ground");
        Ground(underneath, 1f);
        underneath.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
        Add<Pathfinding.NavmeshCut>(shutter.gameObject, "Cut").rectangleSize = new Vector2(1f, 2f);
        // The palette's barrel (Tiled Barrel): a breakable (BreakableObject, weighed on its Rigidbody) whose hurt box, a 1 m
        // cube, breaks at the first blow of a hit box, dropping what its Tiled item lot says.
        var barrel = RenriRia.AddressableAssets.Addressables.Blank("Map/Object/BreakableObject");
        barrel.AddComponent<Rigidbody>().isKinematic = true;
        var hurt = Child(barrel, "HurtBox", typeof(BoxCollider));
        hurt.tag = LayerTagPack.HURT_BOX_TAG;
        hurt.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        palette.Barrels[0] = barrel;
        // The palette's event trigger (Tiled EventTrigger): a 1 m cell on the PushBoxOnly layer, where figures' areas are found,
        // that runs its event (EventListerner) when the player steps in; it has no targets of its own.
        var eventTrigger = RenriRia.AddressableAssets.Addressables.Blank("Map/Object/EventTrigger");
        var trigger = eventTrigger.GetComponent<Quabetro.Dungeon.EventTrigger>();
        Object.DestroyImmediate(((Collider)Get(trigger, "collider_")).gameObject);
        trigger.Targets.ForEach(Object.DestroyImmediate);
        trigger.Targets.Clear();
        var cell = eventTrigger.AddComponent<BoxCollider>();
        (cell.isTrigger, cell.center, eventTrigger.layer) = (true, new Vector3(0f, 0.5f, 0f), LayerMask.NameToLayer("PushBoxOnly"));
        Set(trigger, "collider_", cell);
        palette.EventTriggers[0] = eventTrigger;
        // A blow's ground decal (EffectAdditionalGround "CombatHitSpark" on a floor): a decal (EasyDecal) that
        // EasyDecalShaderController fades out over a second.
        RenriRia.AddressableAssets.Addressables.Register("EffectPrefab/CombatSlashDecal", () =>
        {
            var decal = new GameObject("CombatSlashDecal");
            decal.SetActive(false);
            Child(decal, "Decal", typeof(ch.sycoforge.Decal.EasyDecal), typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("EasyDecal/Unlit"));
            var fade = decal.AddComponent<EasyDecalShaderController>();
            Set(fade, "controlFloatShaderValue", "_Fade");
            Set(fade, "fadeCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
            Set(fade, "disappearCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)));
            return decal;
        });
    }

    /// <summary>
    /// The map objects the player acts on beyond the chests and traps (content/tmx: floor 3's door; floor 4's start room the
    /// lever and its brazier, the jump ramp and the view spot; floor 5's start room the shaft, the hermit, the crack and the
    /// alarms), each answering its interaction (MapObject_InteractionInfo) at its interaction point.
    /// </summary>
    static void MapObjects(Palette palette)
    {
        // Floor 3's door (the palette's Door8m): a door (DoorGimmick, on a child facing across it, east) that answers "OpenDoor" 2 m
        // north of its centre (clear of the gallery's climbable step by its south half), 1 m up. Opened, it sets the one who
        // opened it on his side's stand position (1.5 m off its centre, facing it), plays its camera event
        // ("Camera/004_DoorOpenFocus"), walks him 3 m, through it, and gives the camera back once he is 2 m from its centre.
        var door = Add<DoorGimmick>(palette.Door8m, "Door");
        door.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        (door.InteractionType, door.WalkingDistanceByAfterOpenDoor, door.CallBackCameraWhenOutofDistance) = (InteractionEntity.Type.OpenDoor, 3f, 2f);
        InteractionPoint(door, new Vector3(-2f, 1f, 0f)); // the child faces east: its -x is north
        (door.FrontStandPosition, door.BackStandPosition) = (Child(door.gameObject, "Front").transform, Child(door.gameObject, "Back").transform);
        (door.FrontStandPosition.localPosition, door.BackStandPosition.localPosition) = (Vector3.forward * 1.5f, Vector3.back * 1.5f);
        // Its events (persistent calls, as the inspector sets them): opened, its doorway's cut goes (the doorway is walkable both
        // ways); shut, it comes back.
        var doorway = palette.Door8m.transform.Find("Doorway").gameObject;
        foreach (var (field, cut) in new[] { ("onOpen_", false), ("onClose_", true) })
        {
            var done = new UnityEngine.Events.UnityEvent();
            UnityEditor.Events.UnityEventTools.AddBoolPersistentListener(done, doorway.SetActive, cut);
            Set(door, field, done);
        }
        // The lever (Tiled InteractSwitch; its Group links what it drives): pulled or pushed again each time ("ActGimmick"), the
        // player standing a metre before it; it switches its workers. The brazier it drives (Tiled Brazier) is a light
        // (LightGimmick: its light and its fire's particles), put out as the game starts and lit or put out by the lever.
        var lever = palette.InteractSwitch.AddComponent<Quabetro.Dungeon.LeverSwitchGimmick>();
        (lever.InteractionType, lever.OneShot) = (InteractionEntity.Type.ActGimmick, false);
        InteractionPoint(lever, Vector3.up);
        Set(lever, "interacterPoint_", Child(palette.InteractSwitch, "InteracterPoint"));
        ((GameObject)Get(lever, "interacterPoint_")).transform.localPosition = Vector3.back;
        Set(lever, "animator_", palette.InteractSwitch.AddComponent<Animator>());
        var brazier = palette.Brazier[0].AddComponent<Quabetro.Dungeon.LightGimmick>();
        Set(brazier, "light_", Add<Light>(brazier.gameObject, "Light"));
        Set(brazier, "particleSystem_", Add<ParticleSystem>(brazier.gameObject, "Fire"));
        // The jump ramp (Tiled JumpRamp): "JumpMove" jumps the player ("Jumphigh") to its point, 3 m ahead of it.
        var ramp = palette.JumpRamp.AddComponent<Quabetro.Dungeon.MoveGimmick>();
        ramp.InteractionType = InteractionEntity.Type.JumpMove;
        InteractionPoint(ramp, Vector3.up * 0.5f);
        Set(ramp, "point_", Child(palette.JumpRamp, "Point").transform);
        ((Transform)Get(ramp, "point_")).localPosition = Vector3.forward * 3f;
        // The view spot (Tiled CameraViewSpot, which names its camera setting): "LookingRoom" turns the player to observing
        // (ObserveGimmick with its view spot staging and view port) and plays its camera event 8 m ahead of him until he
        // cancels (east).
        var spot = palette.CameraViewSpot[0];
        var observe = spot.AddComponent<Quabetro.Dungeon.ObserveGimmick>();
        observe.InteractionType = InteractionEntity.Type.LookingRoom;
        InteractionPoint(observe, Vector3.up);
        spot.AddComponent<ViewPortInfo>();
        (observe.ObjectParamSetting, observe.OnObserveParamSetting) = (new Quabetro.Dungeon.ObserveGimmick.ObjectParam(),
            new Quabetro.Dungeon.ObserveGimmick.OnObserveParam { ObserveGimmickStaging = spot.AddComponent<ObserveGimmickWithViewSpot>() });
        // The shaft (Tiled Teleporter, whose MovePoint is where it leads): "SpatialMove" sets the player a metre before its rim,
        // walks him over it and drops him 3 m down it (JumpOff), then, the screen black, sets him at its point; he kneels
        // and gets up. Its rim is its first collider (off while he goes).
        var shaft = palette.Teleporter[0];
        var rim = Child(shaft, "Rim", typeof(BoxCollider));
        rim.GetComponent<BoxCollider>().isTrigger = true;
        var jump = shaft.AddComponent<SpatialMoveGimmick>();
        (jump.InteractionType, jump.MoveMeans) = (InteractionEntity.Type.SpatialMove, SpatialMoveGimmick.MoveType.JumpOff);
        (jump.MoveAnimationName, jump.KneelingAnimationName, jump.EndAnimationName) = ("JumpOff", "Kneel", "Standup");
        InteractionPoint(jump, Vector3.up * 0.5f);
        (jump.StandPosition, jump.WarpStartingPosition, jump.FallPosition) = (Child(shaft, "Stand").transform, rim.transform, Child(shaft, "Fall").transform);
        (jump.StandPosition.localPosition, jump.FallPosition.localPosition) = (Vector3.back, new Vector3(0f, -3f, 0f));
        // The hermit (Tiled Npc, whose ActorInfo names its actor): "TalkToNpc" plays the actor's scenario (TalkGimmick), each
        // time he is talked to.
        var hermit = palette.Npcs[0].AddComponent<TalkGimmick>();
        (hermit.InteractionType, hermit.OneShot) = (InteractionEntity.Type.TalkToNpc, false);
        InteractionPoint(hermit, Vector3.up);
        // The crack (a crawlway, Tiled PrefabAnchor "Map/Prefab/Crack"): "Checking" does what its rows say (CustomGimmick's
        // extended data): a scrape, then the player is through it, 3 m on, facing on.
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/Crack", () =>
        {
            var crack = RenriRia.AddressableAssets.Addressables.Blank("Map/Prefab/Crack");
            CornerAnchor(crack);
            var custom = crack.AddComponent<CustomGimmick>();
            (custom.InteractionType, custom.OneShot) = (InteractionEntity.Type.Checking, false);
            InteractionPoint(custom, Vector3.up);
            var (to, on) = (Child(crack, "Through").transform, Child(crack, "On").transform);
            (to.localPosition, on.localPosition) = (Vector3.forward * 3f, Vector3.forward * 4f);
            ((System.Collections.Generic.List<GimmickExtendedData>)typeof(BaseGimmick).GetField("gimmickExtendedDataList_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(custom)).AddRange(new[]
            {
                new GimmickExtendedData { Type = GimmickExtendedData.EventType.PlaySoundWhenAct, SoundName = "202_IronboxOpen" },
                new GimmickExtendedData { Type = GimmickExtendedData.EventType.WarpPositionWhenAct, WarpPosition = new GimmickExtendedData.WarpPositionData { MovingPosition = to, DirPosition = on } },
            });
            return crack;
        });
        // The party alarm (Tiled AlarmToParty, PartyId n: the figures of Tiled GroupId n): stepping into it signals the key
        // "Alarm" to that party. The simple alarm (Tiled PrefabAnchor "Map/Prefab/SimpleAlarm") signals "Alarm" to the figures
        // it lists: floor 5's first placed figure (the second made, after the player), the party alarm's watchman. Each is a 1 m area.
        var party = palette.AlarmToParty.AddComponent<PartyAlarmTrap>();
        (party.SignalKey, party.TrapDistance) = ("Alarm", 1f);
        RenriRia.AddressableAssets.Addressables.Register("Map/Prefab/SimpleAlarm", () =>
        {
            var trap = RenriRia.AddressableAssets.Addressables.Blank("Map/Prefab/SimpleAlarm", typeof(SimpleAlarmTrap)).GetComponent<SimpleAlarmTrap>();
            CornerAnchor(trap.gameObject);
            (trap.SignalKey, trap.TrapDistance) = ("Alarm", 1f);
            trap.AlarmTargets.Add(2);
            return trap.gameObject;
        });
    }

    /// <summary>
    /// The behaviour trees of the thinking patterns (AiThinkingPatternTable), built from the game's tasks with the variables
    /// FigureAi sets (InitFigureAi, the Init* distances, MovePosition). A slime answers the alarm's signal key ("Alarm", the
    /// tactics command that sends it to where the alarm rang), picks up a crown it dropped, answers an alert (the player
    /// becomes its target), and walks up to its target, or to what it sees, and bites; an ally strikes the player's target,
    /// else follows the player, carries out the party plan, and answers "Alarm" (a scenario's AiSignal, an alarm in range)
    /// by running to where the signal points, then ends that instruction (EndTactics). Each tree
    /// first runs the debug tree (its task "DebugBehaviorTreeReference", which FigureAi keeps only while デバッグ用のAIツリー
    /// is on): the number keys of the debug control figure ("key1".."key0") make it act, each key a skill: a slash, its skill
    /// slot's skill, its item slot's item, a roll, a bite, a strike, a fire slash, a call for a slime, a last stand,
    /// invincibility. The pattern's debug tree ("&lt;pattern&gt;DebugTree", FigureAi.ChangeToDebugTree) answers the keys alone.
    /// </summary>
    static void Trees()
    {
        var keys = Node(new Selector(), new[] { "CombatSlash", "Control_UseSkillSlot", "Control_UseItemSlot", "Control_Roll", "CombatBite", "CombatStrike", "CombatFireSlash", "CombatCallSlime", "CombatLastStand", "DebugAddInvincible" }
            .Select((skill, i) => (Task)Node(new Sequence(), new HasReceivedEvent { eventName = $"key{(i + 1) % 10}" },
                new SequentialAction { AcceptNonTarget = true, ForceExecute = true, ActionSkillDatas = new[] { new ActionSkillData { ActionSkillId = skill, ForceFaceToTarget = false } } })).ToArray());
        var debugTree = ScriptableObject.CreateInstance<ExternalBehavior>();
        (debugTree.name, debugTree.BehaviorSource.RootTask) = ("DebugTree", keys);
        Task debug() => new BehaviorTreeReference { FriendlyName = "DebugBehaviorTreeReference", externalBehaviors = new[] { debugTree } };
        foreach (var pattern in new[] { "Slime", "Ally" }) Tree(pattern + "DebugTree", Node(new Selector(), debug(), new WaitFrame { Frame = 10 }));
        Task strike(string skill) => Node(new Sequence(),
            Node(new Selector(), new IsTargetInRange { Range = Shared<SharedFloat>("InitAttackableDistance") }, new ApproachAction { Target = ApproachAction.Targets.Target, IsHoming = true }),
            new SequentialAction { ActionSkillDatas = new[] { new ActionSkillData { ActionSkillId = skill } } },
            new WaitFrame { Frame = 30 });
        // It keeps its target, or takes what it sees, walks up to it and uses the skill.
        Task hunt(string skill) => Node(new Sequence(), Node(new Selector(), new IsTargeting(),
            new FindTargetAction { FindMode = FindTargetAction.FindingModes.Searched, IsReturnFailureWhenTargetNull = true }), strike(skill));
        var alarm = Node(new ActionInstructionSelector { Commands = new() { new Quabetro.Ai.Command { Name = "Alarm", Level = 1 } } },
            new MoveToPositionAction { Destination = Shared<SharedVector3>("MovePosition"), IsRun = true });
        // Its modes (the variable "Mode", which the figure debug menu's AIモード変更 sets: its selector's actions, each a tree
        // reference named by its mode): "Battle", what it does, and "Stay", standing by.
        Task mode(string name, Task body)
        {
            var tree = ScriptableObject.CreateInstance<ExternalBehavior>();
            (tree.name, tree.BehaviorSource.RootTask) = (name, body);
            return new BehaviorTreeReference { FriendlyName = name, externalBehaviors = new[] { tree } };
        }
        Tree("SlimeTree", Node(new Selector(), debug(), Node(new ActionSelector { Value = new SharedString { Name = "Mode", IsShared = true, Value = "Battle" }, Actions = new() { "Battle", "Stay" } },
            mode("Battle", Node(new Selector(),
            Node(new Sequence(), new HasReceivedTacticsInstructionEvent { eventName = "TacticsInstruction", ActionInstructionSelector = alarm }, alarm),
            // A dropped crown (the slime king's, DropPartsModule): it goes within reach of it (the crown stays where it came off,
            // up by the king's head: the stand-in's bodies do not fall) and picks it up.
            Node(new Sequence(), new IsDropPartExist { Key = "Crown" }, new ApproachAction { Target = ApproachAction.Targets.DropParts, Key = "Crown", EndReachedDis = 3.5f },
                new SequentialAction { ActionSkillDatas = new[] { new ActionSkillData { ActionSkillId = "CombatCrownPickUp" } } }),
            Node(new Sequence(), new HasReceivedEvent { eventName = "AlertSignal" }, new FindTargetAction { FindMode = FindTargetAction.FindingModes.Player }),
            hunt("CombatBite"),
            new WaitFrame { Frame = 10 })), mode("Stay", new WaitFrame { Frame = 10 }))));
        Task ally() => Node(new Selector(),
            Node(new Sequence(), new FindTargetAction { FindMode = FindTargetAction.FindingModes.PlayerTarget, IsReturnFailureWhenTargetNull = true }, strike("CombatStrike")),
            Node(new Sequence(), new FollowTarget { Target = FollowTarget.Targets.Player, NeedFollowDistance = 2f, WalkRange = 1f }, new WaitFrame { Frame = 10 }));
        Task boss(string skill) => Node(new Sequence(), new FindTargetAction { FindMode = FindTargetAction.FindingModes.Boss, IsReturnFailureWhenTargetNull = true }, strike(skill));
        // The party plan's branches, by the tactics command the plan gives (none; "CombatSlimeHunt", the plan set, to the
        // knight: he hunts the boss; "CombatSlimeHuntComplete", the plan fired, to the party: each strikes the boss with the
        // plan's blow, which ends the plan and so clears the command).
        Tree("AllyTree", Node(new Selector(), debug(), Node(new ActionInstructionSelector { Commands = new[] { "", "CombatSlimeHunt", "CombatSlimeHuntComplete", "Alarm" }.Select(n => new Quabetro.Ai.Command { Name = n, Level = 1 }).ToList() },
            ally(), Node(new Selector(), boss("CombatStrike"), ally()), boss("CombatSlimeHuntBlow"),
            Node(new Sequence(), new MoveToPositionAction { Destination = Shared<SharedVector3>("MovePosition"), IsRun = true }, new EndTactics()))));
        // The skill-set debug tree (FigureAi.ChangeToSkillSetDebugTree, the figure debug menu's スキルセードツリー): the debug
        // keys, else the figure walks up to its target, or to what it sees, and uses its skill slot's skill (スキル変更 sets it).
        Tree("SkillSetDebugTree", Node(new Selector(), debug(), hunt("Control_UseSkillSlot"), new WaitFrame { Frame = 10 }));
    }

    /// <summary>Registers "AiBehaviorTree/&lt;name&gt;": a tree repeating its body forever, with the variables FigureAi sets.</summary>
    static void Tree(string name, Task body)
    {
        var tree = ScriptableObject.CreateInstance<ExternalBehavior>();
        tree.name = name;
        tree.BehaviorSource.RootTask = Node(new Repeater { repeatForever = true }, body);
        tree.BehaviorSource.SetVariable(FigureAi.Name, new SharedFigureAi());
        foreach (var distance in new[] { "InitCloseDistance", "InitAttackableDistance", "InitLostTargetDistance", "InitWalkToTargetDistance" })
            tree.BehaviorSource.SetVariable(distance, new SharedFloat());
        tree.BehaviorSource.SetVariable("MovePosition", new SharedVector3());
        RenriRia.AddressableAssets.Addressables.Register("AiBehaviorTree/" + name, tree);
    }

    static T Node<T>(T parent, params Task[] children) where T : ParentTask
    {
        foreach (var child in children) parent.AddChild(child);
        return parent;
    }

    /// <summary>A task's field bound to the tree's variable of that name.</summary>
    static T Shared<T>(string name) where T : SharedVariable, new() => new T { Name = name, IsShared = true };

    /// <summary>
    /// The short event's timeline "ShortEvent/001_CombatFinisher" (ShortEventInfo "CombatFinisher"): an Owner and a Partner
    /// track; on the owner's, at 0.5 s the signal that hits the partner with the event's skill, at 1 s the one that ends the
    /// event for every figure in it. The signals are the assets FigureShortEvent's receiver loads ("ShortEvent/&lt;signal&gt;").
    /// </summary>
    static void ShortEvents()
    {
        UnityEngine.Timeline.SignalAsset signal(string name)
        {
            var asset = ScriptableObject.CreateInstance<UnityEngine.Timeline.SignalAsset>();
            asset.name = name;
            RenriRia.AddressableAssets.Addressables.Register("ShortEvent/" + name, asset);
            return asset;
        }
        var timeline = ScriptableObject.CreateInstance<UnityEngine.Timeline.TimelineAsset>();
        timeline.name = "001_CombatFinisher";
        var owner = timeline.CreateTrack<UnityEngine.Timeline.AnimationTrack>("Owner");
        owner.CreateMarker<UnityEngine.Timeline.SignalEmitter>(0.5).asset = signal("TakeSkillHitByPartner");
        owner.CreateMarker<UnityEngine.Timeline.SignalEmitter>(1.0).asset = signal("AllEventEnd");
        timeline.CreateTrack<UnityEngine.Timeline.AnimationTrack>("Partner");
        RenriRia.AddressableAssets.Addressables.Register("ShortEvent/" + timeline.name, timeline);
    }

    /// <summary>
    /// The dungeon theme of that name (a MapStage's DefaultGlobalVolume; no art is shipped), which the theme pass
    /// (ThemeManager.PrepareMapThemeData) loads by label: floor A laid with blank floor tiles that figures stand on
    /// (patterns: 0 the 1x1, 1 the 2x2 filler, the last the largest), and the link logic "Main" giving wall A a blank piece
    /// at every height for every wall shape and side count (a part's container "<shape letter><sides>_", e.g. "C1_"), a
    /// corner's, T's and cross's covering its arms.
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
        // A corner's (A, B), T's (D) and cross's (E) piece also covers the arm cells beside its centre that the theme pass
        // keeps for that part (CornerProcess, TRoadProcess, CrossProcess): unturned (its Rotation flag turns it) a corner's
        // arms point east and north, a T's west, north and east.
        GameObject armed(string name, params Vector3[] arms)
        {
            var piece = RenriRia.AddressableAssets.Addressables.Blank("Theme/" + name);
            foreach (var arm in arms)
            {
                var cell = Child(piece, "Arm", typeof(BoxCollider));
                cell.transform.localPosition = arm;
                (cell.GetComponent<BoxCollider>().center, cell.GetComponent<BoxCollider>().size) = (wallBox.center, wallBox.size);
                (cell.layer, cell.tag) = (wall.layer, wall.tag);
            }
            return piece;
        }
        var corner = armed("WallCorner", Vector3.zero, Vector3.right, Vector3.forward);
        var pieces = new System.Collections.Generic.Dictionary<char, GameObject> { ['A'] = corner, ['B'] = corner, ['C'] = wall, ['F'] = wall,
            ['D'] = armed("WallT", Vector3.zero, Vector3.left, Vector3.forward, Vector3.right), ['E'] = armed("WallCross", Vector3.zero, Vector3.left, Vector3.forward, Vector3.right, Vector3.back) };
        var group = new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.GroupDataInfo { Name = "Wall", GroupName = "Wall", GUID = "Wall" };
        foreach (var shape in "ABCDEF")
            foreach (var sides in new[] { 1, 2 })
                group.UsableParts.Add(new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.PartInfo { Name = $"{shape}{sides}", Length = 1, ContainerName = $"{shape}{sides}_",
                    ObjectParts = Enum.GetValues<Quabetro.Dungeon.ObjectGroup.ObjectCombiner.PartPositions>().Select(p => new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.Part { PartPosition = p, Object = pieces[shape] }).ToList() });
        logic.GroupDatas.Add(group);
        logic.LinkLogics.Add(new Quabetro.Dungeon.ObjectGroup.ObjectCombiner.TileTypePackData { Name = "Wall", TileType = Quabetro.Dungeon.Tiled.TileTypes.WallA, RootGroupName = "Wall", GroupDataGuid = new() { "Wall" } });
        RenriRia.AddressableAssets.Addressables.RegisterLabel(name + "_LinkLogicData", logic);
    }

    /// <summary>Gives the gimmick its interaction point (BaseGimmick.interactionPoint_) at that place, from its own.</summary>
    static void InteractionPoint(BaseGimmick gimmick, Vector3 at)
    {
        var point = Child(gimmick.gameObject, "InteractionPoint").transform;
        point.localPosition = at;
        typeof(BaseGimmick).GetField("interactionPoint_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gimmick, point);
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

    /// <summary>
    /// A breakable ground's hurt box (BaseEnvironmentObject's, from whose centre a hit box's wall test starts): a trigger as
    /// wide as the ground, in its slab (so it blocks no one).
    /// </summary>
    static void HurtBox(GameObject breakable, float width)
    {
        var box = Child(breakable, "HurtBox", typeof(BoxCollider)).GetComponent<BoxCollider>();
        box.tag = LayerTagPack.HURT_BOX_TAG;
        (box.isTrigger, box.center, box.size) = (true, new Vector3(0f, -0.5f, 0f), new Vector3(width, 1f, width));
    }

    /// <summary>The anchor of a prefab that stands on its Tiled cell's centre: at the cell's corner, where the anchor object is.</summary>
    static void CornerAnchor(GameObject prefab) => Child(prefab, "Anchor", typeof(Anchor)).transform.localPosition = new Vector3(-0.5f, 0f, -0.5f);

    /// <summary>
    /// A pit's death zone under its ground (width wide): a trigger 2 m deep from 0.875 m under the ground's top, that pulls whoever
    /// falls into it back to a spot of standing ground that he stood on (FigureMover.OnTriggerEnter), not one in the zone: a
    /// body's check (isRayCastHitDeathZone, a sphere as wide as the body is tall about its middle) finds the zone from over the
    /// pit, not from the ground 0.3 m or more beside it.
    /// </summary>
    static void DeathZone(GameObject pit, float width)
    {
        var zone = Child(pit, "DeathZone", typeof(BoxCollider)).GetComponent<BoxCollider>();
        zone.tag = LayerTagPack.DEATH_ZONE;
        (zone.isTrigger, zone.center, zone.size) = (true, new Vector3(0f, -1.875f, 0f), new Vector3(width, 2f, width));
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

    /// <summary>The current page and the open modals with the texts they show (those of active objects' enabled text components), the debug menu and the camera adjuster while shown, then the texts the resident UI shows, the volumes and where the player stands.</summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        var browser = Browser.Instance;
        if (browser && browser.CurrentPage) s.Append(Texts("page " + browser.CurrentPage.GetType().Name, browser.CurrentPage.gameObject));
        // The map page shows the floor map: its ground level's fog cells, a row of tiles a line.
        if (browser && browser.CurrentPage is MapPage && Object.FindObjectOfType<Quabetro.Dungeon.Map.UiMap>() is { } uiMap && uiMap.Container.Find("0") is { } ground) s.Append(Fog(ground));
        // and where its camera looks: the ground at the screen's centre, and the height of the view (its zoom).
        if (browser && browser.CurrentPage is MapPage && GameManager.CameraHandler.UiMapCamera.Camera is { } mapCamera)
        {
            var (at, forward) = (mapCamera.transform.position, mapCamera.transform.forward);
            var centre = at - forward * (at.y / forward.y);
            s.Append($"  view at ({centre.x:0.#}, {centre.z:0.#}), {mapCamera.orthographicSize * 2:0.#} m high\n");
        }
        if (browser) foreach (var modal in browser.Modals) s.Append(Texts("modal " + modal.GetType().Name, modal.gameObject));
        if (Object.FindObjectOfType<DebugMenu>() is { IsShown: true } debugMenu) s.Append(Texts("debug menu", debugMenu.gameObject));
        if (Object.FindObjectOfType<CameraAdjuster>() is { } adjuster && Texts("camera adjuster", adjuster.gameObject) is var panel && panel.Contains("\n  ")) s.Append(panel);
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
        // What the speakers would play at: the audio system's volumes (0 to 1).
        if (AudioSystem.Instance is { } audio && audio) s.Append($"volume master {audio.VolumeMaster:0.##}, BGM {audio.VolumeBGM:0.##}, SE {audio.VolumeSE:0.##}, voice {audio.VolumeVoice:0.##}\n");
        // On a floor with floor layers, each floor's alpha from the ground up (the floors FloorLayerManager fades) and the player's
        // floor; on one with local volumes, the post-processing volume in effect where the camera's volume trigger (the player)
        // is: the local one of highest priority whose area holds it, else the global one.
        if (Object.FindObjectOfType<Quabetro.Dungeon.FloorLayer.FloorLayerSetterWithBoxCollider>() && Object.FindObjectOfType<Quabetro.Dungeon.FloorLayer.FloorLayerManager>() is { } floors)
            s.Append($"floor layers {string.Join(" ", floors.FloorLayer.FloorLayers.Take(3).Select(f => f.y.ToString("0.##")))} (the player on floor {floors.FloorLayer.PlayerFloor})\n");
        var volumes = Object.FindObjectsOfType<UnityEngine.Rendering.Volume>();
        if (volumes.Any(v => !v.isGlobal) && Object.FindObjectOfType<VolumeTriggerManager>() is { VolumeTrigger: { } trigger }
            && (volumes.Where(v => !v.isGlobal && v.GetComponent<Collider>().bounds.Contains(trigger.position)).OrderByDescending(v => v.priority).FirstOrDefault()
                ?? volumes.FirstOrDefault(v => v.isGlobal)) is { profile: { } profile })
            s.Append($"volume {profile.name}\n");
        var player = Quabetro.Middleware.GameMaster.Instance && Quabetro.Middleware.GameMaster.Instance.GameStarted ? Quabetro.Middleware.GameMaster.ReadField.Player : null; // none while a map loads
        if (player != null) s.Append($"player at ({player.Position.X:0.##}, {player.Position.Y:0.##}, {player.Position.Z:0.##})\n");
        if (player != null && Object.FindObjectOfType<Quabetro.CameraSystem.CinemachineCameraDriver>() is { CurrentCMCamera: { } live }) s.Append($"camera {live.name}\n");
        return s.ToString();
    }

    /// <summary>The floor map's fog cells (named "x, y, z", y the tile row southwards): '#' fogged, '.' cleared, '@' the player's tile.</summary>
    static string Fog(Transform map)
    {
        // A tile may hold cells of several layers: it is fogged while any of them is.
        var fogged = map.Cast<Transform>().Select(c => (n: c.name.Split(", "), c)).Where(t => t.n.Length == 3 && t.n.All(p => int.TryParse(p, out _)))
            .GroupBy(t => (x: int.Parse(t.n[0]), y: int.Parse(t.n[1])), t => t.c.gameObject.activeSelf).ToDictionary(g => g.Key, g => g.Any(f => f));
        if (fogged.Count == 0 || !Quabetro.Middleware.GameMaster.Instance || !Quabetro.Middleware.GameMaster.Instance.GameStarted) return "";
        var player = Quabetro.Middleware.GameMaster.ReadField.Player.Position;
        var (px, py) = ((int)MathF.Floor(player.X), (int)MathF.Floor(-player.Z));
        var (minX, maxX, minY, maxY) = (fogged.Keys.Min(k => k.x), fogged.Keys.Max(k => k.x), fogged.Keys.Min(k => k.y), fogged.Keys.Max(k => k.y));
        var s = new StringBuilder("  fog ('#' fogged, '.' cleared, '@' the player)\n");
        for (var y = minY; y <= maxY; y++)
            s.Append("  ").Append(Enumerable.Range(minX, maxX - minX + 1).Select(x => x == px && y == py ? '@'
                : fogged.TryGetValue((x, y), out var f) ? (f ? '#' : '.') : ' ').ToArray()).Append('\n');
        return s.ToString();
    }

    /// <summary>
    /// The texts under root, one a line (a button without one by its name in brackets); those of the UI's selected object (the pad's cursor) are marked "&gt;", and those of
    /// a button on a canvas that takes clicks (one with a raycaster) end with "@x,y", the screen pixels of its centre (through the
    /// main camera on a canvas in the world).
    /// </summary>
    static string Texts(string title, GameObject root)
    {
        static string at(Transform t) => t.GetComponentInParent<UnityEngine.UI.Selectable>() is { } b && b.GetComponentInParent<UnityEngine.UI.GraphicRaycaster>() is { } caster
            && b.transform is RectTransform r && r.TransformPoint(r.rect.center) is var w
            && (caster.GetComponent<Canvas>().renderMode != RenderMode.WorldSpace || Camera.main) // none while a map loads
            && (caster.GetComponent<Canvas>().renderMode == RenderMode.WorldSpace ? Camera.main.WorldToScreenPoint(w) : w) is var c ? $" @{c.x:0},{c.y:0}" : "";
        var selected = UnityEngine.EventSystems.EventSystem.current ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject : null;
        static bool shows(Component t) => (t is TMPro.TMP_Text { isActiveAndEnabled: true } tmp && !string.IsNullOrWhiteSpace(tmp.text)
            || t is UnityEngine.UI.Text { isActiveAndEnabled: true } text && !string.IsNullOrWhiteSpace(text.text)) && !hidden(t);
        // Under a canvas group faded out (alpha 0) nothing shows.
        static bool hidden(Component c)
        {
            for (var t = c.transform; t; t = t.parent) if (t.GetComponent<CanvasGroup>() is { alpha: 0f }) return true;
            return false;
        }
        var texts = root.GetComponentsInChildren<TMPro.TMP_Text>().Where(shows).Select(t => (text: t.text, t.transform))
            .Concat(root.GetComponentsInChildren<UnityEngine.UI.Text>().Where(shows).Select(t => (text: t.text, t.transform)))
            // A shown button whose label is art (none is shipped): its name in brackets.
            .Concat(root.GetComponentsInChildren<UnityEngine.UI.Selectable>().Where(b => b.isActiveAndEnabled && !hidden(b) && !b.GetComponentsInChildren<Component>().Any(shows))
                .Select(b => (text: "[" + b.name + "]" + (b is TMPro.TMP_InputField { text: not "" } field ? " " + field.text : ""), b.transform)))
            .Select(t => (selected && t.transform.IsChildOf(selected.transform) ? "> " : "  ") + t.text.Replace("\n", "\n  ") + at(t.transform));
        return title + "\n" + string.Concat(texts.Select(t => t + "\n"));
    }
}

/// <summary>
/// The per-object debug menu placeholder's rows (FigureDebugMenuView's, SummonDebugMenuView's): a menu shows ten rows
/// (ObjectDebug.MinNodeLength, the height it gives a menu), so a longer menu's rows stand in columns of ten, side by side,
/// the menu as wide as its columns; the panel stays on screen with them, its page row at its bottom.
/// </summary>
public class ObjectDebugColumns : MonoBehaviour
{
    void LateUpdate()
    {
        var view = GetComponent<RenriRia.Debug.ObjectDebug>();
        if (RenriRia.Debug.ObjectDebug.Current != view) return;
        var width = 0f;
        foreach (var menu in GetComponentsInChildren<RenriRia.Debug.ObjectDebugMenu>())
        {
            var rows = menu.GetComponentsInChildren<RenriRia.Debug.ObjectDebugNode>().Select(n => (RectTransform)n.transform).ToList();
            var rowWidth = rows.Count > 0 ? rows[0].sizeDelta.x : 0f;
            for (var i = 0; i < rows.Count; i++)
            {
                (rows[i].anchorMin, rows[i].anchorMax, rows[i].pivot) = (Vector2.up, Vector2.up, Vector2.up);
                rows[i].anchoredPosition = new Vector2(i / view.MinNodeLength * rowWidth, -(i % view.MinNodeLength) * rows[i].sizeDelta.y);
            }
            var rect = (RectTransform)menu.transform;
            rect.sizeDelta = new Vector2((rows.Count + view.MinNodeLength - 1) / view.MinNodeLength * rowWidth + 20f, rect.sizeDelta.y);
            width += rect.sizeDelta.x;
        }
        var contents = (RectTransform)transform.Find("contents_");
        ((RectTransform)contents.Find("PagingSystem")).anchoredPosition = Vector2.zero; // at the bottom of the panel as sized now
        var canvas = (RectTransform)GetComponentInParent<Canvas>().transform;
        var at = contents.localPosition;
        contents.localPosition = new Vector3(Mathf.Min(at.x, canvas.sizeDelta.x / 2 - width), at.y, at.z);
    }
}

/// <summary>
/// A model's bone as its animation poses it (no clips are shipped: its pose at rest), written at each physics step as an
/// animator that animates physics writes its bones, before the figure's handlers add to it (FigureDamageTilt's bend).
/// </summary>
public class AnimatedBone : MonoBehaviour
{
    Quaternion pose_;

    void Awake() => pose_ = transform.localRotation;

    void FixedUpdate() => transform.localRotation = pose_;
}
