/*
 * A trap in two steps that share target_. IObjectCreator.Invoke plays the effect at a position,
 * stores the figure to teleport, opens the collider briefly and then waits for the effect to
 * request destruction. When the player enters, invoke closes the collider, takes control from the
 * player, starts a performance, plays an emotion on the stored figure and teleports it through
 * ITeleporter with the SE. The player event therefore relies on Invoke having set target_ first.
 */
using Cysharp.Threading.Tasks;
using Quabetro.EventInvoker;
using Quabetro.Middleware;
using Quabetro.Protocol;
using UnityEngine;

/// <summary>
/// テレポートする罠
/// 踏むとテレポートする。
/// 接触ではなく踏まないと発動しない。
/// </summary>
public class TeleportTrap : BaseTrap, IObjectCreator, ITeleporter, ITargetTransForm, ISkillEffector, IFigureAreaEventHandler, IAreaEventHandler
{
    private IReadOnlyFigure target_;
    
    [SerializeField, Header("テレポートの SE の名前")]
    private string teleportSe_ = "262_Intrusion";
    
    [SerializeField, Header("エフェクト")]
    private string effect_;
    
    [SerializeField, Header("当たり判定")]
    private Collider collider_;

    [SerializeField, Header("エフェクトが出てから当たり判定が出るまでのフレーム")]
    [Range(0, 60*10)]
    private int wait_;
    
    bool IAreaEventHandler.IgnoreBlockedByField => true;
    /// <summary>
    /// Creation is allowed only once a target transform has been assigned.
    /// </summary>
    bool IObjectCreator.CanCreate => ((ITargetTransForm)this).Target is not null;
    Transform ITargetTransForm.Target { get; set; }

    string ISkillEffector.PrefabName
    {
        get => effect_;
        set => effect_ = value;
    }

    protected override void init()
    {
    }

    async UniTask IObjectCreator.Invoke(IReadOnlyFigure to, Vector3 effectPosition)
    {
        // エフェクトを再生する
        var effect = await ((ISkillEffector)this).Play(this.GetCancellationTokenOnDestroy(), collider_.transform);
        effect.transform.position = effectPosition;
        effect.enabled = true;
        effect.DestroyAfterSeconds = 4.5f;

        target_ = to;

        // 当たり判定を表示する
        collider_.enabled = true;

        // The collider stays on for 500 ms plus two FixedUpdate frames, so physics steps run while
        // it is enabled.
        await UniTask.Delay(500, cancellationToken: this.GetCancellationTokenOnDestroy());
        
        await UniTask.DelayFrame(2, PlayerLoopTiming.FixedUpdate, this.GetCancellationTokenOnDestroy());
        
        collider_.enabled = false;

        // Invoke finishes only when the effect requests destruction, so callers awaiting it wait
        // for the effect itself.
        await UniTask.WaitUntil(()=> effect.IsRequestDestroy);
    }

    void IFigureAreaEventHandler.OnEnterByPlayer(IReadOnlyFigure figure)
    {
        // Fire-and-forget: the area event does not wait for the teleport sequence.
        invoke().Forget();
    }

    private async UniTask invoke()
    {
        // 当たり判定を消す
        collider_.enabled = false;
        
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.None);

        GameMaster.Instance.PerformanceStart();

        target_.CharaAnime.Ex.PlayEmotion("Search", 0.25f);

        // Waiting 20 frames lets the emotion start before the teleport begins.
        await UniTask.DelayFrame(20, cancellationToken: this.GetCancellationTokenOnDestroy());

        await ((ITeleporter)this).Invoke(this.GetCancellationTokenOnDestroy(), new ITeleporter.Param
        {
            Target = target_,
            Se = teleportSe_,
        });
    }
}
