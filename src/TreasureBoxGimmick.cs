/*
 * A treasure chest gimmick. When a figure uses it, the chest places and turns the figure, plays
 * the chest animation, character animation and sound, then grants the lottery item. When a loaded
 * trap is ready instead, the chest gives no item and fires the trap afterwards. The lottery lives
 * in the required DropItemEntity, whose ID is exposed through IItemLot.Fixed. Setting ITrap.Name
 * loads a trap prefab and copies ITargetTransForm.Target into it at that moment, so Target must be
 * set before Name. With DestroyAfterAct, the chest fades out and is deactivated after use.
 */
using System.Threading;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using Quabetro.Gimmick;
using Quabetro.MiniMap;
using Quabetro.Protocol;
using Game;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(DropItemEntity))]
public class TreasureBoxGimmick : BaseGimmick, Quabetro.Gimmick.IDispenser, Quabetro.Protocol.IDispenser, IItemLot, ITeleporter, ITargetTransForm, ITrapInvokable, ITrap
{
    [Header("オブジェクトアニメーション")]
    [SerializeField] private Animator animator_;

    [Header("抽選データ(TMXデータから自動的に値を指定する)")]
    public int DropItemLottId;

    /// <summary>アニメーション</summary>
    [Header("キャラクターのアニメーション")]
    public string CharacterAnimationName = "OpenTreasure";

    [SerializeField]
    [NaughtyAttributes.Label("アイテム入手のタイミング")]
    private GetItemTiming getItemTiming_;

    [SerializeField]
    [Label("宝箱を使う→アイテム入手間の時間")]
    [ShowIf(nameof(getItemTiming_), GetItemTiming.AfterTime)]
    private CommonTimeSetting getItemTimeSetting_;

    [Header("宝箱を開けるときの距離")]
    [SerializeField] private float chestOpenPositionValue_ = 1.5f;

    [Header("宝箱が開くときの SE")]
    [SerializeField] private string se_ = "061_DoorOpen";

    [Header("SE の遅延（フレーム）")]
    [SerializeField] private int seDelayFrame_ = 0;
    [Header("待機中の音")]
    [SerializeField] private string sound_;

    /// <summary>アイテム抽選用</summary>
    private DropItemEntity dropItemEntity_;

    [Header("中身を現す、光るエフェクト")]
    public GameObject Prize;

    int IItemLot.Prob { get; set; }

    int IItemLot.Lottery { get; set; }

    /// <summary>抽選ID</summary>
    int IItemLot.Fixed { get => DropItemLottId; set => DropItemLottId = value; }

    [Header("入手後に消滅")]
    public bool DestroyAfterAct;

    public IFader Fader;

    protected override void initByAwake()
    {
        dropItemEntity_ = gameObject.GetComponentSafe<DropItemEntity>();

        // The Fader exists only when DestroyAfterAct is set, and only destroy uses it.
        if(DestroyAfterAct)
        {
            Fader = new Fader<MeshRenderer>(gameObject);
        }
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        // Interaction is disabled first so the chest cannot be used again mid-sequence. Only the
        // trapped, non-OneShot path turns it back on.
        interactionEntity_.DisableInteraction();

        // 開く時に向きを正す
        if (chestOpenPositionValue_ > 0f)
        {
            // The figure is placed in front of the chest. At 1.5 it stands 1.5 units along the
            // chest's forward axis; a value of 0 or less leaves it where it is.
            figure.Transform.position = transform.position + transform.forward * chestOpenPositionValue_;
        }

        figure.Transform.LookAtAroundAxis(transform, Vector3.up);

        if (!animator_.IsNull())
        {
            var openAnimationName = hasTrap_ ? "OpenTrap" : "Open";
            animator_.Play(openAnimationName);
        }
        if (!se_.IsNullOrEmpty())
        {
            // The sound runs alongside the rest and is not awaited.
            bur().Forget();
        }

        // The animation task starts here and is awaited at most once. That happens in the switch
        // for AfterAnimation, or at the end for AfterTime. A trapped AfterTime chest returns
        // without waiting for it.
        var anim = CharacterAnimationName.IsNullOrEmpty() ?
            UniTask.CompletedTask :
            figure.CharaAnime.Ex.PlayEmotionAsync(CharacterAnimationName, 0.25f);

        switch (getItemTiming_)
        {
            case GetItemTiming.AfterAnimation:
                await anim;
                break;

            case GetItemTiming.AfterTime:
                await getItemTimeSetting_.Value.Wait(this.GetCancellationTokenOnDestroy());
                break;
        }

        // With a ready trap, no item is given and the map icon stays unchanged.
        if (hasTrap_)
        {
            return;
        }

        dropItemEntity_.Acquisition();

        var mapIcon = GetComponentInChildren<UiMapIcon>();
        if (mapIcon != null)
        {
            mapIcon.SetToUsed();
        }

        // For AfterTime, the item arrives before the character animation ends, and the method
        // still waits for that animation to finish.
        if (getItemTiming_ != GetItemTiming.AfterAnimation)
        {
            await anim;
        }
    }

