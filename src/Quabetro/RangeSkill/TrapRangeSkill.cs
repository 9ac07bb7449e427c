/*
 * Obsolete trap skill. Execute moves it by ForwardOffset, binds it to the skill entity, builds a
 * flow object and plays "Active". The flow, DelayAttackTrap or ImmediateAttackTrap, never touches
 * the skill collider itself; it emits true or false on OnUpdateSkillCollider, and initTrapAction
 * maps those values to enableCollider or disableCollider. Hits from this trap's skill context go
 * to the flow's OnSkillHit. PlayTriggerAnimation plays the sign effect, the attack SE and "Hit",
 * then either "Reset" after RecoveryFrameBy frames or releases the object, and finally starts the
 * Interval cooldown.
 */
#pragma warning disable 612
using Cysharp.Threading.Tasks;
using Quabetro.MiniMap;
using UniRx;
using UnityEngine;
using NaughtyAttributes;

namespace Quabetro.RangeSkill
{
  [System.Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
  public class TrapRangeSkill : BaseRangeSkill, IInterval, ISkillEffector
  {
    public float ForwardOffset = 0.0f;

    [field: SerializeField]
    [field: Header("発動終了後、指定フレーム時間は発動不可")]
    public int Interval { get; set; }
    /// <summary>
    /// Starts at 0, so before the first Start call IsInterval is true while GameMaster.Frame &lt;=
    /// Interval. With Interval 60, triggers during frames 0 to 60 are skipped.
    /// </summary>
    int IInterval.StartTime { get; set; }

    [SerializeField]
    [Label("Animator")]
    private Animator animator_;

    [Header("出っぱなしになるフレーム時間\n0 より大きな値を指定すると指定フレーム時間後にリセットアニメ\n0 を指定すると即時削除")]
    public int RecoveryFrameBy = 0;

    [SerializeField]
    [Header("攻撃遅れるか、Onの場合は時間を経って攻撃が発動")]
    private bool isDelayAttack_ = false;

    [SerializeField]
    [Label("遅れる攻撃設定")]
    [ShowIf("isDelayAttack_")]
    [AllowNesting]
    private DelayAttackTrap.DelayTrapInfo delayTrapInfo_;

    /// <summary>
    /// 前兆エフェクトの Prefab 名
    /// Assets/Toybox/SkillEffectPrefabs/ 以下に収まっているもの
    /// </summary>
    [field: SerializeField]
    [field: Header("前兆エフェクトの Prefab 名\nAssets/Toybox/SkillEffectPrefabs/ 以下に収まっているもの")]
    public string Sign { get; set; }

    /// <summary>
    /// The sign effect prefab name used by ISkillEffector is the Sign property.
    /// </summary>
    string ISkillEffector.PrefabName
    {
      get { return Sign; }
      set { Sign = value; }
    }

    [Label("攻撃SE")]
    [AllowNesting]
    public string AttackSe;

    private TrapFlowAction trapAction_;

    // ------------------
    // MonoBehaviour methods
    // ------------------

    void Awake()
    {
      if (animator_ == null)
      {
        animator_ = GetComponent<Animator>();
      }

      if (animator_ != null)
      {
        // A kinematic Rigidbody with FreezeAll lets trigger contacts be reported without physics
        // moving the trap.
        var rb = gameObject.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        rb.constraints = RigidbodyConstraints.FreezeAll;
      }

      initBySkillColliders();
    }

    public override void Execute(SkillEntity.Data info, int activeFrame)
    {
      // Added on each Execute, so repeated calls keep pushing the trap forward.
      this.transform.position += this.transform.forward * ForwardOffset;

      initBySkillEntity(info);

      initTrapAction(info);

      playAnimation("Active").Forget();
    }

    private void initTrapAction(SkillEntity.Data info)
    {
      if (isDelayAttack_)
      {
        if (string.IsNullOrEmpty(delayTrapInfo_.ScopePatternId))
        {
          // The scope is written into the trap's own struct before it is copied into the flow.
          delayTrapInfo_.ScopePatternId = info.SkillContext.ActionSkill.HitScopePatternIdsOrDefault[0];
        }
        trapAction_ = new DelayAttackTrap(this, delayTrapInfo_);
      }
      else
      {
        trapAction_ = new ImmediateAttackTrap(this);
      }

      // Subscribed before Setup because Subject does not replay: the initial enable or disable
      // emitted by Setup would otherwise be lost.
      trapAction_.OnUpdateSkillCollider
        .Subscribe(isEnabled =>
        {
          if (isEnabled) { enableCollider(); }
          else { disableCollider(); }
        })
        .AddTo(gameObject);

      trapAction_.Setup();
    }

    private void activeMiniMap()
    {
      var icon = GetComponentInChildren<UiMapIcon>();

      if (icon != null)
      {
        icon.SetToDefault();
      }
    }

    private async UniTask playAnimation(string state)
    {
      if (animator_ != null)
      {
        await animator_.TryPlayAsync(state);
      }
    }

    public override void DoSkillHit(Command.BeSkillHitResponse res)
    {
      if (isSameSkillContextId(res.SkillContextId))
      {
        trapAction_.OnSkillHit().Forget();
      }
    }

    public override void DoRemoveSkill(Command.RemoveRangeSkillEventResponse res)
    {
      if (res.IsValid && this.gameObject.name.Contains(res.RemovePrefabName))
      {
        Toybox.Release(gameObject);
      }
    }

    /// <summary>
    /// The cooldown starts at the end of the sequence, after Reset or release, so Interval is
    /// counted from then. Calls made during the cooldown return at once without effect.
    /// </summary>
    public async UniTask PlayTriggerAnimation()
    {
      var interval = this as IInterval;
      if (interval.IsInterval)
      {
        return;
      }

      // The sign effect finishes before the SE and the Hit animation start.
      await (this as ISkillEffector).Play(this.GetCancellationTokenOnDestroy(), transform);
      playAttackSe();

      await playAnimation("Hit");

      if (RecoveryFrameBy > 0)
      {
        // Cancelled if the object is destroyed, which also skips Reset and the cooldown start.
        await UniTask.DelayFrame(RecoveryFrameBy, cancellationToken: this.GetCancellationTokenOnDestroy());
        await playAnimation("Reset");
      }
      else
      {
        // リセットアニメーション再生なしの場合、即時に削除する
        Toybox.Release(gameObject);
      }

      interval.Start();
    }

    private void playAttackSe()
    {
      if (!string.IsNullOrEmpty(AttackSe))
      {
        AudioSystem.Instance.PlaySe(AttackSe, gameObject);
      }
    }

    // Sub class is used in animation.
    void ActiveSkill()
    {
      enableCollider();
    }

    // Sub class is used in animation.
    void InActiveSkill()
    {
      disableCollider();
    }
  }

  /// <summary>
  /// Base for trap flows; owns the collider state stream that TrapRangeSkill subscribes to.
  /// </summary>
  internal abstract class TrapFlowAction
  {
    protected TrapRangeSkill trap_ { get; set; }
    public TrapFlowAction(TrapRangeSkill trap)
    {
      trap_ = trap;
    }

    private Subject<bool> onUpdateSkillColliderSubject_ = new Subject<bool>();
    public System.IObservable<bool> OnUpdateSkillCollider
    {
      get
      {
        return onUpdateSkillColliderSubject_;
      }
    }

    public abstract void Setup();

    /// <summary>
    /// The default reacts to nothing.
    /// </summary>
    public virtual async UniTask OnSkillHit()
    {
      await UniTask.CompletedTask;
    }

    protected void enableSkillCollider()
    {
      onUpdateSkillColliderSubject_.OnNext(true);
    }

    protected void disableSkillCollider()
    {
      onUpdateSkillColliderSubject_.OnNext(false);
    }
  }

  internal class DelayAttackTrap : TrapFlowAction
  {
    /// <summary>
    /// Serialized settings; the constructor keeps its own copy, so inspector edits after
    /// construction are not seen.
    /// </summary>
    [System.Serializable]
    public struct DelayTrapInfo
    {
      [SerializeField]
      [Label("トラップ発動判定の Collider")]
      [AllowNesting]
      public Collider TriggerCollider;

      [SerializeField]
      [Label("発動瞬間SE")]
      [AllowNesting]
      public string TriggerSe;

      [SerializeField]
      [Label("遅れる攻撃時間(フレーム)")]
      [AllowNesting]
      public int DelayFrame;

      [SerializeField]
      [Label("トラップ判定に使用するスコープ")]
      [AllowNesting]
      public string ScopePatternId;
    }

    private DelayTrapInfo info_;

    public DelayAttackTrap(TrapRangeSkill trap, DelayTrapInfo info) : base(trap)
    {
      info_ = info;
    }

    public override void Setup()
    {
      // The sensor on the trigger collider starts a delayed attack for the sensed figure.
      var observer = info_.TriggerCollider.gameObject.AddComponentSingle<FigureSensingObserver>();
      observer.OnAction = figure => delayAttack(figure).Forget();
      observer.ScopePatternId(info_.ScopePatternId);

      // Resting state: skill collider off and trigger on. This flow itself never emits true.
      setDefaultStateCollider();
    }

    private async UniTask delayAttack(IReadOnlyFigure figure)
    {
      // Turned off at once, so only one delayed attack runs at a time; the SE marks the moment of
      // triggering.
      info_.TriggerCollider.enabled = false;
      playTriggerSe();

      // With DelayFrame 30, the attack waits 30 frames and is cancelled if the trap is destroyed.
      await UniTask.DelayFrame(info_.DelayFrame, cancellationToken: trap_.GetCancellationTokenOnDestroy());

      // During the cooldown this returns at once, so the trap re-arms without attacking.
      await trap_.PlayTriggerAnimation();

      setDefaultStateCollider();
    }

    private void playTriggerSe()
    {
      if (!string.IsNullOrEmpty(info_.TriggerSe))
      {
        AudioSystem.Instance.PlaySe(info_.TriggerSe, trap_.gameObject);
      }
    }

    private void setDefaultStateCollider()
    {
      disableSkillCollider();
      info_.TriggerCollider.enabled = true;
    }

    public override async UniTask OnSkillHit()
    {
      // The trigger collider stays off until the running delayAttack re-arms it.
      disableSkillCollider();

      await UniTask.CompletedTask;
    }
  }

  internal class ImmediateAttackTrap : TrapFlowAction
  {
    public ImmediateAttackTrap(TrapRangeSkill trap) : base(trap) { }

    public override async UniTask OnSkillHit()
    {
      // The hit collider is off while the trigger sequence plays and is turned back on afterwards.
      // During a cooldown both happen within the same call.
      disableSkillCollider();

      await trap_.PlayTriggerAnimation();

      enableSkillCollider();
    }

    public override void Setup()
    {
      // Unlike the delayed flow, the hit collider is live from the start.
      enableSkillCollider();
    }
  }
}
#pragma warning restore 612
