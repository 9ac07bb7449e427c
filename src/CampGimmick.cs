/*
 * Runs a campfire rest for the player's party. When acted on, onAct switches the UI to cooking,
 * starts a performance and stops player control. campStart then seats each party member, and
 * campAction runs the whole rest: it lights the fire, zooms the camera, fades to black and runs
 * the cooking system. On success it takes one camping item, then it fades back, puts out the fire,
 * zooms out, plays the stand-up or death animations and checks potions. setFireActive keeps the
 * effect, sound, animator, hidden object and interaction in step with isOnFire_.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;
using Quabetro;
using Quabetro.CameraSystem;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using Game;
using Master;
using NaughtyAttributes;
using Ui;
using UnityEngine;
using ViewModels.CookingSystem;

/// <summary>
/// キャンプギミック
/// </summary>
public class CampGimmick : BaseGimmick
{
    [Label("火のエフェクト")]
    [SerializeField] private ParticleSystem fireEffect_;

    [Label("火をつける距離")]
    [SerializeField] private float ignitionDistance_;

    [Label("座席データ")]
    [SerializeField] private List<SeatData> seatDataList_;

    [Label("隠すオブジェクト")]
    [SerializeField] private GameObject hideObject_;

    [Label("キャンプのアニメーター")]
    [FoldoutAttribute("アニメーション設定")]
    [SerializeField] private Animator fireAnimator_;
    [AllowNesting]
    [Label("アニメーション名前まとめ")]
    [FoldoutAttribute("アニメーション設定")]
    [SerializeField] private AnimationKeyNamePack animationKeyPack_;

    [Label("焚き火の音")]
    [FoldoutAttribute("Se設定")]
    [SerializeField] private string fireSe_;

    [Label("使えない時のメッセージKey")]
    [FoldoutAttribute("メッセージ設定")]
    [SerializeField] private string canNotUseMessage_;

    /// <summary>
    /// Reads the player's inventory on every access; true when the player has at least one camping
    /// set.
    /// </summary>
    private bool hasCampItem_ => GameMaster.Player.Figure.Inventory.KeyItem.CampingSet.HaveEnough(1);
    private bool isOnFire_ = false;  // 火がついているならTrue
    private bool isUsed_ = false; // 使用後ならTrue
    /// <summary>
    /// True only while the fire is out and the camp has not been used.
    /// </summary>
    private bool canIgnition_ => !isOnFire_ && !isUsed_;
    private GameSePlayer se_;  // キャンプのSe

    /// <summary>
    /// setFireActive(false) runs before se_ exists. It works only because isOnFire_ starts false,
    /// so fireActiveSetting never reaches se_.
    /// </summary>
    protected override void initByAwake()
    {
        setFireActive(false);
        se_ = new GameSePlayer(fireSe_, gameObject, true);
        if (isOnFire_) se_.Play();
    }

    /// <summary>
    /// Putting out the fire here also stops the effect and sound and disables interaction while the
    /// object is inactive.
    /// </summary>
    private void OnDisable()
    {
        setFireActive(false);
    }

    /// <summary>
    /// Control and UI are given back only after the awaited camp sequence has finished.
    /// </summary>
    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        GameManager.Ui.SetCurrentSetting(Ui.UiMediator.UiSetting.UiMediatorSettingType.Cooking);
        GameMaster.Instance.PerformanceStart();
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.None);
        figure.Transform.LookAt(transform);
        campStart(figure);
        await campAction(figure);
        GameMaster.Instance.PerformanceEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
        GameManager.Ui.SetCurrentSetting(Ui.UiMediator.UiSetting.UiMediatorSettingType.Default);
    }

    /// <summary>
    /// The party index picks both the member and its seat, so seatDataList_ needs at least as many
    /// entries as MemberFigureIds. A skipped member leaves its seat empty: if member 1 is not
    /// found, member 2 still sits at seat 2.
    /// </summary>
    private List<FigurePerformanceInfo> getFigurePerformanceInfo(IReadOnlyFigure playerFigure)
    {
        var infoList = new List<FigurePerformanceInfo>();
        for (var i = 0; i < playerFigure.Data.Party.MemberFigureIds.Count; i++)
        {
            // パーティメンバーの演出情報をキャッシュとして保持しておく
            var memberFigureId = playerFigure.Data.Party.MemberFigureIds[i];
            if (!gameBoard_.TryGetFigure(memberFigureId, out var memberFigure)) continue;
            // Drops a member that is both hidden and dead, unless that member is the player. A
            // dead player stays in the list.
            if (!memberFigure.Visible && (memberFigure.Data.IsDeath && !memberFigure.Data.IsPlayer)) continue;
            infoList.Add(new FigurePerformanceInfo
            {
                Figure = memberFigure,
                SeatData = seatDataList_[i]
            });
        }
        return infoList;
    }

    /// <summary>
    /// Members are placed first. Dead ones hold the death pose, and living ones sit down without
    /// being awaited.
    /// </summary>
    private void campStart(IReadOnlyFigure playerFigure)
    {
        var performanceInfos = getFigurePerformanceInfo(playerFigure);
        moveMemberToCamp(performanceInfos);
        // 演出中断対応できるもののみ開始する
        foreach (var info in performanceInfos)
        {
            if (info.Figure.Data.IsDeath) info.Figure.CharaAnime.Ex.PlayEmotion(animationKeyPack_.Death, 0.25f);
            else sitDown(info.Figure).Forget();
        }
    }

    /// <summary>
    /// 注視点にカメラズーム
    /// </summary>
    /// <returns></returns>
    private async UniTask<ICameraEventPointAction> startCampCameraZoomIn()
    {
        return await useCameraSetting("013_CampFocus");
    }

    /// <summary>
    /// Spawns the named camera setting at the camp position and waits one frame. It then plays the
    /// event and waits until it reports done. Returns null when the camera has no
    /// ICameraEventPointAction, and then no event is played.
    /// </summary>
    private async UniTask<ICameraEventPointAction> useCameraSetting(string settingAddressable)
    {
        var camera = await Singleton<Toybox>.Instance.CreateCamera(settingAddressable, this.GetCancellationTokenOnDestroy());
        camera.transform.SetPosition(transform.position);
        var cameraEventPointAction = camera.GetComponentInChildren<ICameraEventPointAction>();
        if (cameraEventPointAction != null)
        {
            await UniTask.Yield(this.GetCancellationTokenOnDestroy());
            // イベント演出した後終了まで待つ
            cameraEventPointAction.PlayEvent();
            await cameraEventPointAction.IsDonePlayCameraEvent(this.GetCancellationTokenOnDestroy());
        }
        return cameraEventPointAction;
    }

    private async UniTask<ICameraEventPointAction> startEatingCameraZoomIn()
    {
        return await useCameraSetting("020_CampEatingFocus");
    }

    /// <summary>
    /// ズームイン開始前の状態に
    /// </summary>
    /// <returns></returns>
    private async UniTask cameraZoomOut(ICameraEventPointAction cameraEventPointAction)
    {
        // A null action means no zoom happened, so there is nothing to undo.
        if (cameraEventPointAction != null)
        {
            // 終わるまで待つ
            cameraEventPointAction.CancelEvent(true);
            await cameraEventPointAction.IsCameraEventEnd(this.GetCancellationTokenOnDestroy());
        }
    }

    /// <summary>
    /// Members are moved instantly to their seats. The fade-in is not awaited, and each member
    /// turns toward the camp only around the vertical axis.
    /// </summary>
    private void moveMemberToCamp(IEnumerable<FigurePerformanceInfo> performanceInfos)
    {
        foreach (var info in performanceInfos)
        {
            info.Figure.Transform.SetPosition(info.SeatData.SittingPosition.position);
            // 透明度フェードイン
            info.Figure.Avatar.MaterialPainter.FadeIn(0.5f).ForgetWithErrorHandling();
            info.Figure.Transform.LookAtAroundAxis(transform, Vector3.up);
        }
    }

    /// <summary>
    /// Waits for the sit animation to finish before switching to the relaxed sitting pose.
    /// </summary>
    private async UniTask sitDown(IReadOnlyFigure figure)
    {
        await figure.CharaAnime.Ex.PlayEmotionAsync(animationKeyPack_.Sit, 0.25f);
        figure.CharaAnime.Ex.PlayEmotion(animationKeyPack_.SittingRelax, 0.25f);
    }

    private async UniTask campAction(IReadOnlyFigure figure)
    {
        // キャンプ設置
        setFireActive(true);

        // カメラズームイン
        var cameraEvent = await startCampCameraZoomIn();
        // Waits 800 ms after the zoom before fading to black.
        await UniTask.Delay(800);

        // 画面をだんだんと暗くしてカメラワールドを隠す
        await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.6f);
        // Snapshot taken before cooking, so checkPotionCount can tell whether cooking added
        // potions.
        var potionCount = Home.Info.Player.Inventory.KeyItem.HealPotion.Count;
        var infoList = getFigurePerformanceInfo(figure);
        // These Where queries are lazy. They are evaluated when playAnimation iterates them after
        // cooking, so alive or dead status is read at that point.
        var aliveMemberInfoList = infoList.Where(m => m.Figure.Data.IsAlive);
        var deathMemberInfoList = infoList.Where(m => m.Figure.Data.IsDeath);
        
        // 料理処理
        var cookResult = await GameMaster.CookingSystem.StartCooking(gameObject.GetCancellationTokenOnDestroy(), () =>
        {
            // Starts the eating zoom without awaiting it. When it finishes, cameraEvent is
            // replaced, so cameraZoomOut later cancels the eating camera. If it has not finished
            // by then, the first zoom is cancelled instead.
            startEatingCameraZoomIn().ContinueWith(cameraEventResult => cameraEvent = cameraEventResult);
        }, gameObject, infoList.Select(i => i.Figure).ToList());

        // The camping item is consumed only when cooking reports success.
        if (cookResult.Success)
        {
            GameMaster.Player.ConsumeItem(KeyItem.CAMP_ITEM_TEMPLATE_ID, 1);
        }

        await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn, Color.black, 0.6f);

        // 火を消す
        setFireActive(false);
        // カメラズームアウト
        await cameraZoomOut(cameraEvent);
        // Living members stand up and are awaited. The death animation runs in the background.
        await playAnimation(aliveMemberInfoList, animationKeyPack_.StandUp);
        playAnimation(deathMemberInfoList, animationKeyPack_.Death).ForgetWithErrorHandling();

        // Waits 800 ms before the final fade to black.
        await UniTask.Delay(800);
        await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut, Color.black, 0.6f);
        checkPotionCount(potionCount);
    }

    /// <summary>
    /// Marks the camp as used, so canIgnition_ becomes false. It also marks the minimap entry and
    /// puts out the fire, which disables interaction as well.
    /// </summary>
    private void disableSetting()
    {
        isUsed_ = true;
        interactionEntity_?.DisableInteraction();
        MiniMapAction?.SetToUsed();
        setFireActive(false);
    }

    /// <summary>
    /// Starts every animation at once and waits for all of them. An empty list completes at once.
    /// </summary>
    private async UniTask playAnimation(IEnumerable<FigurePerformanceInfo> infoList, string stateName)
    {
        var taskList = new List<UniTask>();
        foreach (var info in infoList)
        {
            taskList.Add(info.Figure.CharaAnime.Ex.PlayEmotionAsync(stateName, 0.25f));
        }
        await UniTask.WhenAll(taskList);
    }

    private void showCanNotUseCampMessage()
    {
        // With a camping item it shows the configured message key. Without one it shows the
        // "WithoutCampItem" message. Only the Japanese text is used.
        var messageList = hasCampItem_ ? G.FindI18nMessageById(canNotUseMessage_) : G.FindI18nMessageById("WithoutCampItem");
        var message = messageList.Find(v => v.Lang == LangType.Ja).Text;
        // メッセージウィンドウを表示して一定時間後に閉じる
        GameManager.Ui.CommonMessage(message, 3f);
    }

    /// <summary>
    /// Shows the recovery cut-in only when the potion count rose above the earlier snapshot.
    /// </summary>
    private void checkPotionCount(int beforePotionCount)
    {
        if (Home.Info.Player.Inventory.KeyItem.HealPotion.Count > beforePotionCount)
        {
            GameMaster.Instance.ShowCutin("RecoveryPosion", Home.Info.Player.Id);
        }
    }

    /// <summary>
    /// Interaction is available only while the fire is lit. The animator plays the ignition or
    /// extinction state to match.
    /// </summary>
    private void setFireActive(bool active)
    {
        hideObject_.SetActiveEx(active);
        fireActiveSetting(active);
        var playAnimationName = getFireAnimation(active);
        if (active) interactionEntity_?.EnableInteraction();
        else interactionEntity_?.DisableInteraction();
        fireAnimator_.Play(playAnimationName);
    }

    /// <summary>
    /// The sound starts only on a change from out to lit, so repeated lighting does not restart it.
    /// A change from lit to out stops it.
    /// </summary>
    private void fireActiveSetting(bool active)
    {
        var beforeFireState = isOnFire_;
        isOnFire_ = active;
        if (isOnFire_) fireEffect_.Play(true);
        else fireEffect_.Stop(true);

        if (isOnFire_ && !beforeFireState)
            se_.Play();
        else if (beforeFireState)
            se_.Stop();
    }

    private string getFireAnimation(bool active) => active ? animationKeyPack_.Ignition : animationKeyPack_.Extinction;

    #region デバッグ用

    /// <summary>
    /// Editor button that relights the camp.
    /// </summary>
    [Button("キャンプを復活")]
    private void ReviveCamp()
    {
        setFireActive(true);
    }

    #endregion

    /// <summary>
    /// Pairs a party member with the seat chosen by its party index.
    /// </summary>
    private struct FigurePerformanceInfo
    {
        public SeatData SeatData;
        public IReadOnlyFigure Figure;
    }

    [Serializable]
    private struct SeatData
    {
        [AllowNesting]
        [Label("座る位置")]
        public Transform SittingPosition;
    }

    [Serializable]
    private struct AnimationKeyNamePack
    {
        [AllowNesting]
        [Label("座る")]
        public string Sit;

        [AllowNesting]
        [Label("座っている休憩する")]
        public string SittingRelax;

        [AllowNesting]
        [Label("立ち上がる")]
        public string StandUp;

        [AllowNesting]
        [Label("死ぬ")]
        public string Death;

        [AllowNesting]
        [Label("食事")]
        public string Eat;

        [AllowNesting]
        [Label("火が消す")]
        public string Extinction;

        [AllowNesting]
        [Label("火が燃える")]
        public string Ignition;
    }
}
