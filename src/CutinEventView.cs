/*
 * Shows cut-in events as UI prefabs and keeps track of which are on screen in each category. Each
 * CutinEventResponse published by the game master's OnCutinEvent stream is queued through a
 * UniTaskScheduler and then handled by doCutinEvent. doCutinEvent spawns and injects the prefab,
 * records it in its category's stack, and handles overlaps. A CenterInfoSmall cut-in waits for the
 * single display slot, while any other kind nudges older cut-ins of its category upward. It then
 * opens, waits and closes the cut-in through SingleCutinMoment before popping and releasing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Command;
using CriWare;
using Cysharp.Threading.Tasks;
using Master;
using Ui.UiMediator.UiSetting;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.U2D;
using Zenject;

/// <summary>
/// カットインイベントのの表示、非表示とこのワールドのカットイン状態、カウント、再生のためのAPIを持つ
/// </summary>
public class CutinEventView : MonoBehaviourEx, ICutinEventViewDebug, IMediatorSettingMember
{
    /// <summary>
    /// Used to run injection on each spawned cut-in object so its components receive their
    /// dependencies.
    /// </summary>
    [Inject] private DiContainer container_;

    /// <summary>
    /// Holds the CenterInfoSmall cut-in that currently owns the display; another CenterInfoSmall
    /// waits until this reads null.
    /// </summary>
    private GameObject playingCenterInfoSmallCutin_ = default;
    private bool isCenterInfoSmallCutin() => playingCenterInfoSmallCutin_ == null;

    /// <summary>
    /// One stack per category of cut-ins still on screen, newest on top. doCutinEvent pushes on
    /// creation and pops after Close.
    /// </summary>
    private Dictionary<Master.CutinEvent.Types.Category, Stack<GameObject>> playingCutin_ =
        new Dictionary<Master.CutinEvent.Types.Category, Stack<GameObject>>();

    [Serializable]
    public class GetAwayParam
    {
        [Header("アニメーションの全体フレーム")] public float Frame;
        [Header("1フレーム当たりの移動量")] public float MovePerFrame;
    }

    /// <summary>
    /// getAway reads an entry by the category's numeric value minus one.
    /// </summary>
    [Header("重なり防止設定(0: Info, 1: Notice)")]
    public List<GetAwayParam> GetAwayParamInfo;

    [Header("Icon の SpriteAtlas")]
    [SerializeField]
    private SpriteAtlas spriteAtlas_ = default;

    private UniTaskScheduler scheduler_;

    public UiMediatorControlTarget MediatorControlTarget { get; set; } = default;

    protected void Awake()
    {
        scheduler_ = new UniTaskScheduler();

        // AddTo ties the subscription to this GameObject, so it is disposed when the object is
        // destroyed.
        Quabetro.Middleware.GameMaster.Instance.OnCutinEvent.Subscribe(addCutInEventToScheduler).AddTo(gameObject);

        // 辞書更新
        foreach (CutinEvent.Types.Category category in Enum.GetValues(typeof(CutinEvent.Types.Category)))
        {
            // Every category value gets a stack, so the category lookup in doCutinEvent cannot
            // miss a key.
            playingCutin_.Add(category, new Stack<GameObject>());
        }
    }

    private void addCutInEventToScheduler(CutinEventResponse cmd)
    {
        scheduler_.AddUnitask(() => doCutinEvent(cmd)).Forget();
    }

    /// <summary>
    /// カットインのアニメーション
    /// </summary>
    /// <param name="cmd"></param>
    private async UniTask doCutinEvent(CutinEventResponse cmd)
    {
        var cutInEvent = Game.G.FindCutinEventById(cmd.CutinId);
        var cutInMomentGameObject = await Toybox.Instance.CreateUi($"CutIn/{cutInEvent.CutinKey}", this.GetCancellationTokenOnDestroy(), transform);
        cutInMomentGameObject.name = cmd.CutinId;
        container_.InjectGameObject(cutInMomentGameObject);

        // The prefab stays hidden until SingleCutinMoment.Open activates it.
        cutInMomentGameObject.gameObject.SetActiveEx(false);

        var cutInMoment = cutInMomentGameObject.GetComponentSafe<SingleCutinMoment>();
        var playingOnCategory = playingCutin_[cutInEvent.Category];
        playingOnCategory.Push(cutInMomentGameObject);


        // Center Info Smallの場合、アニメーション終了を待って、表示権を待つ
        if (cutInEvent.CutinKey == "CenterInfoSmall")
        {
            // アニメーションを再生していない場合は抜ける
            await UniTask.WaitUntil(() => playingCenterInfoSmallCutin_ == null);

            playingCenterInfoSmallCutin_ = cutInMomentGameObject;

            // Center info Small 以外は重なり時にずらす処理を取る
        }
        else if (playingOnCategory.Count > 1)
        {
            // The copy runs newest first, then is reversed and has the newest removed. Example:
            // with A and B playing and C just pushed, [C,B,A] becomes [A,B,C] and then [A,B], so
            // only A and B move away.
            var cutInMoments = playingOnCategory.ToList().ToList();
            cutInMoments.Reverse();
            cutInMoments.Remove(cutInMoments.Last());

            foreach (var moment in cutInMoments.Where(v => v != null))
            {
                getAway(cutInEvent.Category, moment).Forget();
            }
        }


        // The icon is chosen from the cut-in id, not the message.
        var icon = getIcon(cutInEvent.Id);

        await cutInMoment.Open(cutInEvent.Id, cutInEvent.MessageText, cmd.AvatarKey, icon);

        // フレーム数待機
        if (cutInEvent.WaitFrame > 0)
        {
            await UniTask.DelayFrame(cutInEvent.WaitFrame);
        }

        // 終了
        await cutInMoment.Close();
        // Pops whatever entry sits on top of this category's stack at the moment Close finishes.
        playingOnCategory.Pop();
        Toybox.Release(cutInMomentGameObject);
    }

    private Sprite getIcon(String key)
    {
        // Death is tested before Target, so an id containing both gets the died icon. An id with
        // neither returns null, and Open then hides the icon.
        if (key.Contains("Death"))
        {
            return spriteAtlas_.GetSprite("InfoIconDied");
        }

        if (key.Contains("Target"))
        {
            return spriteAtlas_.GetSprite("InfoIconTargeted");
        }

        return null;
    }

    /// <summary>
    /// カットインの重なりを防止する処理
    /// </summary>
    private async UniTask getAway(CutinEvent.Types.Category category, GameObject target)
    {
        if (category == CutinEvent.Types.Category.FullScreen) return;

        // FullScreen returns before this line, so it never indexes the list. Example: Frame 10 and
        // MovePerFrame 4 move the target up 40 units across 10 frames.
        var animationParam = GetAwayParamInfo[(int)category - 1];

        for (int i = 0; i < animationParam.Frame; i++)
        {
            // A cut-in destroyed mid-slide ends the loop instead of touching a dead transform.
            if (target == null) break;

            target.transform.SetPositionY(target.transform.position.y + animationParam.MovePerFrame);
            await UniTask.Yield();
        }
    }

    /// <summary>
    /// トリガーされたカットインの表示を行う
    /// TriggeredCutinBroadcastedで呼ばれる想定
    /// </summary>
    public async UniTaskVoid ShowCutIn(CutinEventResponse res)
    {
        // Runs the cut-in directly, without going through the scheduler used for game master
        // events.
        await doCutinEvent(res);
    }

    public Transform GetSelfTransform() => transform;
}
