using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using Game;
using Quabetro.Middleware;
using UniRx;
using UnityEngine;

/// <summary>
/// The game's boot, the object the first scene holds before GameScene. Start runs once, in GameManager.LoadData's
/// order: resolve the settings, mount the content, initialise G and load all master data, build the debug menu, continue the
/// saved home or start a new one (also when the save can't be read), then load the home map. Each GameScene then starts its own part (StartScene, from
/// GameManager's Awake): a new game master, since LoadMap disposes the last one, and its audio and effects.
/// </summary>
public class GameBoot : MonoBehaviour
{
    public const int HomeMapId = 10999;

    public InitializeDownloadPanel DownloadPanel;

    IEnumerator Start()
    {
        // Game.Logger (the model's log) writes nowhere until someone hands it an output.
        Game.Logger.OutputLog = new OutputLog
        {
            Log = (m, f) => global::Logger.Log(m, f),
            LogFunc = (m, f) => global::Logger.Log(m, f),
            LogWarning = (m, f) => global::Logger.LogWarning(m, f),
            LogError = (m, f) => global::Logger.LogError(m, f),
        };
        if (!DownloadPanel && !TryGetComponent(out DownloadPanel)) DownloadPanel = gameObject.AddComponent<InitializeDownloadPanel>();
        DownloadPanel.CfsProgressCallback = (type, progress) => Debug.Log($"Downloading {type}: {progress}");
        yield return DependencyResolver.ResolveConfigCoroutine();
        yield return DownloadPanel.DownloadInitialPack();
        yield return DownloadPanel.DownloadCfs();
        // The layer masks of the physics queries, from the project's layer names.
        LayerTagPack.Init();
        G.Init(RogueFileSystem.Instance);
        G.LoadAll();
        GameDebugMenuListener.Init();
        Debug.Log($"[Boot] Master data loaded from {Configure.ContentDir}");
        Home.CreateInstance();
        // A save that can't be read (LoadHome logs it) leaves the home empty: start a new one instead.
        if (!StateSerializer.LoadHome() && StateSerializer.HasHomeInfo()) Home.Instance.Initialize();
        GameManager.LoadMap(HomeMapId);
    }

    /// <summary>
    /// GameScene's start, before its board and input wake: the game master they subscribe to, and the scene's
    /// audio and effect systems.
    /// </summary>
    public static void StartScene()
    {
        GameMaster.CreateInstance();
        var master = GameMaster.Instance;
        IDisposable started = null;
        started = master.OnGameStart.Subscribe(_ =>
        {
            started.Dispose();
            if (master == GameMaster.Instance)
                Debug.Log($"[Boot] GameStart on map {GameMaster.ReadField.Map.TemplateId}: {GameMaster.ReadField.Map.FloorName.Replace('\n', ' ')}");
        });
        if (MonoSingleton<AudioSystem>.Instance) MonoSingleton<AudioSystem>.Instance.Init();
        if (MonoSingleton<TELSALIA.EffectSystem>.Instance) MonoSingleton<TELSALIA.EffectSystem>.Instance.Init();
        startUiInput().Forget();
    }

    /// <summary>The UI input map (which F5's LoadData rebuilds), once TdUiInputSystem has started; nothing else switches it on.</summary>
    static async UniTaskVoid startUiInput()
    {
        await UniTask.NextFrame();
        var ui = MonoSingleton<TdUiInputSystem>.Instance;
        if (!ui) return;
        ui.RebindUiKeybindings();
        ui.Enable();
    }
}
