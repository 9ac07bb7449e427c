/*
 * Toybox is a singleton front over one RenriRia Addressables loader. Each method builds an address
 * string, usually a fixed folder prefix plus the caller's name, and forwards it with the caller's
 * cancellation token. Create-style calls return a GameObject or a component, optionally under a
 * parent Transform. LoadAsync and Load calls return the asset itself. Every instance method shares
 * the single addressableAsset_ field, while the static Release bypasses it and calls the loader
 * class directly.
 */
using System;
using System.Threading;
using BehaviorDesigner.Runtime;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Effects.Slash;
using JetBrains.Annotations;
using Popcron;
using System.Collections.Generic;
using RenriRia.AddressableAssets;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using Addressables = RenriRia.AddressableAssets.Addressables;

/// <summary>
/// Singleton access goes through the Singleton base, so every caller shares the same loader field
/// below.
/// </summary>
public class Toybox : Singleton<Toybox>
{
    /// <summary>
    /// This is the only loader instance; every instance method routes through it, whether it
    /// creates prefabs, loads assets or loads scenes.
    /// </summary>
    private Addressables addressableAsset_ = new Addressables();

    /// <summary>
    /// 最初の1回
    /// </summary>
    public async UniTask Preload(CancellationToken cancellationToken)
    {
        // The stopwatch only measures how long the label loads below take, under the tag
        // Toybox.Preload.
        var timer = new StopWatch();
        timer.Start("Toybox.Preload");

        // The four labels are awaited one after another, so each finishes before the next starts;
        // cancelling the token stops the chain at whichever label is in progress.
        await addressableAsset_.LoadAssetsByLabelOneByOne<AudioClip>("Audio", cancellationToken);
        await addressableAsset_.LoadAssetsByLabelOneByOne<GameObject>("EffectPrefab", cancellationToken);
        await addressableAsset_.LoadAssetsByLabelOneByOne<GameObject>("RangeSkillPrefab", cancellationToken);
        await addressableAsset_.LoadAssetsByLabelOneByOne<Sprite>("ItemIcon", cancellationToken);

        // If any load throws or is cancelled, execution never reaches these two timer calls,
        // because there is no try/finally.
        timer.Stamp("end");
        timer.Stop();
    }

    public UniTask<TextAsset> LoadBinary(string name, CancellationToken cancellationToken)
    {
        // No prefix is added here, so name must be the complete address of the TextAsset.
        return addressableAsset_.LoadAsync<TextAsset>(name, cancellationToken);
    }

    /// <summary>
    /// モデル生成
    /// </summary>
    public async UniTask<GameObject> CreateModel(string name, CancellationToken cancellationToken)
    {
        // For example, name "Hero" resolves to the address "Figure/Hero"; awaiting here rather
        // than returning the task gives the same result.
        return await addressableAsset_.Create("Figure/" + name, cancellationToken);
    }

    /// <summary>
    /// 四肢生成
    /// </summary>
    public async UniTask<GameObject> CreateFigureParts(string name, CancellationToken cancellationToken)
    {
        return await addressableAsset_.Create("FigureParts/" + name, cancellationToken);
    }

    /// <summary>
    /// コスチュームフルボディ生成
    /// </summary>
    public UniTask<GameObject> CreatePureModel(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.Create("PureModel/" + name, cancellationToken);
    }

    /// <summary>
    /// ギミック生成
    /// </summary>
    public UniTask<T> CreateGimmick<T>(string name, CancellationToken cancellationToken) where T : BaseGimmick
    {
        // Gimmicks and traps share the Map/Object/ folder, and the requested component type T is
        // what tells them apart.
        return addressableAsset_.Create<T>("Map/Object/" + name, cancellationToken);
    }

    /// <summary>
    /// Trap生成
    /// </summary>
    public UniTask<Trap> Create(string name, [CanBeNull] Transform parent, CancellationToken token)
    {
        // This is the trap-specific overload; parent may be null, as marked by CanBeNull.
        return addressableAsset_.Create<Trap>("Map/Object/" + name, token, parent);
    }

    /// <summary>
    /// 装備生成
    /// </summary>
    public UniTask<GameObject> CreateEquipment(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.Create("Equipment/" + name, cancellationToken);
    }

    /// <summary>
    /// マップ生成
    /// </summary>
    public UniTask<Map> CreateMap(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.Create<Map>("Dungeon/" + name, cancellationToken);
    }

    /// <summary>
    /// マップシーンの読み込みをする
    /// </summary>
    public async UniTask<Map> LoadMapScene(string name, CancellationToken cancellationToken)
    {
        // The scene is loaded additively, so scenes that are already open stay loaded alongside
        // the dungeon.
        var scene = await addressableAsset_.LoadScene("Dungeon/" + name, cancellationToken, LoadSceneMode.Additive, true, 100);
        // The loaded scene must have a root object named exactly "MapRoot" carrying a Map
        // component; if that object has no Map, GetComponent returns null.
        return scene.GetRootGameObjects().FirstOrDefaultFast(obj => obj.name == "MapRoot").GetComponent<Map>();
    }

