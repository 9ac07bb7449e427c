/*
 * Builds the dungeon map each time the game scene loads and turns game-logic events from
 * GameMaster into Unity-side effects: music, UI pages, dropped-item gimmicks and time scale. It
 * also offers static entry points for floor changes and skill pickup. Awake subscribes to
 * GameMaster's event streams. Start waits for the UI to call OnUiCreateFinished, builds the map
 * from the static mapId_, waits until the map reports completion, and then starts the game.
 * LoadMap stores the next map id in that static, disposes GameMaster and reloads the scene, so the
 * next Start reads the id. FixedUpdate and Update forward frames to GameMaster, and Update also
 * handles function-key debug shortcuts.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.FloorLayer;
using Quabetro.Middleware;
using Game;

using Master;
using UiAction;
using UnityEngine.SceneManagement;

public class GameManager : MonoSingleton<GameManager>
{
    // ----------------
    // 変数：参照 委譲
    // ----------------

    public static GameBoard GameBoard => Instance.gameBoard_;
    /// <summary>
    /// These static accessors read the fields of whatever object Instance returns, so they reach
    /// the current scene's manager.
    /// </summary>
    public static Ui.UiMediator.UiMediator Ui => Instance.uiMediator_;

    public static CameraHandler CameraHandler => Instance.cameraHandler_;
    public static FloorLayerManager FloorLayerManager => Instance.floorLayerManager_;
    public static VolumeTriggerManager VolumeTriggerManager => Instance.volumeTriggerManager_;

    public System.Action<int> SetResidentUiOrder { get; set; }

    // ----------------
    // 変数：Editor 用
    // ----------------

    [SerializeField] GameBoard gameBoard_;
    [SerializeField] Ui.UiMediator.UiMediator uiMediator_;
    CameraHandler cameraHandler_ = new CameraHandler();
    /// <summary>
    /// Null until Start assigns it right after GameMaster.Instance.Init(). Reading
    /// FloorLayerManager before then returns null. The same holds for volumeTriggerManager_.
    /// </summary>
    FloorLayerManager floorLayerManager_ = null;
    VolumeTriggerManager volumeTriggerManager_ = null;

    public static bool ClearConsoleLogOnStart = false;
    /// <summary>
    /// The alert-signal filter in Awake reads this flag on every event, so switching it at runtime
    /// takes effect on the next signal.
    /// </summary>
    public static bool CreateAlertSignalDebugObject;
    /// <summary>
    /// Static so the id outlives the scene reload in LoadMap. LoadMap ignores ids of 0 or less, so
    /// LoadMap(0) rebuilds the map that was last stored.
    /// </summary>
    static int mapId_;
    public static int PlayerFigureTemplateId;
    public static int DebugControlFigureId;
    /// <summary>
    /// Read once in Start, after the map is built, to decide whether to auto-complete party plans.
    /// </summary>
    public static bool CompletePartyPlanAtGameStart;
    /// <summary>
    /// Set only by OnUiCreateFinished. Start blocks until it becomes true and nothing here clears
    /// it again.
    /// </summary>
    bool isUiCreated_ = false;

    public InitializeDownloadPanel DownloadPanel;

    protected override void Awake()
    {
        // The base singleton setup runs first so that Instance is in place before any handler
        // below can fire.
        base.Awake();
        GameBoot.StartScene();
        var master = GameMaster.Instance;
        // AddTo(this) disposes each subscription when this component's GameObject is destroyed, so
        // a scene reload drops every handler. Async handlers are started with Forget and never
        // awaited, so events are not queued behind each other.
        master.OnAmbientEventNotice.Subscribe(onAmbientEventNotice).AddTo(this);
        master.OnOpenMenu.Subscribe(res => doOpenMenu(res).Forget()).AddTo(this);
        master.OnGoToDungeon.Subscribe(doGoToDungeon).AddTo(this);
        master.OnDropItem.Subscribe(res => onDropItem(res).Forget()).AddTo(this);
        master.OnPlaySound.Subscribe(res => doPlaySound(res).Forget()).AddTo(this);
        master.OnChangeGameTimeSpeed.Subscribe(updateWorldTime).AddTo(this);
        GameMaster.FigureAll.OnDeath.Subscribe(res => changeAudioSystem(res.FigureId)).AddTo(this);
        // Only alert signals that arrive while the debug flag is set spawn a marker sphere.
        GameMaster.FigureAll.OnAlertSignal.Where(_ => CreateAlertSignalDebugObject)
            .Subscribe(res => doCreateAlertMarkObject(res).Forget()).AddTo(this);
    }

    // ----------------
    // メソッド：ゲーム進行
    // ----------------

    public static void GoToNextFloor(int goToNextCount = 1)
    {
        // Each step runs the narrative's floor event and then GameMaster's floor advance. A count
        // of 0 or less skips the loop, but the save and reload below still run.
        for (var i = 0; i < goToNextCount; i++)
        {
            Home.Narrative.ExecuteEventGoToNextFloor();
            GameMaster.Instance.GoToNextFloor();
        }

        // The save happens once, after every advance and before the scene reload, so it records
        // the final floor.
        StateSerializer.SaveAll(0, true); // オートセーブ
        
        // A current stage id of 0 after advancing sends the player home. Any other id reloads the
        // scene with the map id already stored.
        if (GameMaster.ReadField.Map.CurrentStageId == 0)
        {
            GoToHome();
        }
        else
        {
            LoadMap();
        }
    }

    public static void GoToHome()
    {
        // Shops are re-picked and the dungeon state is left before the home map loads, so the new
        // scene starts from that state.
        Singleton<ShopGenerator>.Instance.RePickAllShop();
        GameMaster.Instance.DungeonEscape();
        LoadMap(GameBoot.HomeMapId);
    }

    public static void LoadMap(int mapId = 0)
    {
        if (mapId > 0) mapId_ = mapId;
        // GameMaster is disposed before the reload, but only when Instance tests true.
        if (GameMaster.Instance) GameMaster.Instance.Dispose();
        // Time.timeScale is global and survives scene loads, so a speed set through
        // updateWorldTime is reset here.
        Time.timeScale = 1f;
        SceneManager.LoadScene("GameScene");
    }

    async UniTask Start()
    {
        // The camera stays off while the map builds and is switched back on near the end of Start.
        CameraHandler.PlayerCamera.DisableCamera();
        // Physics stepping stays off until the map reports Completed, then it is switched back on.
        Physics.autoSimulation = false;
        if (ClearConsoleLogOnStart) ConsoleProDebug.Clear();
        if (MonoSingleton<AudioSystem>.Instance) MonoSingleton<AudioSystem>.Instance.Pause(true);
        // The loading page opens first, and its type name is passed to CreateMapCommand as UiName.
        var page = await Ui.OpenPage<LoadingPage>(new PageOption { PlayUiSe = false }, false);
        // Preloading runs without being awaited and is cancelled when this object is destroyed.
        var _ = Singleton<Toybox>.Instance.Preload(this.GetCancellationTokenOnDestroy());

        // GameMaster must be initialised before the two managers are created and before CreateMap
        // is sent.
        GameMaster.Instance.Init();
        floorLayerManager_ = FloorLayerManager.Create();
        volumeTriggerManager_ = VolumeTriggerManager.Create();
        // Polled once per frame. If OnUiCreateFinished is never called, Start waits here
        // indefinitely.
        await UniTask.WaitUntil(() => isUiCreated_);

        // An unknown map id is only logged. CreateMap is still sent with that id.
        if (G.FindMapTemplateById(mapId_, false) == null)
            Debug.LogError(Marker.D($"存在しないマップ Id: {mapId_}.\nConfig で無効な値を設定している？").Text);
        
        GameMaster.GameBoard.CreateMap(new Command.CreateMapCommand
        {
            MapTemplateId = mapId_,
            UiName = page.GetType().Name,
        });
        // Map creation finishes asynchronously, so Start waits for the map's Completed flag before
        // it restores physics and audio.
        await UniTask.WaitUntil(() => GameMaster.ReadField.Map.Completed.Value);
        
        Physics.autoSimulation = true;
        // ゆっくり暗幕を解除
        await Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, 0.05f);
        // The empty page takes the place of the loading page and is not awaited.
        Ui.OpenPage<EmptyPage>(new PageOption { PlayUiSe = false }, false).Forget();
        if (MonoSingleton<AudioSystem>.Instance) MonoSingleton<AudioSystem>.Instance.Pause(false);
        if (CompletePartyPlanAtGameStart)
        {
            // Debug option: each party plan that starts has its required tasks completed at once.
            // The subscription ends when this GameObject is destroyed.
            GameMaster.FigureAll.OnStartPartyPlan.Subscribe(res =>
            {
                var planInfo = G.FindPartyPlanInfoById(res.PartyPlanInfoId);
                GameMaster.Player.CompleteByPlanTasks(planInfo.RequiredPlanTaskIds);
            })
                .AddTo(gameObject);
        }

        GameDebugMenuListener.GetSceneAllLights();
        // Light shadows are switched by their distance from the player's figure, using a radius of
        // 15.
        GameDebugMenuListener.SetAllLightShadowActiveWithDistance(gameBoard_.GetFigure(GameMaster.Player.Figure.Id).Transform, 15f);
        EffectPool.Clear();
        CameraHandler.PlayerCamera.EnableCamera();
        // GameStart comes after the camera is enabled. The floor intro is awaited last, so Start
        // finishes only after the intro is shown.
        GameMaster.Instance.GameStart();
        await playEnterFloor();
    }

    async UniTask playEnterFloor()
    {
        // The intro starts 1000 ms after game start. Stage music plays only when a current stage
        // exists and its Bgm name is not empty.
        await UniTask.Delay(1000);
        if (GameMaster.ReadField.Map.CurrentStage != null)
        {
            if (!string.IsNullOrEmpty(GameMaster.ReadField.Map.CurrentStage.Bgm))
            {
                MonoSingleton<AudioSystem>.Instance.PlayBgm(GameMaster.ReadField.Map.CurrentStage.Bgm);
            }
        }

        // The overlay fade runs without being awaited, so the floor name appears while the fade is
        // still in progress.
        Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.1f).ForgetWithErrorHandling();
        Ui.AnimationMessage(GameMaster.ReadField.Map.FloorName, "261_NewArea");
    }

    void FixedUpdate()
    {
        // Game logic advances on the fixed physics step, which is separate from the per-frame
        // Update below.
        GameMaster.Instance.UpdateFrame();
    }

    void Update()
    {
        GameMaster.Instance.Update();
        
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // F1 adds the status "DebugStatus001" to the player and then to each party member, and
            // logs the resulting count for each.
            var info = GameMaster.GameDebug.AddStatus(GameMaster.ReadField.Player.Id, "DebugStatus001");
            Debug.Log($"{GameMaster.ReadField.Player.Template.Name} に [デバッグ]無敵 状態を追加 Count: {info.Count}");
            foreach (var member in GameMaster.ReadField.Player.PartyMembers)
            {
                info = GameMaster.GameDebug.AddStatus(member.Id, "DebugStatus001");
                Debug.Log($"{member.LogName} に [デバッグ]無敵 状態を追加 Count: {info.Count}");
            }
            
            FindObjectOfType<CanvasLog>().Log($"デバッグ機能：プレイヤー含むパーティメンバーに無敵を付与");
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            // F2 adds a single heal potion to the player.
            var item = GameMaster.GameDebug.AddItem(GameMaster.ReadField.Player.Id, KeyItem.HEAL_POTION_ITEM_TEMPLATE_ID, 1);
            var figure = GameMaster.ReadField.Player;
            Debug.Log($"{figure.Template.Name} に 1003(回復瓶) アイテムを追加 Count: {item.Count}");
            FindObjectOfType<CanvasLog>().Log($"デバッグ機能：プレイヤーに回復瓶を追加");
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            var figure = GameMaster.ReadField.Player;
            // F3 adds 99 of every item flagged as an ingredient.
            foreach (var item in G.Items.Where((item) => item.IsIngredient))
            {
                var itemData = GameMaster.GameDebug.AddItem(GameMaster.ReadField.Player.Id, item.Id, 99);
            }
            Debug.Log($"{figure.Template.Name} に 全ての食材を追加");
            FindObjectOfType<CanvasLog>().Log($"デバッグ機能：プレイヤーにすべての食材を追加");
        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            // F4 calls the toggle, and its boolean result chooses which of the two messages is
            // logged.
            if (GameMaster.GameDebug.ChangeNotPlayersInFight())
            {
                FindObjectOfType<CanvasLog>().Log($"デバッグ機能：プレイヤー以外のFigureは戦闘可能状態に変更");
            }
            else
            {
                FindObjectOfType<CanvasLog>().Log($"デバッグ機能：プレイヤー以外のFigureは戦闘不可状態に変更");
            }
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            // LoadData runs as a coroutine, so Configure and the scenario player reload in this
            // same frame, before the downloads and data loading have finished.
            StartCoroutine(LoadData());
            Configure.Reload();
            Ui.ScenarioPlayer.Reload().Forget();
        }
        if (Input.GetKeyDown(KeyCode.F8))
        {
            // Passing 0 keeps the stored map id, so F8 rebuilds the current map.
            LoadMap(0);
        }

        if (Input.GetKey(KeyCode.F9))
        {
            // GetKey is true on every frame the key is held, unlike the GetKeyDown checks above.
            // Holding F9 therefore calls GoToNextFloor on each of those frames, and the same
            // applies to F11 and Pause below.
            GoToNextFloor();
        }
        
        if (Input.GetKey(KeyCode.F11))
        {
            Ui.OpenPage<ControllerSettingPage>(null, false).Forget();
        }

        if (Input.GetKey(KeyCode.Pause))
        {
            // Debug.Break pauses play mode in the editor.
            Debug.Break();
        }
    }

    public IEnumerator LoadData()
    {
        // The steps run in order: resolve config, download the initial pack, then download the
        // CFS. Only after that is G initialised from RogueFileSystem and all master data loaded.
        yield return DependencyResolver.ResolveConfigCoroutine();
        // Download progress is only logged, with the download type and its progress value.
        DownloadPanel.CfsProgressCallback = (type, progress) => Debug.Log($"Downloading {type}: {progress}");
        yield return DownloadPanel.DownloadInitialPack();
        yield return DownloadPanel.DownloadCfs();
        G.Init(RogueFileSystem.Instance);
        G.LoadAll();
        GameDebugMenuListener.Init();
        
        var uiInputSystem = MonoSingleton<TdUiInputSystem>.Instance;
        uiInputSystem.RebindUiKeybindings();
        // The rebuilt map replaces the one the scene's start switched on: it is switched on in turn.
        uiInputSystem.Enable();

        // The debug helper is refreshed last, after the master data and key bindings have been
        // reloaded.
        GameMaster.GameDebug.Refresh();
    }

    public async UniTaskVoid ReturnToGameFromMenu()
    {
        Ui.OpenPage<EmptyPage>(null, false).Forget();
        // After a 200 ms wait, the performance state is ended on GameMaster.
        await UniTask.Delay(200);
        GameMaster.Instance.PerformanceEnd();
    }
    
    public void OnUiCreateFinished() => isUiCreated_ = true;

    /// <summary>
    /// The game stays paused and the player stays in Menu mode for as long as the page's await
    /// lasts. After that, the mode is set from the battle state, not from a saved earlier mode.
    /// </summary>
    public async UniTask GoPageWithPause(string pageName, PageOption option = null)
    {
        GameMaster.Instance.GamePauseStart();
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.Menu);
        await Ui.OpenPage(pageName, option, true);
        GameMaster.Instance.GamePauseEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
    }

    /// <summary>
    /// Uses the same pause bracket as GoPageWithPause, but around a modal.
    /// </summary>
    public async UniTask ShowModalWithPause(string modalName, ModalOption option = null)
    {
        GameMaster.Instance.GamePauseStart();
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.Menu);
        await Ui.OpenModal(modalName, option);
        GameMaster.Instance.GamePauseEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
    }
    
    /// <summary>
    /// Uses the same pause bracket, and returns the value the modal closed with.
    /// </summary>
    public async UniTask<T> ShowModalWithPause<T>(string modalName, ModalOption option = null)
    {
        GameMaster.Instance.GamePauseStart();
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.Menu);
        var result = await Ui.OpenModal<T>(modalName, option);
        GameMaster.Instance.GamePauseEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
        return result;
    }
    
    void updateWorldTime(float timeScale)
    {
        // Sets the global time scale. LoadMap resets it to 1 on the next scene load.
        Time.timeScale = timeScale;
    }

    private void onAmbientEventNotice(AmbientEventType eventType)
    {
        // Elite fight start switches to the elite track. Elite or boss fight end or death returns
        // to the stage's own track. Event types not listed are ignored.
        switch (eventType)
        {
            case AmbientEventType.OnStartInfightElite:
                MonoSingleton<AudioSystem>.Instance.PlayBgm("005_EliteBattle");
                break;
            case AmbientEventType.OnEndInfightElite:
            case AmbientEventType.OnDeathElite:
            case AmbientEventType.OnEndInfightBoss:
            case AmbientEventType.OnDeathBoss:
                MonoSingleton<AudioSystem>.Instance.PlayBgm(
                    GameMaster.ReadField.Map.CurrentStage.Bgm);
                break;
            case AmbientEventType.OnRetryLastCamp:
                MonoSingleton<AudioSystem>.Instance.PlayBgm(
                    GameMaster.ReadField.Map.CurrentStage.Bgm);
                // The retry sequence starts only after the stage music has been restored.
                doRetryLastCamp().Forget();
                break;
        }
    }

    private async UniTask doRetryLastCamp()
    {
        // The overlay fades, holds for 600 ms, fades back, then waits another 100 ms. The waits
        // are cancelled if this object is destroyed.
        await Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, 0.16f);
        await UniTask.Delay(600, cancellationToken: this.GetCancellationTokenOnDestroy());
        await Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.16f);
        await UniTask.Delay(100, cancellationToken: this.GetCancellationTokenOnDestroy());
        // The messages close with north, the skill button: the battle input is off while they show.
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.Menu);

        // The debt text is shown first, and DebtRepayment is applied only after the player closes
        // that message.
        if (GameMaster.Player.DebtRepaymentIfNeeded(out var debtRepaymentText))
        {
            await Ui.WaitCloseMessageModal(debtRepaymentText,
                UiCommonAction.GetItemIconAddress(GameMaster.ReadField.Map.LostItemOnRetry.Icon),
                UiFooter.Location.Height,
                UiFooter.BackgroundSize.Small);
            GameMaster.Player.DebtRepayment();
        }
        
        // One frame passes between the debt step and the retry-payment check.
        await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
        
        // The retry payment follows the same pattern as the debt step: the message first, then the
        // deduction once the message is closed.
        if (GameMaster.Player.PaymentForRetryIfNeeded(out var paymentForRetryText))
        {
            await Ui.WaitCloseMessageModal(paymentForRetryText,
                UiCommonAction.GetItemIconAddress(GameMaster.ReadField.Map.LostItemOnRetry.Icon),
                UiFooter.Location.Height,
                UiFooter.BackgroundSize.Small);
            GameMaster.Player.PaymentForRetry();
        }
        // Battle input is switched back on only after both message steps are finished.
        GameMaster.Player.ChangeOperationModeByBattle();
    }

    async UniTask doOpenMenu(Command.OpenMenuResponse res)
    {
        // The performance state lasts for as long as the page's await lasts.
        GameMaster.Instance.PerformanceStart();
        await Ui.OpenPage(res.PagePath, null, false);
        GameMaster.Instance.PerformanceEnd();
    }

    void doGoToDungeon(Command.MoveMapResponse res)
    {
        LoadMap(res.MapId);
    }

    async UniTaskVoid onDropItem(Command.DropItemResponse res)
    {
        // A null or empty prefab address falls back to the default drop-item prefab.
        var prefabAddr = res.PrefabAddr.IsNullOrEmpty() ? "006_DropItem" : res.PrefabAddr;
        switch (res.Type)
        {
            case Command.DropItemResponse.Types.Type.Choice:
            {
                // Choice puts all items and the lottery id into one gimmick. It is placed only
                // when Init succeeds and is destroyed otherwise.
                var gimmick = await Singleton<Toybox>.Instance.CreateGimmick<DropItemGimmick>(prefabAddr,
                    this.GetCancellationTokenOnDestroy());
                gimmick.DropItemLottId = res.LottId;
                gimmick.SetDropItems(res.Items);
                if (await gimmick.Init())
                {
                    gimmick.SetPosition(res.Position.ToUnity());
                }
                else
                {
                    gimmick.Destroy();
                }

                break;
            }
            case Command.DropItemResponse.Types.Type.PickUp:
            {
                var items = new List<Command.DropItemResponse.Types.DropItemInfo>();
                foreach (var itemInfo in res.Items)
                {
                    // Gold drops as one pickup carrying its full Count. Every other
                    // template is split into Count separate pickups of 1, so a count of 5 scatters
                    // five gimmicks. A Count of 0 or less adds nothing for that item.
                    if (itemInfo.TemplateId == KeyItem.GOLD_ITEM_TEMPLATE_ID)
                    {
                        items.Add(new Command.DropItemResponse.Types.DropItemInfo
                        {
                            TemplateId = itemInfo.TemplateId,
                            Count = itemInfo.Count,
                        });
                    }
                    else
                    {
                        for (var i = 0; i < itemInfo.Count; i++)
                        {
                            items.Add(new Command.DropItemResponse.Types.DropItemInfo
                            {
                                TemplateId = itemInfo.TemplateId,
                                Count = 1,
                            });
                        }
                    }
                }

                // The scattering runs without being awaited, so onDropItem returns before the
                // pickups appear.
                createPickUpDropItemGimmicks(prefabAddr, items, res.Position.ToUnity()).Forget();

                break;
            }
        }
    }

    async UniTaskVoid createPickUpDropItemGimmicks(
        string prefabAddr,
        List<Command.DropItemResponse.Types.DropItemInfo> items,
        Vector3 position)
    {
        // Items are spread evenly around a circle that starts at a random angle, with some jitter
        // added. For 4 items and a start of 100, the base angles are 100, 190, 280 and 370. The
        // jitter is 90/4 = 22 in integer division, so Random.Range gives an offset from -22 to 21.
        var count = items.Count;
        var totalFrame = 6;
        var degree = UnityEngine.Random.Range(0, 360);
        var itemDegree = new Dictionary<Command.DropItemResponse.Types.DropItemInfo, float>();
        var frameItems = new Dictionary<int, List<Command.DropItemResponse.Types.DropItemInfo>>();
        for (var f = 0; f < totalFrame; f++)
        {
            frameItems[f] = new List<Command.DropItemResponse.Types.DropItemInfo>();
        }

        for (var i = 0; i < count; i++)
        {
            var item = items[i];
            float itemAngle = degree + Mathf.Lerp(0, 360, (float)i / count);
            // With more than 90 items, the integer division gives 0 and Range(0,0) adds no jitter.
            // With 0 items this loop never runs, so the division never happens.
            var jitterDegree = 90 / count;
            itemAngle += UnityEngine.Random.Range(-jitterDegree, jitterDegree);
            itemDegree.Add(item, itemAngle);

            // Each item is given a random frame from 0 to 5, which spreads gimmick creation over
            // six frames.
            var randomFrame = UnityEngine.Random.Range(0, totalFrame);
            frameItems[randomFrame].Add(item);
        }

        for (var f = 0; f < totalFrame; f++)
        {
            foreach (var item in frameItems[f])
            {
                // Within one frame, gimmicks are created one after another. A gimmick whose Init
                // fails is destroyed and never placed.
                var gimmick = await Singleton<Toybox>.Instance.CreateGimmick<DropItemGimmick>(prefabAddr,
                    this.GetCancellationTokenOnDestroy());
                gimmick.SetDropItems(item);
                if (await gimmick.Init())
                {
                    gimmick.SetPositionByDegree(position, itemDegree[item]).Forget();
                }
                else
                {
                    gimmick.Destroy();
                }
            }

            // Yielding after each frame bucket moves the next bucket's spawns to a later frame.
            await UniTask.Yield();
        }
    }

    public static async UniTask ChoiceSettingActiveSkill(int itemTemplateId)
    {
        var item = G.FindItemById(itemTemplateId);
        // Only attack, support and passive skill items are handled, and any other item returns at
        // once.
        if (!item.ContainsItemType(new[] { ItemType.AttackTech, ItemType.SupportTech, ItemType.PassiveItem }))
        {
            return;
        }
        // The candidates are home figures that can use this item template. One of them is picked
        // at random.
        var figures = Home.Info.Figures.Where((f) => item.IsAvailableFigure(f.Template.Id));

        if (figures.Count() == 0)
        {
            Logger.LogWarning($"装備できるキャラが見つかりません。 ItemTemplateId: {itemTemplateId}");
            return;
        }
        
        // 今はランダムで決める
        var figure = figures.RandomAt();

        // The item is read from the chosen figure's own item box.
        var itemData = figure.Inventory.ItemBox.GetItem(item.Id);

        var choiceItemId = itemData.Id;
        var showNewItemDesc = true;
        var msgDesc = "取得するスキルを選んで下さい";
        var slotData = figure.Inventory.SkillSlot.Get(item.SlotType);
        // When the slot for this item's type is occupied, a selection modal offers the new item
        // and the equipped one, and it returns the chosen item's id.
        if (slotData.Equipped)
        {
            var equippedItem = slotData.Item;

            var infoParams = new List<ImageSelectionModal.SelectTargetModalInfoParam>
            {
                new()
                {
                    Message = msgDesc + "\n \n" + getItemSelectMessage(itemData.Template),
                    IconAddress = itemData.Template.Icon,
                    Id = itemData.Id,
                },
                new()
                {
                    Message = msgDesc + "\n \n" + getItemSelectMessage(equippedItem.Template),
                    IconAddress = equippedItem.Template.Icon,
                    Id = equippedItem.Id,
                },
            };

            var buttonInfoList = new List<BrowserUi.CommonComponent.ButtonInfoContainer.ButtonInfoStruct>();
            buttonInfoList.Add(new BrowserUi.CommonComponent.ButtonInfoContainer.ButtonInfoStruct
            {
                ButtonType = GamePadIconFactory.QuabetroGamePadIconType.South,
                Message = "決定"
            });
            buttonInfoList.Add(new BrowserUi.CommonComponent.ButtonInfoContainer.ButtonInfoStruct
            {
                ButtonType = GamePadIconFactory.QuabetroGamePadIconType.DPadLeftRight,
                Message = "選択"
            });
            var param = new ImageSelectionModal.SelectTargetModalParam
            {
                InfoParams = infoParams,
                ButtonInfoList = buttonInfoList,
            };
            choiceItemId = await Ui.OpenModal<ImageSelectionModal, int>(new ModalOption { Param = param, });
            // The acquired-skill message is shown only if the new item was chosen. Choosing the
            // old one still re-equips it below.
            showNewItemDesc = choiceItemId == itemData.Id;
        }

        GameMaster.Player.EquipSkillSlot(figure.Id, choiceItemId);
        
        if (showNewItemDesc)
        {
            var message = $"スキル「{itemData.Template.Name}」を習得しました";
            Ui.CommonMessage(message, 3f);
            // The delay ignores time scale, so it lasts 3000 ms even while the game is paused.
            await UniTask.Delay(3000, true);
        }
    }

    /// <summary>
    /// Returns true only when the new skill ends up equipped. It returns false for the wrong item
    /// type, for no eligible figure, or when the same template is already in the slot.
    /// </summary>
    public static async UniTask<bool> ReplaceActiveSkill(int itemTemplateId)
    {
        var item = G.FindItemById(itemTemplateId);
        if (!item.ContainsItemType(new[] { ItemType.AttackTech, ItemType.SupportTech, ItemType.PassiveItem }))
        {
            return false;
        }
        var figures = Home.Info.Figures.Where((f) => item.IsAvailableFigure(f.Template.Id));

        if (figures.Count() == 0)
        {
            Logger.LogWarning($"装備できるキャラが見つかりません。 ItemTemplateId: {itemTemplateId}");
            return false;
        }

        var figure = figures.RandomAt();
        var itemData = figure.Inventory.ItemBox.GetItem(item.Id);
        var choiceItemId = itemData.Id;
        var slotData = figure.Inventory.SkillSlot.Get(item.SlotType);
        if (slotData.Equipped && slotData.Item.TemplateId == itemTemplateId)
        {
            return false;
        }

        var isChange = true;
        // For an occupied slot, the pickup message is shown first. The confirm modal then decides,
        // and it accepts no input for the first 0.5 s. An empty slot skips all of this and keeps
        // isChange true.
        if (slotData.Equipped)
        {
            await Ui.AsyncGetItemMessage(itemTemplateId, "スキルを入手しました", false);
            var replaceParam = new ReplaceItemModal.Param
            {
                DialogueTitle = "スキル入替確認",
                OriginInfoTitle = "所持しているスキル",
                OriginInfoName = slotData.Item.Template.Name,
                OriginInfoDesc = slotData.Item.Template.Desc,
                OriginInfoIcon = UiCommonAction.GetItemIconAddress(slotData.Item.Template.Icon),
                ReplaceInfoTitle = "新しいスキル",
                ReplaceInfoName = itemData.Template.Name,
                ReplaceInfoMsg = itemData.Template.Desc,
                ReplaceInfoIcon = UiCommonAction.GetItemIconAddress(itemData.Template.Icon),
                QuestionMsg = "スキルを入替ますか？",
            };
            isChange = await Ui.OpenModal<ReplaceItemModal, bool>(new ModalOption
            {
                Param = replaceParam,
                DelayAcceptInputSecond = 0.5f,
            });
        }

        if (isChange)
        {
            GameMaster.Player.EquipSkillSlot(figure.Id, choiceItemId);
            Ui.RightMessage(itemData.Template.Name,
                UiCommonAction.GetItemIconAddress(itemData.Template.Icon),
                1,
                "",
                Command.RightMessageResponse.Types.Decoration.Normal,
                false);
            // Replacing a skill shows the learned message for 3 s. Filling an empty slot shows the
            // pickup message instead.
            if (slotData.Equipped)
            {
                var message = $"スキル「{itemData.Template.Name}」を習得しました";
                Ui.CommonMessage(message, 3f);
                await UniTask.Delay(3000, true);
            }
            else
            {
                await Ui.AsyncGetItemMessage(itemData.Template.Id, "スキルを入手しました", false);
            }
        }

        return isChange;
    }

    static string getItemSelectMessage(ItemTemplate itemData)
    {
        var text = itemData.Name;
        // Skill-type templates get a coloured category label joined to the name by a full-width
        // space. A skill template whose ItemType is not one of the four listed cases keeps the
        // plain name. The description is always appended after a blank line.
        var isSkill = itemData.IsPassiveItem || itemData.IsActiveSkillItem || itemData.IsAmuletItem;
        if (isSkill)
        {
            switch (itemData.ItemType)
            {
                case ItemType.Amulet:
                    text = UiCommonAction.SetTextColor("身体変化\u3000" + text, new Color32(232, 82, 152, 255));
                    break;
                case ItemType.AttackTech:
                    text = UiCommonAction.SetTextColor("主力スキル\u3000" + text, new Color32(234, 85, 50, 255));
                    break;
                case ItemType.SupportTech:
                    text = UiCommonAction.SetTextColor("補助スキル\u3000" + text, Color.yellow);
                    break;
                case ItemType.PassiveItem:
                    text = UiCommonAction.SetTextColor("パッシブスキル\u3000" + text, Color.cyan);
                    break;
            }
        }

        return text + "\n \n" + itemData.Desc;
    }

    async UniTaskVoid doPlaySound(Command.PlaySoundResponse cmd)
    {
        switch (cmd.PlayType)
        {
            case Command.PlaySoundResponse.Types.PlayType.Bgm:
                // An empty BGM name fades out the current music over 1 s instead of playing a
                // track.
                if (string.IsNullOrEmpty(cmd.SoundName))
                {
                    MonoSingleton<AudioSystem>.Instance.FadeOutBgm(1f);
                }
                else
                {
                    MonoSingleton<AudioSystem>.Instance.PlayBgm(cmd.SoundName);
                }

                break;
            case Command.PlaySoundResponse.Types.PlayType.Se:
                // Sound effects and voices wait DelayFrame frames, counted at LastFixedUpdate,
                // before playing. The wait is cancelled if this object is destroyed.
                await UniTask.DelayFrame(cmd.DelayFrame, PlayerLoopTiming.LastFixedUpdate, this.GetCancellationTokenOnDestroy());
                MonoSingleton<AudioSystem>.Instance.PlaySe(cmd.SoundName);
                break;
            case Command.PlaySoundResponse.Types.PlayType.Voice:
                await UniTask.DelayFrame(cmd.DelayFrame, PlayerLoopTiming.LastFixedUpdate, this.GetCancellationTokenOnDestroy());
                MonoSingleton<AudioSystem>.Instance.PlayVoice(cmd.AvatarKey, cmd.SoundName);
                break;
        }
    }

    void changeAudioSystem(int figureId)
    {
        var figure = GameMaster.ReadField.GetFigure(figureId);
        // Only boss deaths change the listener environment. A boss that can still revive keeps the
        // Boss setting, and any other boss death switches back to Dungeon.
        if (!figure.IsBoss) return;
        
        if (GameMaster.ReadField.Boss.CanRevive)
        {
            MonoSingleton<AudioSystem>.Instance.SetListenerEnvironment("Boss");
        }
        else
        {
            MonoSingleton<AudioSystem>.Instance.SetListenerEnvironment(
                "Dungeon");
        }
    }

    async UniTaskVoid doCreateAlertMarkObject(Command.AlertSignalResponse res)
    {
        // The debug marker sits 0.5 above the alert position. Its collider is turned off so it has
        // no part in physics.
        var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.name = "AlertMarkObject";
        var pos = res.Position.ToUnity();
        pos.y += 0.5f;
        sphere.transform.position = pos;
        if (sphere.TryGetComponent<Collider>(out var col))
        {
            col.enabled = false;
        }

        var infoObj = new GameObject("SearchArea");
        infoObj.transform.SetParent(sphere.transform);
        infoObj.transform.localPosition = Vector3.zero;
        infoObj.transform.localEulerAngles = Vector3.zero;
        var painter = infoObj.AddComponent<SearchRangePainter>();
        // A child object draws the alert's search range using a fixed 180-degree angle.
        painter.SettingSearchInfo(res.Range, 180f);

        // The sphere is removed after 3 s. The wait is tied to the sphere, so destroying the
        // sphere earlier ends the wait.
        await UniTask.Delay(3000, cancellationToken: sphere.GetCancellationTokenOnDestroy());
        sphere.Destroy();
    }
}
