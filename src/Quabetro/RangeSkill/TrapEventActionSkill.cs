/*
 * Obsolete trap that fires after a count threshold. updateEvent adds event counts; once
 * requireCount is reached it plays the active animation, enables TrapCollider and attaches a
 * figure sensor. The first sensed figure disables the sensor collider, may be teleported, may
 * enable the skill collider, and then the hit animation, an optional frame delay and Destroy
 * follow. Owner damage before the threshold, owner death or leave, and matching removal events
 * also destroy it. Warning 612 is silenced around the file.
 */
#pragma warning disable 612
using Command;
using Cysharp.Threading.Tasks;
using Quabetro;
using Quabetro.Middleware;
using Quabetro.MiniMap;
using Game;
using RSG;

using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Quabetro.RangeSkill
{
  [Obsolete("古い仕組みです。RangeSkillEx を使ってください。")]
  public class TrapEventActionSkill : EventRangeSkill
  {
    /// <summary>
    /// Static, so it affects every instance: the threshold becomes 10 whatever RequireCount says.
    /// </summary>
    public static bool UseReducedCount = false;

    [Header("イベント発動に必要なカウント数")]
    public int RequireCount = 0;

    private int requireCount
    {
      get
      {
        return UseReducedCount ? 10 : RequireCount;
      }
    }

    private int currentCount_ = 0;
    private bool conditionComplete => currentCount_ >= requireCount;

    [Header("当たり判定の持続フレーム")]
    public int ActiveFrame = 0;

    [Header("トラップ判定の Collider")]
    public Collider TrapCollider;

    [Header("トラップ発動時に当たり判定を有効化する\n※ 使わない場合、アニメーションにイベントが必要")]
    public bool SkillColliderActiveByTrapHit = false;

    [Header("トラップ発動時に当たったキャラを中心にテレポートさせる")]
    public bool TeleportByTrapHit = false;

    [Header("トラップが作動する対象となる ScopePattern\n※ 指定が無い場合、スキルの ScopePattern を使う")]
    public string TrapScopePattern;

    [Header("トラップ発動後に一定フレーム後、オブジェクト削除\n※ Destroy アニメ再生後に削除")]
    public int DestroyDelayFrameByTrapHit = 0;

    [Header("発動者がダメージを受けたら、オブジェクト削除\n※ Destroy アニメ再生後に削除")]
    public bool DestroyByDamaged = false;

    [Header("発動者が死んだら、オブジェクト削除\n※ Destroy アニメ再生後に削除")]
    public bool DestroyByDeath = false;

    [Header("スキルが当たった後、当たり判定を消す")]
    public bool InactiveSkillByHit = true;

    /// <summary>
    /// Set as soon as the event starts, so further counts after the threshold cannot start it
    /// again.
    /// </summary>
    private bool executedEvent_ = false;
    private bool canEvent => conditionComplete && !executedEvent_;

    //--- Functions.

    protected override void init()
    {
      // The sensor stays off until the count condition is met.
      TrapCollider.enabled = false;

      // The owner death and leave subscriptions exist only when DestroyByDeath is set; they are
      // disposed with the GameObject.
      if (DestroyByDeath)
      {
        GameMaster.FigureAll.OnDeath
          .Subscribe(onDeath)
          .AddTo(gameObject);

        GameMaster.FigureAll.OnLeaveFromWorld
          .Subscribe(onLeaveFromWorld)
          .AddTo(gameObject);
      }
    }

    public override void Execute(SkillEntity.Data info, int activeFrame)
    {
      initBySkillEntity(info);
      if (string.IsNullOrEmpty(TrapScopePattern))
      {
        // When empty, uses the skill's first hit scope pattern, and the field keeps it for later
        // calls.
        TrapScopePattern = info.SkillContext.ActionSkill.HitScopePatternIdsOrDefault[0];
      }

      // Zero or negative values keep the inspector ActiveFrame.
      if (activeFrame > 0)
      {
        ActiveFrame = activeFrame;
      }
    }

    public override void DoSkillHit(BeSkillHitResponse res)
    {
      // Self-destruct on owner damage applies only before the threshold, and only when the hitting
      // skill deals damage.
      if (DestroyByDamaged && !conditionComplete && isSameOwnerFigureId(res.FigureId))
      {
        if (res.SkillContext.ActionSkill.IsDamage)
          Destroy(true);
      }

      // A hit from this trap's own skill context turns its hit collider off.
      if (InactiveSkillByHit && isSameSkillContextId(res.SkillContextId))
      {
        disableCollider();
      }
    }

    public override void DoRemoveSkill(RemoveRangeSkillEventResponse res)
    {
      // Substring match on the object name: a RemovePrefabName of "Trap" also matches
      // "Trap(Clone)".
      if (res.IsValid && this.gameObject.name.Contains(res.RemovePrefabName))
      {
        Destroy(true);
      }
    }

    private void onDeath(DeathResponse res)
    {
      if (isSameOwnerFigureId(res.FigureId))
      {
        Destroy(true);
      }
    }

    private void onLeaveFromWorld(LeaveFromWorldResponse res)
    {
      if (isSameOwnerFigureId(res.FigureId))
      {
        Destroy(true);
      }
    }

    /// <summary>
    /// Progress is count over threshold. With RequireCount 5, counts of 2 then 3 give 0.4 then 1.0,
    /// and the event starts on the second update.
    /// </summary>
    protected override void updateEvent(EventSkillResponse res)
    {
      currentCount_ += res.Count;
      var progress = (float)currentCount_ / requireCount;
      setAnimPrgress(progress);

      if (canEvent)
      {
        executeEvent().Forget();
      }
    }

    private async UniTaskVoid executeEvent()
    {
      executedEvent_ = true;

      // The sensor is enabled only after the active animation finishes.
      await playAnimAsyncByActive();

      TrapCollider.enabled = true;
      var trapSkillObserver = TrapCollider.gameObject.AddComponentSingle<FigureSensingObserver>();
      trapSkillObserver.OnAction = (IReadOnlyFigure figure) =>
      {
        doExecuteSkill(figure).Forget();
      };
      trapSkillObserver.ScopePatternId(TrapScopePattern);
      trapSkillObserver.OwnerFigureId = skillInfo_.SkillContext.OwnerFigureId;
    }

    private async UniTaskVoid doExecuteSkill(IReadOnlyFigure figure)
    {
      // Disabled first, so no other figure can trigger the trap during the awaits below.
      TrapCollider.enabled = false;

      if (TeleportByTrapHit)
      {
        // Moves the sensed figure onto the trap's position.
        figure.Transform.position = this.transform.position;
      }

      if (SkillColliderActiveByTrapHit)
      {
        enableCollider(ActiveFrame);
      }

      await playAnimAsyncByHit();

      if (DestroyDelayFrameByTrapHit > 0)
      {
        // Cancelled when this object is destroyed; Destroy below is then not reached.
        await UniTask.DelayFrame(DestroyDelayFrameByTrapHit, PlayerLoopTiming.PreLateUpdate, this.GetCancellationTokenOnDestroy());
      }

      Destroy(true);
    }
  }
}
#pragma warning restore 612