    /// <summary>
    /// カメラ生成
    /// </summary>
    public UniTask<GameObject> CreateCamera(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.Create("Camera/" + name, cancellationToken);
    }

    /// <summary>
    /// エフェクト生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public UniTask<GameObject> CreateEffect(string name, CancellationToken cancellationToken, [CanBeNull] Transform parent = null)
    {
        return addressableAsset_.Create("EffectPrefab/" + name, cancellationToken, parent);
    }

    /// <summary>
    /// フィールドスキル生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<GameObject> CreateRangeSkill(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.Create("RangeSkillPrefab/" + name, cancellationToken);
    }

    /// <summary>
    /// マテリアル生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Material> CreateMaterial(string name, CancellationToken cancellationToken = default)
    {
        // Despite the Create name, this goes through LoadAsync and returns the Material asset
        // rather than calling Create.
        return addressableAsset_.LoadAsync<Material>("Material/" + name, cancellationToken);
    }

    /// <summary>
    /// PhysicsMaterial生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<PhysicMaterial> CreatePhysicMaterial(string name, CancellationToken cancellationToken)
    {
        // This works the same way as CreateMaterial, using the PhysicMaterial/ prefix.
        return addressableAsset_.LoadAsync<PhysicMaterial>("PhysicMaterial/" + name, cancellationToken);
    }

    /// <summary>
    /// UI生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public UniTask<GameObject> CreateUi(string name, CancellationToken cancellationToken, [CanBeNull] Transform parent = null)
    {
        return addressableAsset_.Create("Ui/" + name, cancellationToken, parent);
    }

    /// <summary>
    /// 立ち絵読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Sprite> LoadFigureImage(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.LoadAsync<Sprite>("FigureImages/" + name, cancellationToken);
    }

    /// <summary>
    /// アイテムアイコン読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Sprite> LoadItemIcon(string name, CancellationToken cancellationToken = default)
    {
        // The folder here is ItemIcons/, which is not the ItemIcon label that Preload loads; the
        // two strings differ.
        return addressableAsset_.LoadAsync<Sprite>("ItemIcons/" + name, cancellationToken);
    }

    /// <summary>
    /// コントローライコン読み込み
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Sprite> LoadControllerIcon(string controller, string name, CancellationToken cancellationToken)
    {
        // There is no fixed folder; the controller string is the first path segment, so "Pad" and
        // "Jump" give the address "Pad/Jump".
        return addressableAsset_.LoadAsync<Sprite>(controller + "/" + name, cancellationToken);
    }

    /// <summary>
    /// パーティアイコン読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Sprite> LoadPartyIcon(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.LoadAsync<Sprite>("PartyIcons/" + name, cancellationToken);
    }

    /// <summary>
    /// アセット内読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public UniTask<Sprite> LoadImage(string name, CancellationToken cancellationToken)
    {
        // No prefix is added, so name must already be a full sprite address.
        return addressableAsset_.LoadAsync<Sprite>(name, cancellationToken);
    }

    /// <summary>
    /// トラップ等で使うUI生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public UniTask<GameObject> CreateFieldUi(string name, CancellationToken cancellationToken, [CanBeNull] Transform parent = null)
    {
        return addressableAsset_.Create("FieldUi/" + name, cancellationToken, parent);
    }

    /// <summary>
    /// キャラパーツの表示用UI生成
    /// </summary>
    /// <param name="name"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public UniTask<GameObject> CreateFigureOption(string name, CancellationToken cancellationToken, [CanBeNull] Transform parent = null)
    {
        return addressableAsset_.Create("FigureOption/" + name, cancellationToken, parent);
    }

    public UniTask<AudioClip> LoadAudioAync(string name, CancellationToken cancellationToken = default)
    {
        // This loads asynchronously from the Audio/ folder, the same folder whose label Preload
        // loads first.
        return addressableAsset_.LoadAsync<AudioClip>("Audio/" + name, cancellationToken);
    }

    public AudioClip LoadAudio(string name)
    {
        // This is a synchronous counterpart to the method above; it returns the clip directly
        // without awaiting.
        return addressableAsset_.Load<AudioClip>("Audio/" + name);
    }

    //AI行動読み込み
    public UniTask<ExternalBehavior> LoadBehaviorTree(string name, CancellationToken cancellationToken)
    {
        // A "Tree" suffix is appended, so "Goblin" becomes "AiBehaviorTree/GoblinTree".
        return addressableAsset_.LoadAsync<ExternalBehavior>("AiBehaviorTree/" + name + "Tree", cancellationToken);
    }

    //ShortEventイベントデータ読み込み
    public UniTask<TimelineAsset> LoadShortEvent(string name, CancellationToken cancellationToken)
    {
        return addressableAsset_.LoadAsync<TimelineAsset>("ShortEvent/" + name, cancellationToken);
    }

    //ShortEventでのSignal送信のやつ読み込み
    public UniTask<SignalAsset> LoadSignalAsset(string name, CancellationToken cancellationToken)
    {
        // This shares the ShortEvent/ folder with LoadShortEvent; only the requested type,
        // SignalAsset or TimelineAsset, differs.
        return addressableAsset_.LoadAsync<SignalAsset>("ShortEvent/" + name, cancellationToken);
    }

    //ShortEventのブレンド用カメラ読み込み
    public UniTask<Transform> LoadShortEventCamera(string name, CancellationToken cancellationToken)
    {
        // A "Camera" suffix is appended, so "Intro" becomes "ShortEvent/IntroCamera", and the
        // Transform of the created object is returned.
        return addressableAsset_.Create<Transform>("ShortEvent/" + name + "Camera", cancellationToken);
    }

    public UniTask<VolumeProfile> LoadCameraVolume(string name, bool isGlobal, CancellationToken cancellationToken)
    {
        // isGlobal picks the subfolder; for example, true with "Fog" gives "Volume/Global/Fog",
        // and false gives "Volume/Local/Fog".
        return addressableAsset_.LoadAsync<VolumeProfile>("Volume/" + (isGlobal ? "Global" : "Local") + "/" + name, cancellationToken);
    }

    public UniTask<SlashSpawnerProfile> LoadSlashSpawnerInfo(string name, CancellationToken cancellationToken)
    {
        // This loads the SlashSpawnerProfile asset type from the Effects.Slash namespace, using
        // the SlashSpawnerProfile/ prefix.
        return addressableAsset_.LoadAsync<SlashSpawnerProfile>("SlashSpawnerProfile/" + name, cancellationToken);
    }

    //Utage読み込み
    public UniTask<GameObject> CreateUtage(string name, CancellationToken cancellationToken, Transform parent)
    {
        // Unlike the other Create wrappers, parent is required here and has no default value.
        return addressableAsset_.Create("Utage/" + name, cancellationToken, parent);
    }

    //ライト生成
    public UniTask<GameObject> CreateLight(string name, bool isGlobal, CancellationToken cancellationToken)
    {
        // This uses the same Global/Local switch as LoadCameraVolume, under the Light/ folder.
        return addressableAsset_.Create("Light/" + (isGlobal ? "Global" : "Local") + "/" + name, cancellationToken);
    }

    /// <summary>
    /// ラベル名を指定して１つずつロードする
    /// </summary>
    public UniTask<IList<T>> LoadAssetsByLabelOneByOne<T>(string label, CancellationToken cancellationToken)
    {
        // This exposes the same label-by-label routine that Preload uses, so callers can load
        // other labels the same way.
        return addressableAsset_.LoadAssetsByLabelOneByOne<T>(label, cancellationToken);
    }

    /// <summary>
    /// ラベル名を指定してロード
    /// </summary>
    public UniTask<IList<T>> LoadAssetsByLabel<T>(string label, CancellationToken cancellationToken = default)
    {
        // This is the label load without the OneByOne form; the token defaults to none when
        // omitted.
        return addressableAsset_.LoadAssetsByLabel<T>(label, cancellationToken);
    }

    public UniTask<GameObject> CreateDebug(string name, CancellationToken cancellationToken)
    {
        // This creates from the Debug/ folder and otherwise behaves like the other GameObject
        // Create wrappers.
        return addressableAsset_.Create("Debug/" + name, cancellationToken);
    }

    public UniTask<T> Create<T>(string name, CancellationToken cancellationToken, [CanBeNull] Transform parent = null) where T : Component
    {
        // A null name is replaced by an empty string before the call, and no prefix is added, so
        // callers pass full addresses.
        return addressableAsset_.Create<T>(name ?? "", cancellationToken, parent);
    }

    /// <summary>
    /// アセット読み込み
    /// </summary>
    public UniTask<T> LoadAsset<T>(string name, CancellationToken cancellationToken)
    {
        // This applies the same null-to-empty replacement as Create<T>, with no folder prefix.
        return addressableAsset_.LoadAsync<T>(name ?? "", cancellationToken);
    }

    /// <summary>
    /// addresable指定して複数読み込み
    /// </summary>
    public UniTask<IList<T>> LoadAssets<T>(IEnumerable<string> addresses, CancellationToken cancellationToken)
    {
        // The addresses are forwarded unchanged, so each entry must be a full address.
        return addressableAsset_.LoadAssets<T>(addresses, cancellationToken);
    }

    /// <summary>
    /// 同期読み込み
    /// </summary>
    public T LoadAsset<T>(string name)
    {
        // This is a synchronous generic load; the name is used as given, with no null replacement.
        return addressableAsset_.Load<T>(name);
    }

    /// <summary>
    /// Being static, this can be called without going through the singleton instance.
    /// </summary>
    public static void Release(GameObject obj)
    {
        // Addressables here is the RenriRia class chosen by the using alias, not Unity's own
        // Addressables class.
        Addressables.Release(obj);
    }
}
