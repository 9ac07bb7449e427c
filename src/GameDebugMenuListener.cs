/*
 * Builds and drives the debug menu. Init turns a flat list of entries, whose names carry leading
 * asterisks to mark depth, into a tree and opens it with an instance of this class. The public
 * methods are the actions that menu calls. Most of them build a list of labels, open a sub-menu
 * with DebugMenu.OpenTree and map the chosen index back into a list built in the same order, so
 * the two orders must match. Static fields hold a registry of scene lights with their first-seen
 * shadow and active settings; the light commands read it after GetSceneAllLights refreshes it.
 * Instance fields carry values between steps, such as the figure picked in one menu for the next,
 * or volumes saved for unmuting. The story tools nest menus and, after each change, close levels
 * and reopen the parents so the labels show the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quabetro;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using Quabetro.MiniMap;
using Quabetro.RangeSkill;
using Game;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Zenject;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using Master;
using Scrmizu;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks.Linq;

public class GameDebugMenuListener
{
    /// <summary>
    /// Entry point. The tree root has no name or action of its own; only its descendants come from
    /// the info list, and a fresh listener instance goes to DebugMenu together with the tree.
    /// </summary>
    public static void Init()
    {
        var item = makeDebugMenuTree(Game.G.DebugMenuInfos);
        DebugMenu.Open(item, new GameDebugMenuListener(), true);
    }

    /// <summary>
    /// Uses items as a stack of the current path: index 0 is the root, and index n is the last item
    /// seen at depth n. Each entry is attached to the item one level above it and then becomes the
    /// new tail of the path.
    /// </summary>
    static DebugMenu.Item makeDebugMenuTree(IEnumerable<DebugMenuInfo> list)
    {
        var items = new List<DebugMenu.Item>();
        var root = new DebugMenu.Item();
        items.Add(root);

        // Matches the run of leading asterisks, which may be empty. "**Fog" gives a match length
        // of 2, so level 3 and itemName "Fog"; a name with no asterisk gives level 1 and hangs off
        // the root.
        var regex = new Regex("^[*]*");
        foreach (var info in list)
        {
            // 何個目の*が始まるか（1から数える）
            var level = regex.Match(info.Name).Groups[0].Length + 1;
            // 階層のひとつ深いリストに対象項目を突っ込む
            var itemName = info.Name.Substring(level - 1);
            // Cuts the path back to exactly level items, so a sibling or a shallower entry
            // replaces the deeper tail. For example, with [root, A, B] and a level-1 entry C, this
            // leaves [root] before C is added.
            if (!(items.Count < level))
            {
                items.RemoveRange(level, items.Count - level);
            }

            // After truncation, Count can only be below level if the entry is more than one step
            // deeper than the previous one. For example, "**D" straight after a level-1 entry
            // finds [root, C] (Count 2 < 3) and throws.
            if (items.Count < level)
            {
                throw new Exception("Invalid DebugMenuInfo level at " + info.Name);
            }

            var item = new DebugMenu.Item
            {
                Name = itemName,
                Action = info.Action,
                Shortcut = info.Shortcut,
            };
            // Entry n is added under items[n-1] and then pushed, so a following entry at level + 1
            // nests inside it.
            items[level - 1].Children.Add(item);
            items.Add(item);
        }

        return root;
    }

    /// <summary>
    /// Adds the counter to the scene only if none exists, then always reapplies the same layout:
    /// FPS label only, upper right, no min/max, no memory or device info, auto scaling. Finally it
    /// sets the requested mode.
    /// </summary>
    public void CreateFpsCounter(CodeStage.AdvancedFPSCounter.OperationMode defaultMode = CodeStage.AdvancedFPSCounter.OperationMode.Normal)
    {
        if (CodeStage.AdvancedFPSCounter.AFPSCounter.Instance == null)
        {
            CodeStage.AdvancedFPSCounter.AFPSCounter.AddToScene(true);
        }

        var afpsCounter = CodeStage.AdvancedFPSCounter.AFPSCounter.Instance;
        afpsCounter.FontSize = 20;
        afpsCounter.memoryCounter.Enabled = false;
        afpsCounter.fpsCounter.Style = FontStyle.Normal;
        afpsCounter.fpsCounter.Anchor = CodeStage.AdvancedFPSCounter.Labels.LabelAnchor.UpperRight;
        afpsCounter.fpsCounter.MinMax = false;
        afpsCounter.deviceInfoCounter.Enabled = false;
        afpsCounter.AutoScale = true;
        afpsCounter.OperationMode = defaultMode;
    }

    public void ShowFps()
    {
        var afpsCounter = CodeStage.AdvancedFPSCounter.AFPSCounter.Instance;
        // Creates the counter if needed, keeping the current mode. The switch then flips an
        // existing counter between Normal and Background; a new one stays shown (Normal).
        CreateFpsCounter(afpsCounter == null ? CodeStage.AdvancedFPSCounter.OperationMode.Normal : afpsCounter.OperationMode);
        // Reads the instance captured before CreateFpsCounter. When it was null, the
        // null-conditional gives null, no case matches, and the freshly made counter keeps Normal.
        switch (afpsCounter?.OperationMode)
        {
            case CodeStage.AdvancedFPSCounter.OperationMode.Normal:
                afpsCounter.OperationMode = CodeStage.AdvancedFPSCounter.OperationMode.Background;
                break;
            case CodeStage.AdvancedFPSCounter.OperationMode.Background:
                afpsCounter.OperationMode = CodeStage.AdvancedFPSCounter.OperationMode.Normal;
                break;
        }
    }

    /// <summary>
    /// Uses the scene instance directly, so a counter must already exist, for example from ShowFps
    /// or CreateFpsCounter.
    /// </summary>
    public void ResetFps()
    {
        CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.ResetAverage();
        CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.ResetMinMax();
    }


    /// <summary>
    /// Toggles the log overlay and hides the debug menu so the two do not overlap.
    /// </summary>
    public void DebugLog()
    {
        LoggerGui.Instance.Toggle();
        DebugMenu.Instance.Hide();
    }

    public void AdjustCamera()
    {
        OpenCameraAdjuster().Forget();
        DebugMenu.Instance.Hide();
    }

    /// <summary>
    /// Reuses an adjuster already in the scene under the "(Clone)" name; otherwise it creates one
    /// and parents it under the "Browser" object. The status then chooses between stepping presets
    /// and showing the adjuster UI.
    /// </summary>
    public static async UniTaskVoid OpenCameraAdjuster(CameraAdjuster.Status defaultState = CameraAdjuster.Status.Main)
    {
        var cameraAdjuster = GameObject.Find("CameraAdjuster(Clone)");
        if (cameraAdjuster == null)
        {
            cameraAdjuster = await ResourceCache.Create<GameObject>("CameraAdjuster");
            var canvas = GameObject.Find("Browser");
            cameraAdjuster.transform.SetParent(canvas.transform);
            cameraAdjuster.transform.localPosition = Vector3.zero;
            var rect = cameraAdjuster.GetComponent<RectTransform>();
            // Anchors from (0,0) to (1,1) stretch the adjuster over the whole parent canvas.
            rect.anchorMin = new Vector2(0f, 0f);
            rect.anchorMax = new Vector2(1f, 1f);
            rect.offsetMin = new Vector2(0f, 0f);
            rect.offsetMax = new Vector2(1f, 1f);
        }

        // Activated on every call, so an instance that was hidden earlier is shown again before
        // the preset or UI call.
        cameraAdjuster.SetActive(true);

        // The component call happens only after a fixed update has passed since activation.
        await UniTask.WaitForFixedUpdate();
        switch (defaultState)
        {
            case CameraAdjuster.Status.LoadNextPreset:
                cameraAdjuster.GetComponent<CameraAdjuster>().LoadNextPreset();
                break;
            case CameraAdjuster.Status.LoadPrevPreset:
                cameraAdjuster.GetComponent<CameraAdjuster>().LoadPrevPreset();
                break;
            case CameraAdjuster.Status.Main:
                cameraAdjuster.GetComponent<CameraAdjuster>().ShowUi();
                break;
        }
    }

    public void SelectMap()
    {
        // The template rows come after two fixed rows, so the final branch reads MapTemplates[i -
        // 2]. For example, i = 2 loads the first template.
        var menus = Game.G.MapTemplates.Select(v => $"{v.Id} {v.Name}").ToList();
        // Both rows are inserted at index 0, so the later Insert ends up first: index 0 advances
        // one floor and index 1 asks for a count.
        menus.Insert(0, "指定回数、次のフロアへ進む");
        menus.Insert(0, "次のフロアへ進む");
        DebugMenu.OpenTree(Game.Marker.T("Select Map"), menus, i =>
        {
            if (i == 0)
            {
                GameManager.GoToNextFloor(1);
                return;
            }

            if (i == 1)
            {
                DebugMenu.Instance.ArgumentField.Open();
                // On input that is not an integer, the error is logged and the field stays open
                // for another try; only a valid count closes it and advances that many floors.
                DebugMenu.Instance.ArgumentField.SetUp(count =>
                {
                    if (!int.TryParse(count, out var floorCount))
                    {
                        Logger.Log("入力が無効です。\n無効な入力：" + count);
                        return;
                    }
                    
                    DebugMenu.Instance.ArgumentField.Close();
                    GameManager.GoToNextFloor(floorCount);
                }, "回数を入力してください");
                return;
            }
            
            // Clears the state saved in slot 0 before loading the chosen map.
            StateSerializer.DeleteState(0);
            GameManager.LoadMap(Game.G.MapTemplates[i - 2].Id);
        });
    }

    /// <summary>
    /// Cache of render pipeline assets loaded by label; it is filled on the first
    /// LoadGraphicQuality call and reused afterwards.
    /// </summary>
    IList<RenderPipelineAsset> graphicSettings = null;

    public void AStarOption()
    {
        string[] items =
        {
            "スキャン".D().Text
        };
        // The switch compares the chosen label with the literal text, so the scan runs when the
        // displayed text equals that literal.
        DebugMenu.OpenTree(Game.Marker.T("A* Option"), items, i =>
        {
            string item = items[i];
            switch (item)
            {
                case "スキャン":
                    NavmeshCreator.ScanNavmesh().Forget();
                    break;
            }
        });
    }

    /// <summary>
    /// Resets every minimap icon in the scene to its default and opens every map UI, then logs the
    /// result.
    /// </summary>
    public void MapOpenAll()
    {
        foreach (var icon in Object.FindObjectsOfType<UiMapIcon>())
        {
            icon.SetToDefault();
        }

        foreach (var map in Object.FindObjectsOfType<Quabetro.Dungeon.Map.UiMap>())
        {
            map.OpenAll();
        }

        Logger.Log("マップを全解放しました.".D().Text, "hoge");
    }

    public void ShowGraphicQuality()
    {
        LoadGraphicQuality().Forget();
    }

    public async UniTask LoadGraphicQuality()
    {
        if (graphicSettings == null)
        {
            string label = "GraphicQuality";
            graphicSettings = await Toybox.Instance.LoadAssetsByLabel<RenderPipelineAsset>(label);
        }

        // Menu position i is passed straight to SetQualityLevel, so the order of the loaded assets
        // must line up with the project's quality level indices.
        var names = graphicSettings.Select(v => v.name).ToList();
        DebugMenu.OpenTree(Game.Marker.T("Change Graphic Quality"), names, i =>
        {
            QualitySettings.SetQualityLevel(i);
        });
    }

    /// <summary>
    /// Snapshot of one light as it was when first registered; the reset commands restore from these
    /// defaults.
    /// </summary>
    struct DebugLightInfo
    {
        public Light Light;
        public LightShadows DefaultLightShadows;
        public bool DefaultAcitvateState;
    }

    /// <summary>
    /// Shared across all listener instances. Entries are only ever added or pruned, so the recorded
    /// defaults are the values seen on first registration.
    /// </summary>
    static HashSet<DebugLightInfo> allLights_ = new HashSet<DebugLightInfo>();
    public static void GetSceneAllLights()
    {
        // Drops entries whose Light was destroyed; the Unity null comparison treats a destroyed
        // object as null.
        allLights_.RemoveWhere(i => i.Light == null);
        // Passing true also finds lights on inactive objects, so lights that start switched off
        // are still recorded, with DefaultAcitvateState false.
        var allLightsInScene = Object.FindObjectsOfType<Light>(true);
        foreach (var light in allLightsInScene)
        {
            // Lights whose name contains this marker are never registered, so none of the light
            // commands touch them.
            if (light.name.Contains("SkipAutoProcess"))
            {
                continue;
            }

            // Searches by Light reference because the struct's equality also compares the stored
            // defaults; this check keeps the first snapshot instead of adding a second entry for
            // the same light.
            if (allLights_.Any(i => i.Light == light))
            {
                continue;
            }

            allLights_.Add(new DebugLightInfo()
            {
                Light = light,
                DefaultLightShadows = light.shadows,
                DefaultAcitvateState = light.gameObject.activeInHierarchy
            });
        }
    }

    public void ShowLightSetting()
    {
        var settings = new List<string>()
        {
            "ライトの影(None)",
            "ライトの影(Hard)",
            "ライトの影(Soft)",
            "DirectionLight以外のライトの影を有効する",
            "DirectionLight以外のライトの影を無効化する",
            "DirectionLightの影を有効する",
            "DirectionLightの影を無効化する",
            "全てライトの影を有効する",
            "全てライトの影を無効化する",
            "全てライトの影の設定をデファクトに戻す",
            "全てライトをオフにする",
            "全てライトをオンにする",
            "全てライトのオンオフ状態をリセット",
        };
        DebugMenu.OpenTree(Game.Marker.T("Light Setting"), settings, i =>
        {
            // Lists of types to skip. The first skips directional lights, so its commands act on
            // the others; the second skips Area, Disc, Point and Spot, so its commands act on
            // directional lights.
            List<LightType> skipLightTypes = new List<LightType>()
            {
               LightType.Directional     
            };
            List<LightType> directionLightType = new List<LightType>()
            {
                LightType.Area, LightType.Disc, LightType.Point, LightType.Area, LightType.Spot,
            };
            // Refreshes the registry on every selection so lights created since the last call are
            // included.
            GetSceneAllLights();
            switch (settings[i])
            {
                case "ライトの影(None)":
                    ChangeLightShadow(LightShadows.None);
                    break;
                case "ライトの影(Hard)":
                    ChangeLightShadow(LightShadows.Hard);
                    break;
                case "ライトの影(Soft)":
                    ChangeLightShadow(LightShadows.Soft);
                    break;
                case "DirectionLight以外のライトの影を有効する":
                    ActivateLightShadow(skipLightTypes);
                    break;
                case "DirectionLight以外のライトの影を無効化する":
                    DeactivateLightShadow(skipLightTypes);
                    break;
                case "DirectionLightの影を有効する":
                    ActivateLightShadow(directionLightType);
                    break;
                case "DirectionLightの影を無効化する":
                    DeactivateLightShadow(directionLightType);
                    break;
                case "全てライトの影を有効する":
                    ActivateLightShadow(new List<LightType>());
                    break;
                case "全てライトの影を無効化する":
                    DeactivateLightShadow(new List<LightType>());
                    break;
                case "全てライトの影の設定をデファクトに戻す":
                    ActivateLightShadow(new List<LightType>(), true);
                    break;
                case "全てライトをオフにする":
                    ControllLights(false, skipLightTypes);
                    break;
                case "全てライトをオンにする":
                    ControllLights(true, skipLightTypes);
                    break;
                case "全てライトのオンオフ状態をリセット":
                    ResetLight(skipLightTypes);
                    break;
            }
        });

    }

    /// <summary>
    /// Shadow mode that ActivateLightShadow applies when not restoring defaults. It starts at None,
    /// so enabling shadows before any mode is chosen writes None.
    /// </summary>
    static LightShadows currentLightShadows_ = LightShadows.None;

    /// <summary>
    /// Stores the mode and then applies it to every registered light, since the skip list passed is
    /// empty.
    /// </summary>
    public static void ChangeLightShadow(LightShadows targetLightShadows)
    {
        currentLightShadows_ = targetLightShadows;
        ActivateLightShadow(new List<LightType>());
    }

    /// <summary>
    /// Works on the current registry, so GetSceneAllLights should run first. For each
    /// non-directional light it turns shadows off and adds a range component bound to the player:
    /// inside the range the light is enabled, outside it is disabled.
    /// </summary>
    public static void SetAllLightShadowActiveWithDistance(Transform player, float activateShadowDistance = 15f, bool useDistance = false)
    {
        List<LightType> skipLightTypes = new List<LightType>()
        {   
            LightType.Directional
        };

        // The threshold is squared before it is compared with the component's Distance: the
        // default of 15 gives 225.
        float distance = activateShadowDistance * activateShadowDistance;
        foreach (var data in allLights_)
        {
            if (skipLightTypes.Contains(data.Light.type))
            {
                continue;
            }
            
            
            var simpleRangeEvent = data.Light.gameObject.AddComponentSingle<SimpleRangeEvent>();
            
            simpleRangeEvent.KeepAlive = true;
            simpleRangeEvent.UsePlayerAsTarget = true;
            // A range below 1 is replaced with 80, while a range already set at 1 or above is
            // kept.
            if(simpleRangeEvent.Range < 1f)
            {
                simpleRangeEvent.Range = 80f;
            }
            simpleRangeEvent.UpdateDelay = Time.fixedDeltaTime;

            data.Light.shadows = LightShadows.None;
            simpleRangeEvent.BindTarget(player);

            // Inside the range, checks run every fixed step; after leaving, the delay becomes 0.5
            // seconds, so lights that are far away are polled less often.
            simpleRangeEvent.InSideOnceEvent.AddListener(()=>
            {
                simpleRangeEvent.UpdateDelay = Time.fixedDeltaTime;
                data.Light.enabled = true;
            });
            simpleRangeEvent.OutSideOnceEvent.AddListener(()=>
            {
                simpleRangeEvent.UpdateDelay = 0.5f;
                data.Light.enabled = false;
            });
            

            // Without useDistance, the lights are only switched on and off by range and keep
            // shadows None.
            if (!useDistance)
            {
                continue;
            }
            // While inside: within the squared threshold the light's recorded default shadows are
            // restored, and beyond it shadows are forced to None. Each write happens only when the
            // value actually changes.
            simpleRangeEvent.InSideEvent.AddListener(()=>
            {
                if (simpleRangeEvent.Distance <= distance)
                {
                    if (data.Light.shadows != data.DefaultLightShadows)
                    {
                        data.Light.shadows = data.DefaultLightShadows;
                    }

                    return;
                }

                if (data.Light.shadows != LightShadows.None)
                {
                    data.Light.shadows = LightShadows.None;
                }
            });
        }
    }

    /// <summary>
    /// An empty skip list affects every registered light. With useDefault, each light gets back its
    /// first-seen shadow setting instead of currentLightShadows_.
    /// </summary>
    public static void ActivateLightShadow(List<LightType> skipTypes, bool useDefault = false)
    {
        foreach (var data in allLights_)
        {
            if (skipTypes.Contains(data.Light.type))
            {
                continue;
            }
            if (data.Light)
            {
                if (useDefault)
                {
                    data.Light.shadows = data.DefaultLightShadows;
                    continue;
                }
                data.Light.shadows = currentLightShadows_;
            }
        }
    }

    /// <summary>
    /// Sets shadows to None on every registered light whose type is not in skipTypes.
    /// </summary>
    public static void DeactivateLightShadow(List<LightType> skipTypes)
    {
        foreach (var data in allLights_)
        {
            if (skipTypes.Contains(data.Light.type))
            {
                continue;
            }
            if (data.Light)
            {
                data.Light.shadows = LightShadows.None;
            }
        }
    }
    /// <summary>
    /// Only lights that were active when first registered are switched, and both the GameObject and
    /// the Light component are set, so turning them back on undoes both.
    /// </summary>
    public static void ControllLights(bool isActivate, List<LightType> skipTypes)
    {
        foreach (var data in allLights_)
        {
            if (skipTypes.Contains(data.Light.type))
            {
                continue;
            }
            if (!data.DefaultAcitvateState)
            {
                continue;
            }
            if (data.Light)
            {
                data.Light.gameObject.SetActiveEx(isActivate);
                data.Light.enabled = isActivate;
            }
        }
    }

    /// <summary>
    /// Skips lights recorded as inactive, so every light it reaches has a true default: this
    /// switches the initially active lights back on and leaves the others as they are.
    /// </summary>
    public static void ResetLight(List<LightType> skipTypes)
    {
        foreach (var data in allLights_)
        {
            if (skipTypes.Contains(data.Light.type))
            {
                continue;
            }
            if (!data.DefaultAcitvateState)
            {
                continue;
            }
            if (data.Light)
            {
                data.Light.gameObject.SetActiveEx(data.DefaultAcitvateState);
                data.Light.enabled = data.DefaultAcitvateState;
            }
        }
    }
    public static void EnableFogOfWar()
    {
        DungeonGenerator.DebugFogEnabled = 1;
    }
    public static void DisableFogOfWar()
    {
        DungeonGenerator.DebugFogEnabled = 2;
    }

    /// <summary>
    /// Collects, for every map template, the area sets of each stage along its chain, labelled
    /// "template/stageId/area". Choosing one sets the generator's debug area, stage and sections,
    /// then reloads the current map.
    /// </summary>
    public async UniTask LoadDungenArea()
    {
        var items = new List<(string, AreaSet)>();
        foreach (var mapTemplate in G.MapTemplates)
        {
            var mapStage = G.FindMapStageById(mapTemplate.StartStageId, true);
            var current = new Stage(mapStage.Id);
            await current.AddAreaFromMeta();

            var stages = new List<Stage>
            {
                current
            };
            // Follows NextStageId from the start stage and stops at an id of 0 or below, or when
            // the lookup returns null.
            while (mapStage != null && mapStage.NextStageId > 0)
            {
                current = new Stage(mapStage.NextStageId);
                await current.AddAreaFromMeta();
                stages.Add(current);
                mapStage = G.FindMapStageById(mapStage.NextStageId);
            }

            var dungenName = mapTemplate.Name;
            items.AddRange(stages.SelectMany(c => c.Nodes(dungenName)));
        }

        DebugMenu.OpenTree(Game.Marker.T("Select Area"), items.Select(v => v.Item1).ToList(), i =>
        {
            (var label,var area) = items[i];
            DungeonGenerator.DebugAreaName = area.FileName;

            // The stage id is taken from the second label segment: "Cave/12/Hall" gives 12.
            DungeonGenerator.UnitTestParam_.StageId = label.Split("/")[1].ToInt();
            DungeonGenerator.UnitTestParam_.AvailableSection.Clear();
            foreach (var lot in area.Lots)
            {
                // Each lot contributes one section, drawn by weight, so the same area can yield
                // different section sets on each selection.
                var sectionName = new WeightedLotteryBox<string>(lot.SectionLot.Select(v => (v.Name, v.Weight))).Pick();
                DungeonGenerator.UnitTestParam_.AvailableSection.Add(sectionName);
            }
            // Reloads the map the field is currently on, so the debug area settings apply to it.
            GameManager.LoadMap(Field.Instance.MapId);
        });
    }

    /// <summary>
    /// One stage's area sets: fixed, normal, hub and ladder areas from the master data, plus any
    /// that AddAreaFromMeta appends from the stage's meta maps.
    /// </summary>
    class Stage
    {
        public int Id { get; set; }

        /// <summary>
        /// Skips area sets without a name, so they never appear in the menu.
        /// </summary>
        public IEnumerable<(string, AreaSet)> Nodes(string name)
        {
            return Areas.Where(v => !v.Name.IsNullOrEmpty()).Select(v => ($"{name}/{Id}/{v.Name}", v));
        }

        public List<AreaSet> Areas { get; } = new List<AreaSet>();

        public Stage(int id)
        {
            Id = id;
            var mapStage = G.FindMapStageById(id, true);
            Areas.AddRange(mapStage.FixedAreas.SelectMany(v => G.FindAreaSetById(v.Name)));
            // A floor without area sets (the tavern, a single-area floor) lists none.
            Areas.AddRange(G.FindAreaSetById(mapStage.NormalAreas, false));
            Areas.AddRange(G.FindAreaSetById(mapStage.HubAreas, false));
            Areas.AddRange(G.FindAreaSetById(mapStage.LadderAreas, false));
        }

        public async UniTask AddAreaFromMeta()
        {
            var mapStage = G.FindMapStageById(Id, true);
            var metaMaps = G.FindMetaMapById(mapStage.MetaMapId, false);
            foreach (var meta in metaMaps)
            {
                var metaMap = await Quabetro.Dungeon.Tiled.TmxPool.Get<Quabetro.Dungeon.Tiled.IMetaData>(default, meta.Name);
                // Only objects with a non-default Id are resolved; each may expand into several
                // area sets.
                var areaSets = metaMap.GetObjects<Quabetro.Dungeon.Tiled.MetaMap.IAreaSet>().Where(b => b.Id != default)
                    .SelectMany(d => G.FindAreaSetById(d.Id));
                Areas.AddRange(areaSets);
            }
        }
    }

    /// <summary>
    /// One A/B test row. Tags are the values it cycles through, and Count is the index of the
    /// current one.
    /// </summary>
    class AbTestData
    {
        public string Name;
        public string[] Tags;
        public int Count;
        public string Tag => Tags[Count];
        /// <summary>
        /// A single-tag row shows "O" or "X" depending on whether the tag is active; a row with
        /// several tags shows its index instead.
        /// </summary>
        public string StatusDisplay => Tags.Length == 1 ? (QuabetroSetting.AbTestContains(Tag) ? "O" : "X") : Count.ToString();

        public AbTestData(string name, params string[] tags)
        {
            Name = name;
            Tags = tags;
        }

        /// <summary>
        /// Wraps around. With three tags Count goes 0, 1, 2, 0; with one tag it stays 0.
        /// </summary>
        public void Increment()
        {
            if (Count + 1 >= Tags.Length)
            {
                Count = 0;
                return;
            }
            Count++;
        }
    }

    
    /// <summary>
    /// The first row cycles B, A, B, so stepping from index 2 back to 0 keeps the B value.
    /// </summary>
    AbTestData[] abTestData_ = new[]
    {
        new AbTestData("指示範囲切り替え", "InteractDist_B","InteractDist_A","InteractDist_B"),
        new AbTestData("指示範囲の表示切り替え", "HideInteractionArea"),
    };

    public void OpenSwitchAbTestMenu() => redraw();
    
    /// <summary>
    /// Labels are rebuilt from the current settings each time, so reopening after a switch shows
    /// the new status.
    /// </summary>
    void redraw()
    {
        var options = abTestData_.Select(tag => ($"{tag.Name}: {tag.StatusDisplay}")).ToArray();
        DebugMenu.OpenTree(Game.Marker.T("ABテスト一覧"), options, idx => switchAbTest(abTestData_[idx]));
    }

    /// <summary>
    /// Steps the row and then either removes the new tag if it is active, swaps out another tag
    /// with the same prefix, or appends it. For example, with "InteractDist_B" set, stepping to
    /// "InteractDist_A" takes the swap branch.
    /// </summary>
    void switchAbTest(AbTestData data)
    {
        data.Increment();
        if (QuabetroSetting.AbTestContains(data.Tag))
        {
            removeAbTest(data.Tag);
        }
        else if (hasChangeAbTest(data.Tag))
        {
            ChangeAbTest(data.Tag);
        }
        else
        {
            addAbTest(data.Tag);
        }
        
        redraw();
    }

    /// <summary>
    /// Checks the whole setting string for the text before the first '_' plus '_'. A tag with no
    /// underscore checks for its full text followed by '_'.
    /// </summary>
    bool hasChangeAbTest(string value) => QuabetroSetting.AbTestTags.Contains(value.Split('_')[0] + "_");

    /// <summary>
    /// Keeps the setting as a comma-separated list, adding no leading comma when it is empty.
    /// </summary>
    void addAbTest(string value)
    {
        if (string.IsNullOrEmpty(QuabetroSetting.AbTestTags))
        {
            QuabetroSetting.AbTestTags = value;
        }
        else
        {
            QuabetroSetting.AbTestTags = $"{QuabetroSetting.AbTestTags},{value}";
        }
    }

    void removeAbTest(string value)
    {
        // With several tags present, the list is split on commas and the matching tag is dropped,
        // wherever it sits.
        if (QuabetroSetting.AbTestTags.Contains(","))
        {
            QuabetroSetting.AbTestTags = string.Join(",", QuabetroSetting.AbTestTags.Split(',').Where(t => t != value));
        }
        else
        {
            // A single entry is removed by text replacement, which leaves the setting empty when
            // it equalled value.
            QuabetroSetting.AbTestTags = QuabetroSetting.AbTestTags.Replace(value, string.Empty);
        }
    }

    public static void ChangeAbTest(string value)
    {
        var tag = value.Split('_')[0];
        // Matches the prefix, '_' and everything up to the next comma. With "X,InteractDist_B" and
        // value "InteractDist_A", the result is "X,InteractDist_A".
        var regex = new Regex($"{tag}_([^,]+)");
        QuabetroSetting.AbTestTags = regex.Replace(QuabetroSetting.AbTestTags, value);
    }
    
    /// <summary>
    /// Reads the seed of the first generator found. In the editor it goes to the tagged logger,
    /// elsewhere to the console log.
    /// </summary>
    public void ShowDungeonSeed()
    {
        var generator = Object.FindObjectOfType<DungeonGenerator>();
        var seed = generator.Seed;
        if (GameSetting.IsEditor)
        {
            Logger.Log($"[{nameof(DungeonGenerator)}] Seed: {seed}", nameof(DungeonGenerator));
            return;
        }

        Logger.ConsoleLog($"[{nameof(DungeonGenerator)}] Seed: {seed}");
    }

    public void HideStage()
    {
        
    }

    public void HideObject()
    {
        
    }

    /// <summary>
    /// A valid integer becomes the generator's debug seed and map 0 is loaded; input that is not an
    /// integer is logged and nothing reloads.
    /// </summary>
    public void SetDungeonSeedToReload()
    {
        DebugMenu.Instance.ArgumentField.Open();
        DebugMenu.Instance.ArgumentField.SetUp(seed =>
        {
            if (!int.TryParse(seed, out var seedValue))
            {
                Logger.Log($"入力されたシード値が無効です。\n入力されたシード値：{seed}");
                return;
            }
            DungeonGenerator.DebugSeed = seedValue;
            GameManager.LoadMap(0);
        }, "シード値を入力してください");
    }
    
    public void UseActionSkill()
    {
        // Skills whose Id contains "Debug" are listed separately by UseDebugActionSkill, so each
        // menu shows one of the two groups.
        var menus = Game.G.ActionSkills.Where(f=> !f.Id.Contains("Debug")).Select(f => f.Name ?? "").ToList();
        DebugMenu.OpenTree(Game.Marker.T("Select ActionSkill"), menus, i=>doUseActionSkillByPlayer(i, false));
    }
    
    public void UseDebugActionSkill()
    {
        var menus = Game.G.ActionSkills.Where(f=> f.Id.Contains("Debug")).Select(f => f.Name ?? "").ToList();
        DebugMenu.OpenTree(Game.Marker.T("Select ActionSkill"), menus, i=>doUseActionSkillByPlayer(i, true));
    }

    void doUseActionSkillByPlayer(int index, bool isDebugAction)
    {
        // Rebuilds the same filtered list in the same order as the menu, so the chosen index maps
        // to the same skill.
        var items = Game.G.ActionSkills.Where(f=> isDebugAction ? f.Id.Contains("Debug") : !f.Id.Contains("Debug")).ToList();
        var selectSkillTemplate = items[index];
        // The skill is run by the figure belonging to player id 1.
        var player = GameMaster.ReadField.GetFigureByPlayerId(1);
        GameMaster.GameDebug.FigureViewModels[player.Id].Action(selectSkillTemplate.Id);
    }

    public void UseActionSkillBySelectFigure()
    {
        var menus = GameMaster.ReadField.Figures.Select(f => $"{f.Id}: {f.Template.Name}").ToList();
        DebugMenu.OpenTree(Game.Marker.T("Select Figure"),menus, doSelectUseActionSkillFigure);

    }

    /// <summary>
    /// First step of a two-menu choice: the figure id is kept in selectFigureId_ for
    /// doUseActionSkill. The skill menu here is unfiltered, which matches the unfiltered lookup in
    /// that method.
    /// </summary>
    void doSelectUseActionSkillFigure(int index)
    {
        // ElementAt walks Figures in the order used to build the menu labels, so the index picks
        // the listed figure as long as the collection has not changed in between.
        var selectFigure = GameMaster.ReadField.Figures.ElementAt(index);
        selectFigureId_ = selectFigure.Id;
        var menus = Game.G.ActionSkills.Select(f => f.Name ?? "").ToList();
        DebugMenu.OpenTree(Game.Marker.T("Select ActionSkill"), menus,  i => doUseActionSkill(i));
    }

    void doUseActionSkill(int index)
    {
        var selectSkillTemplate = Game.G.ActionSkills[index];
        GameMaster.GameDebug.FigureViewModels[selectFigureId_].Action(selectSkillTemplate.Id);
    }

    public void SelectDebugControlFigure()
    {
        var menus = GameMaster.ReadField.Figures.Select(f => $"{f.Id}: {f.Template.Name}").ToList();
        DebugMenu.OpenTree(Game.Marker.T("SelectDebugFigure"),menus, doSelectDebugControlFigure);
    }

    /// <summary>
    /// Sets which figure the debug controls drive, chosen by its position in the field's figure
    /// list.
    /// </summary>
    void doSelectDebugControlFigure(int index)
    {
        var selectFigure = GameMaster.ReadField.Figures.ElementAt(index);
        GameManager.DebugControlFigureId = selectFigure.Id;
        Logger.Log($"DebugControlFigureId: {selectFigure.Template.Name} {GameManager.DebugControlFigureId}");
    }

    public void ChangeDebugInfoDisplay()
    {
        DebugMenu.OpenTree(Game.Marker.T("ChangeDebugInfoDisplay"), FigureDebugInfo.MenuNames.Values.ToList(), index =>
        {
            // The menu position is cast straight to the enum, so the order of MenuNames values
            // must follow the enum's numeric values.
            FigureDebugInfo.StaticDefaultDisplayDataType = (FigureDebugInfo.DisplayDataType) index;
        });
    }

    public void DebugValueSwitchMenu()
    {
        doDebugValueSwitchMenu();
    }

    void doDebugValueSwitchMenu()
    {
        // Each label shows the flag's state at build time and each action flips it. The keys must
        // be unique, because two equal labels would throw on insertion.
        var menuNames = new Dictionary<string, Action>()
        {
            {"ゲーム開始時にAIを動かす: " + FigureAi.EnabledAll.ToCircleOrCross(), () => FigureAi.EnabledAll = !FigureAi.EnabledAll},
            {"デバッグ用のAIツリーを使用: " + FigureAi.UseDebugBehaviorTree.ToCircleOrCross(), () => FigureAi.UseDebugBehaviorTree = !FigureAi.UseDebugBehaviorTree},
            {"攻撃判定を表示: " + QuabetroSetting.IsVisibleSkillCollider.ToCircleOrCross(),() => QuabetroSetting.IsVisibleSkillCollider = !QuabetroSetting.IsVisibleSkillCollider},
            {"スキルクールダウン短縮: " + FigureViewModel.InvalidCooldown.ToCircleOrCross(),() => FigureViewModel.InvalidCooldown = !FigureViewModel.InvalidCooldown},
            {"アイテム消費無効: " + ItemData.NotConsume.ToCircleOrCross(),() => ItemData.NotConsume = !ItemData.NotConsume},
            {"すべてのキャラのダメージ表記: " + DamageMessage.ShowAll.ToCircleOrCross(),() => DamageMessage.ShowAll = !DamageMessage.ShowAll},
            {"カウント式スキルの時間短縮: " + TrapEventActionSkill.UseReducedCount.ToCircleOrCross(),() => TrapEventActionSkill.UseReducedCount = !TrapEventActionSkill.UseReducedCount},
            {"ドアを開いた状態から開始: " + DoorGimmick.OpenDoor.ToCircleOrCross(),() => DoorGimmick.OpenDoor = !DoorGimmick.OpenDoor},
        };

        var isDebugDrawFigureTypeByPlayer = FigureSearchSensor.DebugDrawFigureType1 == FigureType.Player;
        // Toggles between Player and NoneFigureType. The value is read when the menu is built, so the
        // lambda flips the state shown in the label.
        menuNames.Add("プレイヤーの索敵範囲表示: " + isDebugDrawFigureTypeByPlayer.ToCircleOrCross(),() => FigureSearchSensor.DebugDrawFigureType1 = isDebugDrawFigureTypeByPlayer ? FigureType.NoneFigureType : FigureType.Player);

        var isDebugDrawFigureTypeByMonster = FigureSearchSensor.DebugDrawFigureType2 == FigureType.Monster;
        menuNames.Add("モンスターの索敵範囲表示: " + isDebugDrawFigureTypeByMonster.ToCircleOrCross(),() => FigureSearchSensor.DebugDrawFigureType2 = isDebugDrawFigureTypeByMonster ? FigureType.NoneFigureType : FigureType.Monster);

        DebugMenu.OpenTree(Game.Marker.T("DebugValueSwitchMenu"), menuNames.Keys.ToList(),
            index =>
            {
                // ElementAt walks the same dictionary that produced the key list, so index i runs
                // the action of the i-th label.
                menuNames.ElementAt(index).Value.Invoke();
                // Applied after every toggle so that QuabetroSetting changes take effect straight away.
                QuabetroSetting.Apply();
                // Reopens the menu so its labels show the values after the toggle.
                doDebugValueSwitchMenu();
            });
    }

    /// <summary>
    /// Both choices only write a log line.
    /// </summary>
    public void AiDebugMunu()
    {
        string[] names =
        {
            "マルシルの魔法攻撃-ON".D().Text,
            "マルシルの魔法攻撃-OFF".D().Text,
        };
        DebugMenu.OpenTree(Game.Marker.T("AiDebugMunu"), names, n =>
        {
            string item = names[n];
            switch (item)
            {
                case "マルシルの魔法攻撃-ON":
                    Debug.Log("マルシルの魔法攻撃-ON");
                    break;
                case "マルシルの魔法攻撃-OFF":
                    Debug.Log("マルシルの魔法攻撃-OFF");
                    break;
            }
        });
    }

    public void OpenFigures()
    {
        var menus = G.Figures.Select(f => $"{f.Id}: {f.Name}").ToList();
        DebugMenu.OpenTree(Game.Marker.T("FigureList"),menus, createFigure);
    }
    
    public void OpenPlayerFigures()
    {
        var menus = G.Figures.Select(f => $"{f.Id}: {f.Name}").ToList();
        DebugMenu.OpenTree(Game.Marker.T("FigureList"),menus, createPlayerFigure);
    }

    void createFigure(int index)
    {
        var selectFigure = G.Figures[index];
        GameMaster.GameDebug.CreateFigure(selectFigure.Id, false);
    }
        
    /// <summary>
    /// Like createFigure, but creates the figure as the player and also records its template as the
    /// player's.
    /// </summary>
    void createPlayerFigure(int index)
    {
        var selectFigure = G.Figures[index];
        GameMaster.GameDebug.CreateFigure(selectFigure.Id, true);
        GameManager.PlayerFigureTemplateId = selectFigure.Id;
    }

    public void ShowCutIn()
    {
        var names = G.CutinEvents.Select(v => v.Id).ToList();
        DebugMenu.OpenTree(Game.Marker.T("カットイン一覧"), names, idx =>
        {
            var keys = new string[] { "Laios", "Marcille", "Senshi", "Chilchuck" };
            var data = G.CutinEvents[idx];
            // The avatar key is the first listed name contained in the event id; it is null when
            // none matches.
            var key = keys.FirstOrDefault(v => data.Id.Contains(v));
            var res = new Command.CutinEventResponse() { AvatarKey = key, CutinId = data.Id };
            // Uses the first CutinEventView found in the scene.
            var cutinEventView = Object.FindObjectOfType<CutinEventView>().GetComponent<ICutinEventViewDebug>();
            cutinEventView.ShowCutIn(res);
        });
    }

    public void CasualTalkTest()
    {
        // Messages can share an id, so Distinct lists each talk once.
        var ids = G.CasualTalkMessages.Select(v => v.Id).Distinct().ToList();
        DebugMenu.OpenTree(Game.Marker.T("雑談一覧"), ids, idx =>
        {
            var talkId = ids[idx];
            GameMaster.CasualTalkSystem.Talk(talkId);
        });
    }

    public void AchievePlanTask()
    {
        // Newest ids come first. Progress added is RequiredCount × MaxCompleteCount, so a task
        // needing 3 per completion with 2 completions gets 6.
        var tasks = G.PlanTasks.OrderByDescending(v => v.Id).ToList();
        var menus = tasks.Select(v => v.Title).ToList();
        DebugMenu.OpenTree(Game.Marker.T("タスク達成"),menus, i =>
        {
            var selectTask = tasks[i];
            GameMaster.Player.AddSubPlanTask(selectTask.Id, selectTask.RequiredCount * selectTask.MaxCompleteCount);
            DebugMenu.Instance.CloseAll(); 
        });
    }

    /// <summary>
    /// Top narrative menu. Separator rows map to logDoNothing, and the story lists hand optionStory
    /// a callback that reopens that same list after a change.
    /// </summary>
    public void NarrativeDebug()
    {
        var mapId = GameMaster.ReadField.Map.CurrentStageId;
        var mainStory = Home.Narrative.Story.MainStory;
        // mainStory is captured here and reused by openMainStory, which does nothing when it is
        // null.
        var mainStoryId = mainStory != null ? mainStory.Id : "進行中メインストーリーがない";
        
        var nodes = new List<(string, Action)>();
        nodes.Add(($"================== Stage ID: {mapId} ==================", logDoNothing));
        nodes.Add(("\tマップに発生中ストーリー一覧", openMapStories));
        nodes.Add(("\tマップに登場役者一覧",() => 
        {
            var menus = GameMaster.ActorAll.ActorInfos.Select(n => $"{n.LogHeader} {Home.Narrative.Story.FindScenarioByActorInfo(n, true)}").ToList();
            DebugMenu.OpenTree(Game.Marker.T("マップに登場役者一覧"),menus, logDoNothing);
        }));
        nodes.Add(("\tマップに登録イベント一覧",() => 
        {
            // Gathers the current node of every story in progress on the map and lists their
            // events sorted by type.
            var nodes = GameMaster.ActorAll.InProgressStoryInfos.Select(n => Home.Narrative.Story.GetStoryCurrentNode(n.Id));
            var events = nodes.SelectMany(node => node.NarrativeEvents).OrderBy(x => x.Type).ToList();
            var menus = events.Select(ev => $"{ev.LogHeader}").ToList();
            DebugMenu.OpenTree(Game.Marker.T("マップに登録イベント一覧"),menus, logDoNothing);
        }));
        nodes.Add(("\t未開始ストーリー一覧", openUnstartedStories));
        nodes.Add(("\t進行中ストーリー一覧", openInProgressStories));
        nodes.Add(("\tロック中ストーリー一覧", openLockedStories));
        nodes.Add(("\t終わったストーリー一覧", openEndedStories));
        nodes.Add(("\tメインストーリー " + mainStoryId, openMainStory));
        nodes.Add(("\tマルチエンディング", () =>
        {
            var multiStoryEndingIds = G.MultiStoryEndings.Select(x => x.Id).Distinct().OrderBy(x => x).ToList();
            var menus = multiStoryEndingIds.Select(n => $"{n}").ToList();
            
            DebugMenu.OpenTree(Game.Marker.T("マルチエンディング"), menus, index =>
            {
                Home.Narrative.Story.DecideAndSetMultiStoryEnding(multiStoryEndingIds[index]);
                // Closes menu levels and reopens this menu so the main story label is rebuilt.
                DebugMenu.Instance.Close(2);
                NarrativeDebug();
            });
        }));
        nodes.Add(("========================テスト========================", logDoNothing));
        nodes.Add(("\tストーリーノードテスト",() => 
        {
            var storyNodeIds = G.StoryNodeInfos.OrderBy(x => x.Id).Select(n => n.Id).ToList();
            var menus = G.StoryNodeInfos.OrderBy(x => x.Id).Select(n => n.LogHeader).ToList();
            
            DebugMenu.OpenTree(Game.Marker.T("ストーリーノードテスト"),menus, index =>
            {
                // Sets the node to test and loads the debug map, where that node is used.
                Narrative.StoryNodeInfoNodeId = storyNodeIds[index];
                GameManager.LoadMap(StoryProgressManager.DEBUG_MAP_ID);
            });
        }));
        nodes.Add(("\tシナリオコマンドテスト",() => 
        {
            Narrative.StoryNodeInfoNodeId = "sto9999_999";
            GameManager.LoadMap(StoryProgressManager.DEBUG_MAP_ID);
        }));
        nodes.Add(("\tシナリオ再生テスト",() => 
        {
            var scenarioIds = G.ScenarioInfos.OrderBy(x => x.Id).Select(n => n.Id).ToList();
            var menus = G.ScenarioInfos.OrderBy(x => x.Id).Select(n => n.LogHeader).ToList();
            
            // This variant passes the scenario's result codes to Execute; the next one discards
            // them.
            DebugMenu.OpenTree(Game.Marker.T("シナリオ再生テスト"),menus, async (index) =>
            {
                await GameManager.Ui.ScenarioPlayer.Play(scenarioIds[index], (codes) => Home.Narrative.Execute(codes));
            });
        }));
        nodes.Add(("\tシナリオ再生テスト (リザルトコマンド実行せず)",() => 
        {
            var scenarioIds = G.ScenarioInfos.OrderBy(x => x.Id).Select(n => n.Id).ToList();
            var menus = G.ScenarioInfos.OrderBy(x => x.Id).Select(n => n.LogHeader).ToList();
            
            DebugMenu.OpenTree(Game.Marker.T("シナリオ再生テスト (リザルトコマンド実行せず)"),menus, async (index) =>
            {
                await GameManager.Ui.ScenarioPlayer.Play(scenarioIds[index], _ => { });
            });
        }));
        nodes.Add(("=====================データー一覧=====================", logDoNothing));
        nodes.Add(("=======================フラグ=======================", logDoNothing));
        // Flag records from the three progression stores, shown one after another under their own
        // headers.
        nodes.Add(("\tフラグ確認",() => 
        {
            var items = new List<string>();
            items.Add("------------------実績------------------");
            items.AddRange(Home.Info.GameProgression.Achievement.KeyAmountRecords.Select(record => $"\t{record.Key} {record.Amount}"));
            items.Add("-------------プレイヤー進行度-------------");
            items.AddRange(Home.Info.GameProgression.PlayerProgression.KeyAmountRecords.Select(record => $"\t{record.Key} {record.Amount}"));
            items.Add("----------------戦闘進行度---------------");
            items.AddRange(Home.Info.GameProgression.BattleProgression.KeyAmountRecords.Select(record => $"\t{record.Key} {record.Amount}"));
            
            DebugMenu.OpenTree(Game.Marker.T("フラグ確認"),items, logDoNothing);
        }));
        nodes.Add(("\tフラグ追加 (DebugGameProgression)",() => 
        {
            Home.Instance.IncrementGameProgression("DebugGameProgression", 1);
        }));
        
        DebugMenu.OpenTree(Game.Marker.T("ナラティブデバッグ"),  nodes.Select(n => n.Item1).ToList(),i => nodes[i].Item2.Invoke());

        // Local functions capture mainStory and mainStoryId. Each passes itself to optionStory as
        // the callback, so the list is rebuilt with fresh state after a story change.
        void openMapStories()
        {
            var storyIds = GameMaster.ActorAll.StoryInfos.OrderBy(x => x.Id).ToList();
            
            var menus = storyIds.Select(n => $"[{Home.Narrative.Story.GetStoryState(n.Id)}] {n.Id}: {n.Title}").ToList();
            DebugMenu.OpenTree(Game.Marker.T("マップに発生中ストーリー一覧"),menus, index =>
            {
                optionStory(storyIds[index].Id, openMapStories);
            });
        }

        void openUnstartedStories()
        {
            var storyIds = Home.Narrative.Story.GetStoriesByState(Game.Story.Types.State.Unstarted).OrderBy(x => x.Id).ToList();
            
            var menus = storyIds.Select(n => n.LogHeader).ToList();
           
            DebugMenu.OpenTree(Game.Marker.T("未開始ストーリー一覧"), menus, index => optionStory(storyIds[index].Id, openUnstartedStories));
        }

        void openInProgressStories()
        {
            var storyIds = Home.Narrative.Story.GetStoriesByState(Game.Story.Types.State.InProgress).OrderBy(x => x.Id).ToList();
            
            var menus = storyIds.Select(n => Home.Narrative.Story.GetStoryCurrentNode(n.Id).LogHeader).ToList();
           
            DebugMenu.OpenTree(Game.Marker.T("進行中ストーリー一覧"), menus, index => optionStory(storyIds[index].Id, openInProgressStories));
        }

        void openLockedStories()
        {
            var storyIds = Home.Narrative.Story.GetStoriesByState(Game.Story.Types.State.Locked).OrderBy(x => x.Id).ToList();
            
            var menus = storyIds.Select(n => n.LogHeader).ToList();
           
            DebugMenu.OpenTree(Game.Marker.T("ロック中ストーリー一覧"), menus, index => optionStory(storyIds[index].Id, openLockedStories));
        }

        void openEndedStories()
        {
            var storyIds = Home.Narrative.Story.GetStoriesByState(Game.Story.Types.State.End).OrderBy(x => x.Id).ToList();
            
            var menus = storyIds.Select(n => n.LogHeader).ToList();
           
            DebugMenu.OpenTree(Game.Marker.T("終わったストーリー一覧"), menus, index => optionStory(storyIds[index].Id, openEndedStories));
        }

        void openMainStory()
        {
            if (mainStory == null)
            {
                return;
            }
            
            optionStory(mainStoryId, openMainStory);
        }
    }

    /// <summary>
    /// Shows a story's info, actors and nodes as read-only rows, then only the operations its state
    /// allows. Every operation gets storyId through the Action&lt;string&gt; slot and finishes by
    /// closing menus and calling action to rebuild the parent list.
    /// </summary>
    void optionStory(string storyId, Action action)
    {
        var info = G.FindStoryInfoById(storyId, true);
        var state = Home.Narrative.Story.GetStoryState(storyId);
        
        // Info rows map to the string overload of logDoNothing so they fit the Action<string>
        // list.
        var nodes = new List<(string, Action<string>)>()
        {
            ("=====================情報=====================", logDoNothing),
            (info.LogDebugInfo1, logDoNothing),
            (info.LogDebugInfo2, logDoNothing),
            (info.LogDebugInfo3, logDoNothing),
            ("==================登場役者一覧=================", logDoNothing)
        };

        foreach (var actorInfo in info.ActorInfos)
        {
            nodes.Add((actorInfo.LogAll, logDoNothing));
        }
        
        nodes.Add(("==================進行度一覧=================", logDoNothing));

        foreach (var nodeInfo in info.AllNodes)
        {
            nodes.Add((nodeInfo.LogHeader, logDoNothing));
        }
        
        nodes.Add(("=====================操作=====================", logDoNothing));

        // 終わったストーリーは再生しない
        if (state != Game.Story.Types.State.End)
        {
            nodes.Add(("進行度変更", id => optionNode(id, action)));
            // Ending a story also calls NextMainStory with the same id before the parent list is
            // refreshed.
            nodes.Add(("終わり", (storyId) => 
            {
                Home.Narrative.Story.EndStory(storyId);
                Home.Narrative.Story.NextMainStory(storyId);

                DebugMenu.Instance.Close(2);
                action.Invoke();
            }));
        }

        // Locking is offered only for unstarted or in-progress stories, and unlocking only for
        // locked ones.
        if (state == Game.Story.Types.State.Unstarted || state == Game.Story.Types.State.InProgress)
        {
            nodes.Add(("ロック", storyId => 
            {
                Home.Narrative.Story.LockStory(storyId);

                DebugMenu.Instance.Close(2);
                action.Invoke();
            }));
        }
        
        if (state == Game.Story.Types.State.Locked)
        {
            nodes.Add(("ロック解除", storyId => 
            {
                Home.Narrative.Story.UnlockStory(storyId);

                DebugMenu.Instance.Close(2);
                action.Invoke();
            }));
        }

        // Reset is offered in every state, ended stories included.
        nodes.Add(("リセット", storyId => 
        {
            Home.Narrative.Story.ResetStory(storyId);

            DebugMenu.Instance.Close(2);
            action.Invoke();
        }));
        
        DebugMenu.OpenTree(Game.Marker.T(info.LogHeader ?? ""),nodes.Select(n => n.Item1).ToList(),i => nodes[i].Item2.Invoke(storyId));
    }

    /// <summary>
    /// Pushed nodes are marked "↓ " and choosing one rewinds to it; unpushed nodes are marked "↑ "
    /// and choosing one pushes it.
    /// </summary>
    void optionNode(string storyId, Action action)
    {
        var treeNodes = new List<string>();
        
        treeNodes.Add("進行度 (一番目は進行中)");
        treeNodes.AddRange(Home.Narrative.Story.GetPushedStoryNodeIds(storyId).Select(nodeId => "↓ " + nodeId));
        treeNodes.Add("進行してないノード");
        treeNodes.AddRange(Home.Narrative.Story.GetUnpushedStoryNodeIds(storyId).Select(nodeId => "↑ " + nodeId));
        
        DebugMenu.OpenTree(Game.Marker.T("進行度変更: " + storyId), treeNodes, index =>
        {
            var selectedEntry = treeNodes[index];
            if (selectedEntry.Contains("↓ "))
            {
                // Strips the two-character prefix so only the node id remains.
                var nodeId = selectedEntry.Substring("↓ ".Length, selectedEntry.Length - "↓ ".Length);
                // Pops until the selected node is current. Choosing the first pushed entry,
                // already current, pops nothing.
                while (Home.Narrative.Story.GetStoryCurrentNode(storyId).Id != nodeId)
                {
                    Home.Narrative.Story.PopStoryNode(storyId);
                }

                // Closes three levels and then reopens the parent list, the story options and this
                // menu in that order, so the stack is rebuilt with the new progress.
                DebugMenu.Instance.Close(3);
                action.Invoke();
                optionStory(storyId, action);
                optionNode(storyId, action);
                return;
            }

            if (selectedEntry.Contains("↑ "))
            {
                Home.Narrative.Story.PushStoryNode(selectedEntry.Substring("↑ ".Length, selectedEntry.Length - "↑ ".Length));
                
                DebugMenu.Instance.Close(3);
                action.Invoke();
                optionStory(storyId, action);
                optionNode(storyId, action);
            }
        });
    }

    public void ToggleResidentUi()
    {
        // The flag starts true, so the first call sends Active = false.
        residentUiActive_ = !residentUiActive_;
        GameManager.Ui.ViewObservable.Send(new Command.DebugSetUiActiveResponse()
        {
            Active = residentUiActive_,
        });
    }

    /// <summary>
    /// Sends a response naming only the PartyAction view.
    /// </summary>
    public void TogglePartyActionUi()
    {
        GameManager.Ui.ViewObservable.Send(new Command.DebugSetUiActiveResponse()
        {
            SpecifyView = "PartyAction",
        });
    }

    bool residentUiActive_ = true;

    /// <summary>
    /// Three overloads so separator rows fit slots typed as Action, Action&lt;int&gt; and
    /// Action&lt;string&gt;.
    /// </summary>
    void logDoNothing() => Debug.Log("Do nothing.");
    void logDoNothing(int _) =>  Debug.Log("Do nothing.");
    void logDoNothing(string _) =>  Debug.Log("Do nothing.");

    /// <summary>
    /// Toggles mute: a non-zero volume is saved and replaced with 0, and a zero volume is restored
    /// from the saved value. If the volume was already 0 on the first call, the saved value is 0
    /// and nothing changes.
    /// </summary>
    public void SwitchMasterVolume()
    {
        if (AudioSystem.Instance.VolumeMaster == 0f)
        {
            AudioSystem.Instance.VolumeMaster = beforeVolumeMaster_;
            return;
        }
        
        // For example, 0.8 is saved here and the next call restores 0.8.
        beforeVolumeMaster_ = AudioSystem.Instance.VolumeMaster;
        AudioSystem.Instance.VolumeMaster = 0f;
        return;
    }
    
    public void SwitchBgmVolume()
    {
        if (AudioSystem.Instance.VolumeBGM == 0f)
        {
            AudioSystem.Instance.VolumeBGM = beforeVolumeBgm_;
            return;
        }
        
        beforeVolumeBgm_ = AudioSystem.Instance.VolumeBGM;
        AudioSystem.Instance.VolumeBGM = 0f;
        return;
    }
    
    public void SwitchSeVolume()
    {
        if (AudioSystem.Instance.VolumeSE == 0f)
        {
            AudioSystem.Instance.VolumeSE = beforeVolumeSe_;
            return;
        }
        
        beforeVolumeSe_ = AudioSystem.Instance.VolumeSE;
        AudioSystem.Instance.VolumeSE = 0f;
        return;
    }
    
    /// <summary>
    /// Set by doSelectUseActionSkillFigure and read by doUseActionSkill in the following menu.
    /// </summary>
    private int selectFigureId_;
    /// <summary>
    /// Volumes saved before muting, one per channel. They start at 0 until the first mute.
    /// </summary>
    private float beforeVolumeMaster_ = 0f;
    private float beforeVolumeBgm_ = 0f;
    private float beforeVolumeSe_ = 0f;
}
