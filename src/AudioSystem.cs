/*
 * Routes audio requests from game code to one of four serialized audio backends, chosen once in
 * Awake from the inspector's library type, and keeps per-group volumes, listener settings and
 * per-room distance data in front of it. The lifecycle depends on call order: Init runs only in
 * BeforeInitialization, InitLibrary moves to Initializing, and ReadyLibrary moves to Running and
 * applies the saved volumes. Each Update forwards a frame tick to the backend and moves this
 * object's transform, which acts as the listener, according to the listener type. LateUpdate then
 * passes queued source IDs to the backend on delay frames. Members the backend interface does not
 * declare are found by reflection, and each lookup is cached.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using TNRD;
using UnityEngine;

/// <summary>
/// オーディオシステムファサード.
/// </summary>
public class AudioSystem : MonoSingleton<AudioSystem>
{
    /// <summary>
    /// Backend slot for the Unity library type, and also the fallback for any unlisted enum value
    /// in Awake. The other three slots are used only when their library type is selected.
    /// </summary>
    [SerializeField]
    SerializableInterface<IAudioSystem> audioSystemForUnity_ = null;
    [SerializeField]
    SerializableInterface<IAudioSystem> audioSystemForAdx2_ = null;
    [SerializeField]
    SerializableInterface<IAudioSystem> audioSystemForWwise_ = null;
    [SerializeField]
    SerializableInterface<IAudioSystem> audioSystemForFmod_ = null;

    /// <summary>
    /// Typed accessors cast the slot's Value to a concrete backend class. If the slot holds a
    /// different implementation the cast throws InvalidCastException, so call only the accessor
    /// that matches the assigned component.
    /// </summary>
    public TELSALIA.UnityAudioSystem.AudioSystemLib AudioSystemForUnity
    {
        get
        {
            return (TELSALIA.UnityAudioSystem.AudioSystemLib)audioSystemForUnity_.Value;
        }
    }

    public TELSALIA.CriAdx2AudioSystem.AudioSystemLib AudioSystemForAdx2
    {
        get
        {
            return (TELSALIA.CriAdx2AudioSystem.AudioSystemLib)audioSystemForAdx2_.Value;
        }
    }

    public TELSALIA.WwiseAudioSystem.AudioSystemLib AudioSystemForWwise
    {
        get
        {
            return (TELSALIA.WwiseAudioSystem.AudioSystemLib)audioSystemForWwise_.Value;
        }
    }

    public TELSALIA.FmodAudioSystem.AudioSystemLib AudioSystemForFmod
    {
        get
        {
            return (TELSALIA.FmodAudioSystem.AudioSystemLib)audioSystemForFmod_.Value;
        }
    }

    /// <summary>
    /// Per-group volume fields work in pairs. The serialized value is clamped to 0..1, and the Old
    /// copy starts at float.MinValue so that the first assignment always differs and reaches the
    /// backend.
    /// </summary>
    public static bool EnableService;
    [SerializeField]
    AudioSystemLibType audioSystemLibType_;
    [HideInInspector]
    AudioSystemLibType? audioSystemLibTypeOld_;
    /// <summary>
    /// Set only in Awake, from the slot that matches audioSystemLibType_. Every forwarding method
    /// below dereferences it, so calling them before Awake throws NullReferenceException.
    /// </summary>
    public IAudioSystem audioSystem_ { get; private set; }

    [SerializeField]
    [Range(0f, 1f)]
    float volumeMaster_ = 1f;
    [HideInInspector]
    float volumeMasterOld_ = float.MinValue;

    public float VolumeMaster
    {
        get { return volumeMaster_; }
        // Clamps first and then sends to the backend only on a real change, with registed false so
        // the value is not written to the settings file. For example, assigning 1.3 stores 1; if
        // the last sent value was already 1, nothing is sent.
        set
        {
            volumeMaster_ = Mathf.Clamp(value, 0f, 1f);
            if (volumeMasterOld_ != volumeMaster_)
            {
                volumeMasterOld_ = volumeMaster_;
                SetVolume(MixerGroupType.Master, volumeMaster_, false);
            }
        }
    }

    [SerializeField]
    [Range(0f, 1f)]
    float volumeBGM_ = 1f;
    [HideInInspector]
    float volumeBGMOld_ = float.MinValue;

    public float VolumeBGM
    {
        get { return volumeBGM_; }
        // Same clamp-and-send-on-change rule as VolumeMaster, applied to the BGM mixer group.
        set
        {
            volumeBGM_ = Mathf.Clamp(value, 0f, 1f);
            if (volumeBGMOld_ != volumeBGM_)
            {
                volumeBGMOld_ = volumeBGM_;
                SetVolume(MixerGroupType.BGM, volumeBGM_, false);
            }
        }
    }

    [SerializeField]
    [Range(0f, 1f)]
    float volumeSE_ = 1f;
    [HideInInspector]
    float volumeSEOld_ = float.MinValue;
    public float VolumeSE
    {
        get { return volumeSE_; }
        // Same clamp-and-send-on-change rule, applied to the SE mixer group.
        set
        {
            volumeSE_ = Mathf.Clamp(value, 0f, 1f);
            if (volumeSEOld_ != volumeSE_)
            {
                volumeSEOld_ = volumeSE_;
                SetVolume(MixerGroupType.SE, volumeSE_, false);
            }
        }
    }

    [SerializeField]
    [Range(0f, 1f)]
    float volumeVoice_ = 1f;
    [HideInInspector]
    float volumeVoiceOld_ = float.MinValue;
    public float VolumeVoice
    {
        get { return volumeVoice_; }
        // Same clamp-and-send-on-change rule, applied to the VOICE mixer group.
        set
        {
            volumeVoice_ = Mathf.Clamp(value, 0f, 1f);
            if (volumeVoiceOld_ != volumeVoice_)
            {
                volumeVoiceOld_ = volumeVoice_;
                SetVolume(MixerGroupType.VOICE, volumeVoice_, false);
            }
        }
    }

    [SerializeField]
    public bool ReverseLR = false;
    /// <summary>
    /// ReverseLR is read by CameraQuaternion and PlayerQuaternion on every listener update, so a
    /// flip takes effect on the next frame.
    /// </summary>
    public void FlipLR()
    {
        ReverseLR = !ReverseLR;
    }

    [SerializeField]
    public bool LockNorth = false;
    /// <summary>
    /// Moves forward only through InitLibrary, ReadyLibrary and Pause. Update skips only
    /// BeforeInitialization, while LateUpdate and IsRunning need exactly Running.
    /// </summary>
    RunningMode runningMode_ = RunningMode.BeforeInitialization;
    public bool IsRunning { get { return runningMode_ == RunningMode.Running; } }
    ListenerType listenerType_ = ListenerType.Stereo;
    public ListenerType NowListenerType { get { return listenerType_; } }
    /// <summary>
    /// Becomes true on the first SetCameraPositionFoward call and is never cleared. From then on
    /// UpdateListener uses the stored camera vectors instead of reading Camera.main.
    /// </summary>
    bool isSetMainCamera = false;
    GameObject mainCamera_;
    Vector3 mainCameraPosition_;
    Vector3 mainCameraForward_;
    /// <summary>
    /// ワールドポジションを取得する.
    /// </summary>
    public Vector3 WorldPosition
    {
        // Returns the listener position, which UpdateListener rewrites every frame while the mode
        // is past BeforeInitialization.
        get
        {
            return this.transform.position;
        }
    }

    /// <summary>
    /// AudioSourceのイベントハンドラー.
    /// </summary>
    /// <typeparam name="T">引数の型</typeparam>
    /// <param name="args">引数</param>
    public delegate void AudioSourceEventHandler<T>(T args);

    /// <summary>
    /// Raised only by SetListenerType, and only when the type actually changes. Init assigns the
    /// field directly, so that initial value is never announced.
    /// </summary>
    public event AudioSourceEventHandler<ListenerType> EventChangeListenerType = default;

    // オーディオシステム本質機能として実装していくと複雑性が増すので分けて整理し公開している機能を用いて実装してます

    [SerializeField]
    private int DelatCounter = 1;
    /// <summary>
    /// Incremented only in LateUpdate while Running, so paused frames are not counted.
    /// </summary>
    private int frameCounter_ = 0;
    public int FrameCounter { get => frameCounter_; }

    /// <summary>
    /// True on frames where the incremented counter is a multiple of DelatCounter, or on every
    /// frame when DelatCounter is 0. With DelatCounter 3, queued sources are released on counter
    /// values 3, 6, 9 and so on.
    /// </summary>
    bool IsDelayPlayFramex { get => (DelatCounter == 0 || (frameCounter_ % DelatCounter) == 0); }

    protected override void Awake()
    {
        // The switch lists the Unity case under default, so an unknown enum value also selects the
        // Unity backend.
        base.Awake();
        switch (audioSystemLibType_)
        {
            case AudioSystemLibType.CriAdx2:
                audioSystem_ = audioSystemForAdx2_.Value;
                break;
            case AudioSystemLibType.Wwise:
                audioSystem_ = audioSystemForWwise_.Value;
                break;
            case AudioSystemLibType.Fmod:
                audioSystem_ = audioSystemForFmod_.Value;
                break;
            default:
            case AudioSystemLibType.Unity:
                audioSystem_ = audioSystemForUnity_.Value;
                break;
        }

        // The wait queue is created here, so AddWaitSource and IsWaitSource need Awake to have run
        // first.
        audioSourcesQueue_ = new DictionaryQueue<int>();
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
        // During Initializing the backend already receives frame ticks and the listener already
        // moves; only BeforeInitialization is skipped.
        if (runningMode_ == RunningMode.BeforeInitialization)
        {
            return;
        }
        audioSystem_.UpdateFrame();
        UpdateListener();
    }

    /// <summary>
    /// 遅延更新処理.
    /// </summary>
    private void LateUpdate()
    {
        if (!IsRunning)
        {
            return;
        }

        // The counter is incremented before IsDelayPlayFramex is evaluated, so the first Running
        // frame tests the value 1.
        frameCounter_++;
        if (IsDelayPlayFramex)
        {
            // GetFrameAll may return null, and then LatePlay is not called on this frame.
            int[] ids = audioSourcesQueue_.GetFrameAll();
            if (ids != null)
            {
                audioSystem_.LatePlay(ids);
            }
        }
    }

    /// <summary>
    /// Unity calls this after inspector edits. Setting each property to its own field re-runs the
    /// clamp and pushes any value that differs from the last one sent. The null check skips the
    /// calls that happen before Awake has picked a backend.
    /// </summary>
    void OnValidate()
    {
        if (audioSystem_ != null)
        {
            VolumeMaster = volumeMaster_;
            VolumeBGM = volumeBGM_;
            VolumeSE = volumeSE_;
            VolumeVoice = volumeVoice_;
        }
    }

    /// <summary>
    /// Guarding on equality keeps subscribers from being notified when a room change keeps the same
    /// listener type.
    /// </summary>
    void SetListenerType(ListenerType listenerType)
    {
        if (listenerType_ == listenerType)
        {
            return;
        }
        listenerType_ = listenerType;
        EventChangeListenerType?.Invoke(listenerType_);
    }

    /// <summary>
    /// Searches public instance methods on the backend's runtime type. It returns null when there
    /// is no match and throws AmbiguousMatchException when the name is overloaded.
    /// </summary>
    public MethodInfo GetMethod(string functionName)
    {
        return audioSystem_.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public);
    }

    bool checkedRemoveClip = false;
    MethodInfo methodRemoveClip;
    /// <summary>
    /// The lookup runs once. The flag also caches a null result, so a backend without a
    /// RemoveClip(string) overload makes every later call a silent no-op.
    /// </summary>
    public void RemoveClip(string clipName)
    {
        if (!checkedRemoveClip)
        {
            methodRemoveClip = audioSystem_.GetType().GetMethod("RemoveClip", new System.Type[] { typeof(string) });
            checkedRemoveClip = true;
        }
        if (methodRemoveClip != null)
        {
            methodRemoveClip.Invoke(audioSystem_, new object[] { clipName });
        }
    }

    /// <summary>
    /// AudioSystemが使用できるまで待つ.
    /// </summary>
    public async UniTask AvailableWaiting()
    {
        // UniTask.WaitUntil tests the condition on each player-loop step, so the await ends within
        // a frame of ReadyLibrary, or of pausing once ready.
        await UniTask.WaitUntil(() => { return (runningMode_ == RunningMode.Running) || (runningMode_ == RunningMode.Pauseing); });
    }

    public bool Locked
    {
        get
        {
            // True before ReadyLibrary, including during Initializing; it is the negation of the
            // condition AvailableWaiting waits for.
            return (runningMode_ != RunningMode.Running) && (runningMode_ != RunningMode.Pauseing);
        }
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Init()
    {
        // Init has to be called before InitLibrary, because any mode other than
        // BeforeInitialization makes it return without loading environment data or initializing
        // the backend.
        if (runningMode_ != RunningMode.BeforeInitialization)
        {
            return;
        }

        // Environment data is loaded before the backend's Init and before any
        // SetListenerEnvironment or GetDataSetting call, since those index the dictionary built
        // here.
        LoadEnvironmentVolumeData();
        InitListener();
        audioSystem_.Init();

        ReverseLR = Game.G.Sound.ReverseLR;
        LockNorth = Game.G.Sound.LockNorth;
        // TryParse also accepts numeric strings, so "7" parses to an undefined value; the
        // IsDefined check catches that. A null or unknown name makes TryParse fail. In both cases
        // the type falls back to Stereo.
        if (!Enum.TryParse<ListenerType>(Game.G.Sound.ListenerType, out listenerType_) || !Enum.IsDefined(typeof(ListenerType), listenerType_))
        {
            listenerType_ = ListenerType.Stereo;
        }
    }

    public void InitLibrary()
    {
        // Only changes the mode. Update starts ticking the backend from here on, while LateUpdate
        // waits for ReadyLibrary.
        runningMode_ = RunningMode.Initializing;

    }

    /// <summary>
    /// Soundの初期化完了時に呼び出される.
    /// </summary>
    public void ReadyLibrary()
    {
        // Running is set before the volumes are assigned. The property setters do not check the
        // mode, so the order only affects anything that reads the mode during the backend calls.
        runningMode_ = RunningMode.Running;

        // マスターデータから初期値を取得する
        VolumeMaster = Game.G.Sound.MasterVolume;
        VolumeBGM = Game.G.Sound.BgmVolume;
        VolumeSE = Game.G.Sound.SeVolume;
        VolumeVoice = Game.G.Sound.VoiceVolume;
    }

    DictionaryQueue<int> audioSourcesQueue_;
    /// <summary>
    /// Source IDs are grouped under the contents key. LateUpdate later hands them to the backend's
    /// LatePlay on delay frames.
    /// </summary>
    public void AddWaitSource(int sourceId, string contentsKey)
    {
        audioSourcesQueue_.Add(contentsKey, sourceId);
    }

    public bool IsWaitSource(string contentsKey)
    {
        return audioSourcesQueue_.Contains(contentsKey);
    }

    /// <summary>
    /// ボリュームを更新する.
    /// </summary>
    /// <param name="mixerGroupType">MixerGroupの指定</param>
    /// <param name="volume">ボリューム.</param>
    /// <param name="registed">設定ファイルに登録するかどうか.</param>
    public void SetVolume(MixerGroupType mixerGroupType, float volume = 1f, bool registed = true)
        => audioSystem_.SetVolume(mixerGroupType, volume, registed);

    /// <summary>
    /// ボリュームをリセットする.
    /// </summary>
    public void ResetVolume()
    {
        // The four cached volumes are reapplied through SetVolume directly and not through the
        // properties, so they reach the backend even though the Old copies have not changed.
        audioSystem_.ResetVolume();
        SetVolume(MixerGroupType.Master, VolumeMaster, false);
        SetVolume(MixerGroupType.BGM, VolumeBGM, false);
        SetVolume(MixerGroupType.SE, VolumeSE, false);
        SetVolume(MixerGroupType.VOICE, VolumeVoice, false);
    }

    /// <summary>
    /// 指定グループ名でのキャッシュ.
    /// </summary>
    /// <param name="groupName">グループ名</param>
    /// <param name="fileNames">加算するデータ</param>
    /// <returns>指定グループ名でのキャッシュ</returns>
    public async UniTask LoadCache(string groupName, string[] fileNames)
    {
        await audioSystem_.LoadCache(groupName, fileNames);
    }

    /// <summary>
    /// 指定グループ名でのキャッシュ.
    /// </summary>
    /// <param name="groupHash">グループ名のハッシュ</param>
    /// <param name="fileNames">加算するデータ</param>
    /// <returns>指定グループ名でのキャッシュ</returns>
    public async UniTask LoadCache(ulong groupHash, string[] fileNames)
    {
        await audioSystem_.LoadCache(groupHash, fileNames);
    }

    /// <summary>
    /// 全てのサウンドデータのキャッシュを破棄する.
    /// </summary>
    public void ReleaseCacheAll() => audioSystem_.ReleaseCacheAll();

    /// <summary>
    /// システム再生サウンドデータのキャッシュを破棄する.
    /// </summary>
    public void ReleaseCache() => audioSystem_.ReleaseCache();

    /// <summary>
    /// 指定グループ再生サウンドデータのキャッシュを破棄する.
    /// </summary>
    /// <param name="groupName">グループ名</param>
    public void ReleaseCache(string groupName) => audioSystem_.ReleaseCache(groupName);

    /// <summary>
    /// ミュートする.
    /// </summary>
    /// <param name="muteFlag">ミュートフラグ</param>
    public void SetMute(bool muteFlag) => audioSystem_.SetMute(muteFlag);

    /// <summary>
    /// BGMをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public void PlaySystemBgm(string fileName) => audioSystem_.PlayBgm(fileName);

    /// <summary>
    /// イントロファイル収録曲の再生.
    /// </summary>
    /// <param name="introFileName">イントロ音源ファイル名.</param>
    /// <param name="loopFileName">ループ音源ファイル名.</param>
    public void PlaySystemBgm(string introFileName, string loopFileName) => audioSystem_.PlayBgm(introFileName, loopFileName);

    /// <summary>
    /// BGMをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public void PlayBgm(string fileName) => audioSystem_.PlayBgm(fileName);

    /// <summary>
    /// BGMをプレイする.
    /// </summary>
    /// <param name="introFileName">File name.</param>
    public void PlayBgm(string introFileName, string loopFileName) => audioSystem_.PlayBgm(introFileName, loopFileName);

    /// <summary>
    /// BGMをフェードアウトする.
    /// </summary>
    /// <param name="durationTime">フェードアウトに要する時間.</param>
    public void FadeOutBgm(float durationTime = 1f) => audioSystem_.FadeOutBgm(durationTime);

    /// <summary>
    /// BGMをフェードアウトする.
    /// </summary>
    /// <param name="durationTime">フェードアウトに要する時間.</param>
    public async UniTask FadeOutBgmEx(float durationTime = 1f)
    {
        await audioSystem_.FadeOutBgmEx(durationTime);
    }

    /// <summary>
    /// 役割の既約されたSE再生.
    /// </summary>
    public void PlaySystemSe(string fileName) => audioSystem_.PlaySystemSe(fileName);

    /// <summary>
    /// 役割の既約されたSE再生.
    /// </summary>
    public async UniTask PlaySystemSeEx(string fileName)
    {
        await audioSystem_.PlaySystemSeEx(fileName);
    }

    /// <summary>
    /// 役割の既約されたSE再生.
    /// </summary>
    public ulong PlayEventSe(string fileName, bool loopFlag = false, float pan = 0f) => audioSystem_.PlayEventSe(fileName, loopFlag, pan);

    /// <summary>
    /// 役割の既約されたVoice再生.
    /// </summary>
    public ulong PlayEventVoice(string avatar, string fileName, float pan = 0f) => audioSystem_.PlayEventVoice(avatar, fileName, pan);

    /// <summary>
    /// 役割の既約された停止処理.
    /// </summary>
    /// <returns>The event sound.</returns>
    /// <param name="controlId">State target object id.</param>
    public async UniTask Played(ulong controlId)
    {
        await audioSystem_.Played(controlId);
    }

    /// <summary>
    /// 役割の既約された停止処理.
    /// </summary>
    public async UniTask FadeStop(ulong controlId)
    {
        await audioSystem_.FadeStop(controlId);
    }

    /// <summary>
    /// SEをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public void PlayGameUI(string fileName) => audioSystem_.PlayGameUISe(fileName);

    /// <summary>
    /// SEをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public async UniTask PlayGameUIEx(string fileName)
    {
        await audioSystem_.PlayGameUISeEx(fileName);
    }

    /// <summary>
    /// SEをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public void PlaySe(string fileName, GameObject targetGameObject = null) => audioSystem_.PlaySe(fileName, targetGameObject);

    /// <summary>
    /// SEをプレイする.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public async UniTask PlaySeEx(string fileName, GameObject targetGameObject = null)
    {
        await audioSystem_.PlaySeEx(fileName, targetGameObject);
    }

    /// <summary>
    /// アバターを指示したSEをプレイする.
    /// </summary>
    /// <param name="avatar">アバター</param>
    /// <param name="fileName">File name.</param>
    /// <param name="targetGameObject">ターゲットオブジェクト</param>
    public void PlaySe(string avatar, string fileName, GameObject targetGameObject = null) => audioSystem_.PlaySe(fileName, targetGameObject);

    /// <summary>
    /// アバターを指示したSEをプレイする.
    /// </summary>
    /// <param name="avatar">アバター</param>
    /// <param name="fileName">File name.</param>
    /// <param name="targetGameObject">ターゲットオブジェクト</param>
    public async UniTask PlaySeEx(string avatar, string fileName, GameObject targetGameObject = null)
    {
        await audioSystem_.PlaySeEx(fileName, targetGameObject);
    }

    /// <summary>
    /// サウンドグループからSEをプレイする.
    /// </summary>
    /// <param name="soundGroup">サウンドグループ</param>
    /// <param name="fileName">File name.</param>
    /// <param name="targetGameObject">ターゲットオブジェクト</param>
    public void PlaySeG(string soundGroup, string fileName, GameObject targetGameObject = null) => audioSystem_.PlaySeG(soundGroup, fileName, targetGameObject);

    /// <summary>
    /// サウンドグループから指定のポジションに対してSEをプレイする.
    /// </summary>
    /// <param name="soundGroup">サウンドグループ</param>
    /// <param name="fileName">File name.</param>
    /// <param name="position">ターゲットポジション</param>
    public void PlaySeG(string soundGroup, string fileName, Vector3 position) => audioSystem_.PlaySeG(soundGroup, fileName, position);

    /// <summary>
    /// アバターを指示したボイスをプレイする.
    /// </summary>
    /// <param name="avatar">アバター</param>
    /// <param name="id">ID</param>
    public void PlayVoice(string avatar, string id, GameObject targetGameObject = null) => audioSystem_.PlayVoice(avatar, id, targetGameObject);

    /// <summary>
    /// アバターを指示したボイスをプレイする.
    /// </summary>
    /// <param name="avatar">アバター</param>
    /// <param name="id">ID</param>
    public async UniTask PlayVoiceEx(string avatar, string id, GameObject targetGameObject = null)
    {
        await audioSystem_.PlayVoiceEx(avatar, id, targetGameObject);
    }


    /// <summary>
    /// サウンドシステムをポーズする.
    /// </summary>
    /// <param name="pauseFlag">The pause flag.</param>
    public void Pause(bool pauseFlag = true)
    {
        if (runningMode_ == RunningMode.Running || runningMode_ == RunningMode.Pauseing)
        {
            runningMode_ = pauseFlag ? RunningMode.Pauseing : RunningMode.Running;
            // Calls made before ReadyLibrary fall outside the guard, so the backend is not paused
            // and the mode stays as it was.
            audioSystem_.Pause(pauseFlag);
        }
    }

    /// <summary>
    /// サウンドをフェードアウトする.
    /// </summary>
    public void FadeOut() => audioSystem_.FadeOut();

    /// <summary>
    /// サウンドをフェードインする.
    /// </summary>
    public void FadeIn() => audioSystem_.FadeIn();

    /// <summary>
    /// サウンドを停止する.
    /// </summary>
    public void Stop(GameObject targetGameObject = null)
    {
        if (targetGameObject != null)
        {
            // A target is addressed by its Unity instance ID; passing null calls the backend's
            // parameterless Stop.
            audioSystem_.Stop(targetGameObject.GetInstanceID());
        }
        else
        {
            audioSystem_.Stop();
        }
    }

    /// <summary>
    /// ボリュームを小さくする.
    /// </summary>
    /// <param name="upFlag">アップさせるフラグ</param>
    public void TurnVolume(bool upFlag = false) => audioSystem_.TurnVolume(upFlag);

    /// <summary>
    /// カメラの位置と方向を設定する.
    /// </summary>
    /// <param name="pos">カメラの座標</param>
    /// <param name="fwd">カメラの向き</param>
    public void SetCameraPositionFoward(Vector3 pos, Vector3 fwd)
    {
        // Copies the vectors and sets the flag permanently, so the caller becomes responsible for
        // keeping them current every frame.
        isSetMainCamera = true;
        mainCameraPosition_ = new Vector3(pos.x, pos.y, pos.z);
        mainCameraForward_ = new Vector3(fwd.x, fwd.y, fwd.z);
    }

    /// <summary>
    /// リバーブをかける.
    /// </summary>
    /// <param name="reverbFlag">リバーブフラグ</param>
    public void Reverb(bool reverbFlag) => audioSystem_.Reverb(reverbFlag);

    /// <summary>
    /// BGMの再生速度を変える.
    /// </summary>
    /// <param name="pitch">ピッチ</param>
    public void BgmSpeed(float pitch = 1f) => audioSystem_.BgmSpeed(pitch);

    /// <summary>
    /// チャンネルを廃棄する.
    /// </summary>
    /// <param name="channelName"></param>
    public void ReleaseChannel(string channelName) => audioSystem_.ReleaseChannel(channelName);

    /// <summary>
    /// 指定のチャンネルを見つける.
    /// </summary>
    /// <param name="channelName">チャンネル名</param>
    /// <returns>成否</returns>
    public bool IsFindChannel(string channelName) => audioSystem_.IsFindChannel(channelName);

    /// <summary>
    /// 指定のチャンネルがプレイ中か調べる.
    /// </summary>
    /// <param name="channelName">チャンネル名</param>
    /// <returns>プレイ中か</returns>
    public bool IsPlayingChannel(string channelName) => audioSystem_.IsPlayingChannel(channelName);

    /// <summary>
    /// 指定のチャンネルでSE再生を行う.
    /// </summary>
    /// <param name="channelName">to</param>
    /// <param name="targetObject">対象のゲームオブジェクト</param>
    /// <param name="clipPath">クリップパス</param>
    /// <param name="pitch">ピッチ</param>
    /// <param name="volume">ボリューム</param>
    /// <param name="delayTime">再生に要する時間</param>
    public void PlaySeForChannel(string channelName, GameObject targetObject, string clipPath, float pitch = 1f, float volume = 1f, float delayTime = 0f)
    {
        // The libraries play at once, so the delay is waited out here and the library is called with none.
        if (delayTime > 0f)
        {
            // UniTask.Action wraps the lambda and invokes it at once as fire-and-forget, so this
            // method returns before the delay ends. A delayTime of 0.5 therefore triggers the
            // backend call about half a second later, with delay 0.
            UniTask.Action(async () =>
            {
                await UniTask.Delay(TimeSpan.FromSeconds(delayTime));
                audioSystem_.PlaySeForChannel(channelName, targetObject, clipPath, pitch, volume, 0f);
            })();
            return;
        }
        // Non-positive delays take this path and pass the caller's delayTime through unchanged.
        audioSystem_.PlaySeForChannel(channelName, targetObject, clipPath, pitch, volume, delayTime);
    }

    /// <summary>
    /// SEをループ再生する.
    /// </summary>
    /// <param name="channelName">チャンネル名</param>
    /// <param name="fileName">ファイル名</param>
    /// <param name="targetGameObject">対象のゲームオブジェクト</param>
    public void PlaySeLoop(string channelName, string fileName, GameObject targetGameObject = null) => audioSystem_.PlaySeLoop(channelName, fileName, targetGameObject);

    /// <summary>
    /// チャンネルをストップする.
    /// </summary>
    /// <param name="channelName">チャンネル名</param>
    public void StopChannel(string channelName) => audioSystem_.StopChannel(channelName);
    private string environmentName_;
    public string EnvironmentName { get { return environmentName_; } }

    /// <summary>
    /// The dictionary key of the current room. It is reset to the Default key whenever
    /// SetListenerEnvironment gets a name that has no entry.
    /// </summary>
    ulong SelectedEnvironmentKey_ = HashUtility.DefaultHashKey;
    private Dictionary<ulong, AudioSystemEnvironmentSettingData> audioSystemEnvironmentSettingData_;
    /// <summary>
    /// Per-room snapshot of one AudioSystemEnvironmentVolume entry. One instance is shared by every
    /// comma-separated room name in that entry.
    /// </summary>
    class AudioSystemEnvironmentSettingData
    {

        public bool isEnableAnimationCurve;
        public AnimationCurve animationCurve;
        public float minDistance;
        public float maxDistance;
        public AudioSystem.ListenerType listenerType;
        public AudioSystemEnvironmentSettingData(AudioSystemEnvironmentVolume d)
        {
            isEnableAnimationCurve = d.isEnableAnimationCurve;
            animationCurve = d.animationCurve;
            minDistance = d.minDistance;
            maxDistance = d.maxDistance;
            listenerType = d.listenerType;
        }
    }
    [InspectorButton("ReloadEnvironmentVolumeData", "EnvironmentVolumeData更新")]
    public bool reloadEnvironmentVolumeData___;
    const string AudioSystemEnvironmenttVolumeDataAssetName = "AudioSystemEnvironmentVolumeData";
    /// <summary>
    /// Rebuilds the dictionary but keeps SelectedEnvironmentKey_. If the reloaded data no longer
    /// has that key, the indexer on the last line throws KeyNotFoundException.
    /// </summary>
    public void ReloadEnvironmentVolumeData()
    {
        LoadEnvironmentVolumeData();
        audioSystem_.UpdateParam();
        SetListenerType(audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].listenerType);
    }

    public void SetListenerEnvironment(string roomName)
    {
        environmentName_ = roomName;
        // Trimming and lowercasing make the lookup ignore case and surrounding spaces, so " Cave "
        // and "cave" select the same entry. A null roomName throws at Trim.
        ulong name = HashUtility.CalculateHash(roomName.Trim().ToLower());
        // Unknown rooms fall back to Default, which therefore has to exist; otherwise the indexer
        // below throws.
        SelectedEnvironmentKey_ = audioSystemEnvironmentSettingData_.ContainsKey(name) ? name : HashUtility.DefaultHashKey;
        audioSystem_.UpdateParam();
        SetListenerType(audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].listenerType);
    }

    public void GetDataSetting(string name, out AudioSystemClipVolume data)
    {
        if (!checkedLoadSetting)
        {
            // Cached the same way as RemoveClip: a missing LoadSetting is recorded as null and
            // never looked up again.
            methodLoadSetting = audioSystem_.GetType().GetMethod("LoadSetting", BindingFlags.Instance | BindingFlags.Public);
            checkedLoadSetting = true;
        }
        if (methodLoadSetting != null)
        {
            data = null;
            // Invoke writes out and ref results back into the argument array, which is why the
            // filled data is read from arg[1] and not from the local.
            object[] arg = new object[] { name, data };
            var isOk = (bool)methodLoadSetting.Invoke(audioSystem_, arg);
            // A false return falls through to the environment-only defaults at the end, just as a
            // missing method does.
            if (isOk)
            {
                data = (AudioSystemClipVolume)arg[1];
                // isEnableAnimationCurveを優先するけどなければソースのを使用する.
                if (!data.isEnableAnimationCurve)
                {
                    if (audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].isEnableAnimationCurve)
                    {
                        data.isEnableAnimationCurve = true;
                        data.animationCurve = audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].animationCurve;
                    }
                }
                // 距離があればソース個別のを優先するが、ない場合は環境音で上書きする.
                // ただし、ソース単位が0なら必ず上書きされる感じで..
                if (!data.isEnableDistance)
                {
                    data.isEnableDistance = true;
                    data.minDistance = audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].minDistance;
                    data.maxDistance = audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].maxDistance;
                }
                return;
            }
        }
        // Fallback result: a fresh clip volume that has only the current room's distance range
        // switched on.
        data = new AudioSystemClipVolume();
        data.isEnableDistance = true;
        data.minDistance = audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].minDistance;
        data.maxDistance = audioSystemEnvironmentSettingData_[SelectedEnvironmentKey_].maxDistance;
    }
    private void LoadEnvironmentVolumeData()
    {
        // The dictionary is replaced before loading. If loading fails partway, it keeps only the
        // entries added before the failure.
        audioSystemEnvironmentSettingData_ = new Dictionary<ulong, AudioSystemEnvironmentSettingData>();
        try
        {
            var volumeSet = Resources.Load<AudioSystemEnvironmentVolumeSet>(AudioSystemEnvironmenttVolumeDataAssetName);
            // When the asset is missing, Resources.Load returns null and this loop throws
            // NullReferenceException, which the catch below turns into a log message.
            foreach (var d in volumeSet.data)
            {
                // One entry can cover several rooms. "Cave, Tunnel" yields the keys for "cave" and
                // "tunnel", which share one settings object.
                string[] keys = d.roomTypeName.Split(',');
                foreach (var key in keys)
                {
                    ulong name = HashUtility.CalculateHash(key.Trim().ToLower());
                    if (!audioSystemEnvironmentSettingData_.ContainsKey(name))
                    {
                        audioSystemEnvironmentSettingData_.Add(name, new AudioSystemEnvironmentSettingData(d));
                        continue;
                    }
                    // On a duplicate key the first entry wins; later duplicates are only reported.
                    logError(string.Format("duplicate key : `{0}`({1}) hash : {2} ", key, d.roomTypeName, name));
                }
            }
        }
        catch
        {
            log("cant loaded AudioSystemEnvironmentVolumeSet...");
        }

        // This check only logs. A missing Default entry surfaces later as a KeyNotFoundException
        // in the methods that index with SelectedEnvironmentKey_.
        if (!audioSystemEnvironmentSettingData_.ContainsKey(HashUtility.DefaultHashKey))
        {
            logError("not found `Default` in AudioSystemEnvironmentVolumeSet...");
        }
    }

    /// <summary>
    /// フットステップサウンドをプレイする
    /// </summary>
    /// <param name="footstepsType">フットステップサウンドの地面での種類</param>
    /// <param name="avatar">アバター</param>
    /// <param name="fileName">フットステップのファイル名</param>
    /// <param name="targetGameObject">フットステップ音のトリガーを引く対象のオブジェクト</param>
    public void PlayFootsteps(string footstepsType, string avatar, string fileName, GameObject targetGameObject) => audioSystem_.PlayFootsteps(footstepsType, fileName, targetGameObject);

    public enum HeartBeatType
    {
        Normal,
        Fast,
    }
    /// <summary>
    /// Indexed by the HeartBeatType value, Normal 0 and Fast 1, so a new enum member needs a
    /// matching entry here or PlayHeartBeat throws IndexOutOfRangeException.
    /// </summary>
    string[] HeartBeatName = new string[]
    {
        "001_HeartBeat",
        "003_FastHeartBeat"
    };
    /// <summary>
    /// 心音を鳴らす.
    /// </summary>
    /// <param name="type">心音種別</param>
    public void PlayHeartBeat(HeartBeatType type) => audioSystem_.PlaySeLoop("HeartBeat", HeartBeatName[(int)type], null);

    /// <summary>
    /// 心音を止める.
    /// </summary>
    public void StopHeartBeat() => audioSystem_.StopChannel("HeartBeat");

    /// <summary>
    /// Ignored unless the CriAdx2 library type was selected.
    /// </summary>
    public void PlayAdx2Cue(string cueSheet, string cueName, GameObject targetGameObject = null, float pitch = 1f, float volume = 1f, float pan = 0f)
    {
        if (audioSystemLibType_ == AudioSystemLibType.CriAdx2)
        {
            audioSystem_.PlayAdx2Cue(cueSheet, cueName, targetGameObject, pitch, volume, pan);
        }
    }

    public enum AudioSystemLibType
    {
        Unity,
        CriAdx2,
        Wwise,
        Fmod,
    }

    /// <summary>
    /// Lifecycle states. Only Pause moves between Running and Pauseing.
    /// </summary>
    enum RunningMode
    {
        BeforeInitialization,
        Initializing,
        Running,

        /// <summary>　一時停止中は初期化後に戻りアプリケーションのフォーカスが消えた時
        /// </summary>
        Pauseing
    }

    public enum ListenerType
    {
        /// <summary>ステレオ</summary>
        Stereo,
        /// <summary> カメラ位置 </summary>
        Camera,
        /// <summary> プレイヤー位置 </summary>
        Player,
        /// <summary> プレイヤーの目線 </summary>
        PlayerEye
    }

    /// <summary>
    /// 乱数生成に関するユーティリティクラス.
    /// </summary>
    public static class RandomUtility
    {
        /// <summary>
        /// One shared generator for all callers, created when the class is first used.
        /// </summary>
        static System.Random randomizer_ = new System.Random();

        public static int Rand()
        {
            return randomizer_.Next();
        }

        /// <summary>
        /// Returns 0 through max minus 1. A max of 0 returns 0, and a negative max throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static int Rand(int max)
        {
            return randomizer_.Next(0, max);
        }

        /// <summary>
        /// Picks one comma-separated name at random. "a,b,c" yields one of the three without
        /// trimming, a string without a comma comes back unchanged, and a null string throws at
        /// Split.
        /// </summary>
        public static string Lottery(string lots)
        {
            var names = lots.Split(',');
            if (names.Length > 1)
            {
                return names[Rand(names.Length)];
            }
            return lots;
        }
        /// <summary>
        /// Null or empty arrays return default(T) instead of throwing.
        /// </summary>
        public static T Lottery<T>(T[] lots)
        {
            if (lots == null || lots.Length == 0)
            {
                return default;
            }
            return lots[Rand(lots.Length)];
        }
    }
    public enum MixerGroupType
    {
        Master,
        BGM,
        SE,
        VOICE
    }

    /// <summary>
    /// Orders hits by ascending distance; equal distances compare as 0.
    /// </summary>
    class RayDistanceCompare : IComparer<RaycastHit>
    {
        /// <summary>比較関数</summary>
        /// <param name="x">比較対象</param>
        /// <param name="y">比較対象</param>
        /// <returns>比較結果</returns>
        public int Compare(RaycastHit x, RaycastHit y)
        {
            if (x.distance < y.distance) { return -1; }
            else if (x.distance > y.distance) { return 1; }
            else { return 0; }
        }
    }

    /// <summary>
    /// Fixed capacity for RaycastNonAlloc, which reports at most 32 hits into this buffer.
    /// </summary>
    RaycastHit[] rayHits_ = new RaycastHit[32];
    int rayLayer_;
    int rayHitsCount_;
    int rayHitsIndex_;
    /// <summary>
    /// Along with minCameraToPlayerDistance2_ this is listener state kept across frames. The
    /// squared minimum starts at float.MaxValue so that the first measured distance always replaces
    /// it.
    /// </summary>
    int maxRayHitsIndex_ = int.MinValue;
    float minCameraToPlayerDistance_;
    float minCameraToPlayerDistance2_ = float.MaxValue;
    Vector3 lastCameraToPlayer_;
    bool lastCameraToPlayerUpdate_;
    float cameraToPlayerDistance_;
    Vector3 adjustPlayerPointVec3_;
    const float ListenerCameraAdjustLength = 1.5f;
    /// <summary>
    /// Called by every listener mode except Camera, so returning to Camera mode starts a new
    /// minimum from the current distance.
    /// </summary>
    void ResetCameraToPlayerDistance() => minCameraToPlayerDistance2_ = float.MaxValue;
    void InitListener()
    {
        // Combines the "Wall" and "Default" layer masks into the mask the raycast uses.
        rayLayer_ = LayerMask.GetMask("Wall") + LayerMask.GetMask("Default");
        // Vertical offset of 1.5 units that lifts player-based listener positions above the
        // figure's position.
        adjustPlayerPointVec3_ = Vector3.up * ListenerCameraAdjustLength;
    }

    RayDistanceCompare Comparison = new RayDistanceCompare();

    /// <summary>
    /// A 180 degree turn about the vertical axis, used to flip left and right.
    /// </summary>
    Quaternion ReverveQuaternion = Quaternion.AngleAxis(180, Vector3.up);
    /// <summary>
    /// リスナー更新処理.
    /// </summary>
    void UpdateListener()
    {
        // Before a game starts, the listener is parked at the origin with no rotation.
        if (GameMaster.Instance == null || !GameMaster.Instance.GameStarted)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
            return;
        }
        if (!isSetMainCamera)
        {
            // Without a stored camera this reads Camera.main every frame, so a main camera has to
            // exist once the game has started.
            mainCameraPosition_ = Camera.main.transform.position;
            mainCameraForward_ = Camera.main.transform.forward;
        }
        // If the type is Camera but Camera.main is missing, none of the Player checks match
        // either, so the listener falls to the origin in the last branch.
        if (listenerType_ == ListenerType.Camera && Camera.main)
        {
            UpdateListenerPointForCameraV2();
        }
        else if (listenerType_ == ListenerType.Player)
        {
            ResetCameraToPlayerDistance();
            UpdateListenerPointForPlayer();
        }
        else if (listenerType_ == ListenerType.PlayerEye)
        {
            ResetCameraToPlayerDistance();
            UpdateListenerPointForPlayerEyeV2();
        }
        else
        {
            ResetCameraToPlayerDistance();
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
        if (LockNorth)
        {
            // LockNorth replaces whatever rotation the mode set, with the camera rotation turned
            // by 180 degrees.
            transform.rotation = CameraQuaternion * ReverveQuaternion;
        }
    }

    Quaternion CameraQuaternion
    {
        get
        {
            // Uses Unity's object truth test, so a destroyed camera counts as missing and is
            // looked up again by tag.
            if (!!mainCamera_)
            {
                if (ReverseLR)
                {
                    return mainCamera_.transform.localRotation * ReverveQuaternion;
                }
                else
                {
                    return mainCamera_.transform.localRotation;
                }
            }
            else
            {
                // The first object tagged MainCamera is cached. When none exists the identity
                // rotation is returned and the search is repeated on the next call.
                var objs = GameObject.FindGameObjectsWithTag("MainCamera");
                if (objs.Length > 0)
                {
                    mainCamera_ = objs[0];
                    if (ReverseLR)
                    {
                        return mainCamera_.transform.localRotation * ReverveQuaternion;
                    }
                    else
                    {
                        return mainCamera_.transform.localRotation;
                    }
                }
                return Quaternion.identity;
            }
        }
    }
    Quaternion PlayerQuaternion
    {
        get
        {
            // Turns world forward onto the player figure's forward; the 180 degree flip is applied
            // when ReverseLR is false.
            if (ReverseLR)
            {
                return Quaternion.FromToRotation(Vector3.forward
                       , GameMaster.Player.Figure.Forward.ToUnity());
            }
            else
            {
                return Quaternion.FromToRotation(Vector3.forward
                       , GameMaster.Player.Figure.Forward.ToUnity()) * ReverveQuaternion;
            }
        }
    }

    void UpdateListenerPointForCameraV2()
    {
        try
        {
            // Keeps the smallest camera-to-player distance seen since the last reset. For example,
            // if the camera starts 4 units away and later closes to 2, the listener uses 2 and
            // keeps it while the camera moves away again.
            var difference = mainCameraPosition_ - GameMaster.Player.Figure.Position.ToUnity();
            var distanceSq_ = difference.sqrMagnitude;
            if (minCameraToPlayerDistance2_ > distanceSq_)
            {
                minCameraToPlayerDistance2_ = distanceSq_;
                minCameraToPlayerDistance_ = Mathf.Sqrt(minCameraToPlayerDistance2_);
            }
            // With a unit forward vector and a kept distance of 4, the listener sits 5.5 units in
            // front of the camera: 4 from the distance plus 1.5 from the fixed adjustment. A
            // non-unit forward scales only the first term.
            transform.position = mainCameraPosition_ + mainCameraForward_ * minCameraToPlayerDistance_ + mainCameraForward_.normalized * ListenerCameraAdjustLength;
            transform.rotation = CameraQuaternion;
        }
        catch
        {
            // Any exception, such as no player being available, parks the listener at the origin
            // while still taking the camera rotation.
            transform.position = Vector3.zero;
            transform.rotation = CameraQuaternion;
        }
    }

    void UpdateListenerPointForCamera()
    {
        try
        {
            // Casts along the camera's forward vector against the Wall and Default layers, with
            // unlimited range.
            rayHitsCount_ = Physics.RaycastNonAlloc(new Ray(mainCameraPosition_, mainCameraForward_), rayHits_, Mathf.Infinity, rayLayer_);
            Array.Sort(rayHits_, Comparison);
            rayHitsIndex_ = int.MinValue;
            // The first hit tagged MapGround ends the search; otherwise the last hit that
            // AppUtil.IsEveryWallAndGround accepts is kept. With no match the position stays
            // unchanged.
            for (int i = 0; i < rayHitsCount_; i++)
            {
                if (rayHits_[i].collider.gameObject.tag == "MapGround")
                {
                    rayHitsIndex_ = i; break;
                }
                if (AppUtil.IsEveryWallAndGround(rayHits_[i].collider))
                {
                    rayHitsIndex_ = i;
                }
            }
            if (rayHitsIndex_ != int.MinValue)
            {
                if (maxRayHitsIndex_ < rayHitsIndex_)
                {
                    maxRayHitsIndex_ = rayHitsIndex_;
                }
                transform.position = rayHits_[rayHitsIndex_].point;
            }
            transform.rotation = CameraQuaternion;
            Debug.DrawRay(mainCameraPosition_, mainCameraForward_ * 1000, Color.red);
            // Builds a log of every hit name and tag and prints it on each call.
            var sb = new StringBuilder();
            sb.AppendLine($"hit:{rayHitsCount_}");
            for (int i = 0; i < rayHitsCount_; i++)
            {
                sb.AppendLine($"{i} : {rayHits_[i].collider.gameObject.name} ({rayHits_[i].collider.gameObject.tag})");
            }
            Debug.Log(sb.ToString());
        }
        catch
        {
            transform.position = Vector3.zero;
            transform.rotation = CameraQuaternion;
        }
    }

    void UpdateListenerPointForPlayer()
    {
        try
        {
            // Places the listener 1.5 units above the player figure and faces it the way the
            // camera faces.
            transform.position = GameMaster.Player.Figure.Position.ToUnity() + adjustPlayerPointVec3_;
            transform.rotation = CameraQuaternion;
        }
        catch
        {
            transform.position = Vector3.zero;
            transform.rotation = CameraQuaternion;
        }
    }

    void UpdateListenerPointForPlayerEyeV2()
    {
        try
        {
            // While the figure has a valid target, only the position is updated and the previous
            // rotation is left in place.
            if (GameMaster.Player.Figure.TargetFigureId.Valid)
            {
                transform.position = GameMaster.Player.Figure.Position.ToUnity() + adjustPlayerPointVec3_;
            }
            else
            {
                if (GameMaster.ReadField.Camera.Mode == Game.CameraInfo.CameraMode.Player)
                {
                    transform.position = GameMaster.Player.Figure.Position.ToUnity() + adjustPlayerPointVec3_;
                    transform.rotation = PlayerQuaternion;
                    // In player camera mode the camera-to-player offset is recorded each frame, so
                    // that other modes can keep the same spacing.
                    lastCameraToPlayerUpdate_ = true;
                    lastCameraToPlayer_ = mainCameraPosition_ - GameMaster.Player.Figure.Position.ToUnity();
                }
                else
                {
                    // The distance is taken once, on the first frame after leaving player camera
                    // mode. For example, a recorded offset of (0, 3, 4) yields 5, and the listener
                    // then stays 5 units along the camera forward.
                    if (lastCameraToPlayerUpdate_)
                    {
                        lastCameraToPlayerUpdate_ = false;
                        cameraToPlayerDistance_ = lastCameraToPlayer_.magnitude;
                    }
                    transform.position = mainCameraPosition_ + mainCameraForward_ * cameraToPlayerDistance_;
                    transform.rotation = CameraQuaternion;
                }
            }
        }
        catch
        {
            transform.position = Vector3.zero;
            transform.rotation = CameraQuaternion;
        }
    }

    void UpdateListenerPointForPlayerEye()
    {
        try
        {
            // Places the listener at the figure's position with no height offset and rotates it by
            // PlayerQuaternion.
            transform.position = GameMaster.Player.Figure.Position.ToUnity();
            transform.rotation = PlayerQuaternion;
        }
        catch
        {
            transform.position = Vector3.zero;
            transform.rotation = PlayerQuaternion;
        }
    }


    public string DebugInformation
    {
        get
        {
            // Gives text such as "cave:Camera": the last requested room name, which is empty
            // before any call, followed by the listener type.
            return EnvironmentName + ":" + NowListenerTypeExString;
        }
    }
    string NowListenerTypeExString { get { return listenerType_.ToString(); } }
    /// <summary>
    /// These three helpers are static, so nested classes and callers without an instance can use
    /// them.
    /// </summary>
    public static void log(string value) => Logger.Log($"{value}", "AudioSystem");
    public static void logError(string value) => Logger.LogError($"{value}", "AudioSystem");
    public static void logException(string value) => Debug.LogException(new Exception($"[AudioSystem] {value}"));

    public static class HashUtility
    {
        /// <summary>
        /// Each key is computed on first access and then cached in the nullable field below.
        /// </summary>
        public static ulong UnsetHashKey
        {
            get
            {
                if (!unsetHash_.HasValue)
                {
                    unsetHash_ = CalculateHash("");
                }
                return unsetHash_.Value;
            }
        }
        private static ulong? unsetHash_;

        public static ulong SystemHashKey
        {
            get
            {
                if (!systemHash_.HasValue)
                {
                    systemHash_ = CalculateHash("System");
                }
                return systemHash_.Value;
            }
        }
        private static ulong? systemHash_;

        public static ulong DefaultHashKey
        {
            get
            {
                if (!defaultHash_.HasValue)
                {
                    defaultHash_ = CalculateHash("Default");
                }
                return defaultHash_.Value;
            }
        }
        private static ulong? defaultHash_;

        /// <summary>
        /// A multiplicative string hash. It starts from a fixed seed and, for each character, adds
        /// the character code and then multiplies. In the default unchecked context the long
        /// arithmetic wraps, and the final cast keeps the same bits as a ulong. Lowercasing here
        /// makes "Default" and "default" hash to the same key.
        /// </summary>
        public static ulong CalculateHash(string read)
        {
            read = read.ToLower();
            long hashKey = 3074457345618258791;
            for (int i = 0; i < read.Length; ++i)
            {
                hashKey += read[i];
                hashKey *= 3074457345618258799;
            }
            return (ulong)hashKey;
        }
    }

    /// <summary>
    /// Cache for GetDataSetting's reflection lookup, following the same once-only rule as the
    /// RemoveClip cache.
    /// </summary>
    bool checkedLoadSetting = false;
    MethodInfo methodLoadSetting;

    /// <summary>
    /// The numeric values mark the side as a sign: Left is -1, Center 0 and Right 1.
    /// </summary>
    public enum UIListenerLocation
    {
        /// <summary> ターゲット位置 </summary>
        Center = 0,
        /// <summary> ターゲット位置から左側 </summary>
        Left = -1,
        /// <summary> ターゲット位置から右側 </summary>
        Right = 1,
    }
}