    public override async UniTask AfterActGimmick(IReadOnlyFigure figure)
    {
        if (hasTrap_)
        {
            await trap_.Invoke(this.GetCancellationTokenOnDestroy(), figure, transform_, transform.position, figure.Transform.position);
            // For a trap that is not OneShot, the chest closes and becomes usable again. A OneShot
            // chest stays disabled.
            if (!OneShot)
            {
                await animator_.PlayAsync("Close");

                interactionEntity_.EnableInteraction();
            }
        }

        if (DestroyAfterAct)
        {
            await destroy(this.GetCancellationTokenOnDestroy());
        }
    }

    /// <summary>
    /// The Protocol interface's Fill is forwarded to the Gimmick interface's Fill.
    /// </summary>
    void Quabetro.Protocol.IDispenser.Fill()
    {
        ((Quabetro.Gimmick.IDispenser)this).Fill();
    }

    [System.Serializable]
    private enum GetItemTiming
    {
        AfterAnimation,
        AfterTime,
    }

    public void SetSe(string clipName)
    {
        se_ = clipName;
    }

    public void SetchestOpenPositionValue(float value)
    {
        chestOpenPositionValue_ = value;
    }
    private Trap trap_;
    string ITrap.Name
    { get => ((ITrap)trap_).Name; set => loadTrap(value).Forget(); }
    Transform ITargetTransForm.Target { get; set; }
    private async UniTask loadTrap(string name)
        {
            if (name.IsNullOrEmpty())
            {
                return;
            }

            // The previous trap instance is released before a new one is created, so the chest
            // holds at most one trap.
            if (!trap_.IsNull())
            {
                Toybox.Release(trap_.gameObject);
            }

            trap_ = await Singleton<Toybox>.Instance.Create(name, transform_, this.GetCancellationTokenOnDestroy());
            trap_.Name = name;
            trap_.transform.localPosition = Vector3.zero;

            // ワープが使われていれば転送先を設定する、使われていなければ何も設定しない
            var telepoter = trap_.GetComponent<ITeleporter>();
            // Target is copied only at load time. A later change to Target does not reach a trap
            // that is already loaded.
            if (telepoter != null)
            {
                telepoter.Target = ((ITargetTransForm)this).Target;
            }
        }
    async UniTask ITrapInvokable.Destroy()
    {
        // Waits 10 FixedUpdate steps, then hides the chest rather than destroying it.
        await UniTask.DelayFrame(10, PlayerLoopTiming.FixedUpdate, this.GetCancellationTokenOnDestroy());

        gameObject.SetActive(false);
    }

    private async UniTask destroy(CancellationToken token)
    {
        // Waits 45 FixedUpdate steps before the fade starts.
        await UniTask.DelayFrame(45, PlayerLoopTiming.FixedUpdate, token);

        await Fader.FadeOut(token, 30);

        gameObject.SetActive(false);
    }
    /// <summary>
    /// A trap that is still loading or not ready leaves the chest behaving as an ordinary item
    /// chest.
    /// </summary>
    private bool hasTrap_ => trap_ is not null && trap_.IsReady;

    GameObject Quabetro.Gimmick.IDispenser.Self => gameObject;

    private async UniTask bur()
    {
        if (seDelayFrame_ > 0)
        {
            // This delay uses UniTask's default player-loop timing, unlike the FixedUpdate-based
            // delays above.
            await UniTask.DelayFrame(seDelayFrame_);
        }

        AudioSystem.Instance.PlaySe(se_, gameObject);
    }
}
