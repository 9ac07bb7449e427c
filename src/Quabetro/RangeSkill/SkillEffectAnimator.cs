/*
 * Drives a Unity Animator from figure events. SetupSubscribe feeds each incoming EventCondType
 * through onFigureEvent, which maps it to a local EventType. doAnimeEvent then applies every
 * inspector entry whose Event matches: a cross-fade to a named state, or setting an int, float,
 * bool or trigger parameter. Awake caches the Animator and Start plays "Start". Destroy plays
 * "End", waits until that state has finished, and then hands the object back to Toybox.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using NaughtyAttributes;

using UniRx;

using Game;

namespace Quabetro.RangeSkill
{
  public class SkillEffectAnimator : MonoBehaviour
  {
    /// <summary>
    /// One inspector rule: when Event arrives, apply ChangeType using only the fields that ShowIf
    /// displays for that type.
    /// </summary>
    [System.Serializable]
    private class AnimationChangeEventInfo
    {
      public enum AnimationChangeType
      {
        SetPlayState,
        SetIntValue,
        SetFloatValue,
        SetBoolValue,
        SetTriggerValue,
      }

      /// <summary>
      /// None marks an event with no mapping; onFigureEvent drops it before any entry is checked.
      /// </summary>
      public enum EventType
      {
        None = 0,
        Action,       // 攻撃
        Revive,       // 復活
        Death,        // 討伐
        HitSkill,     // 他のスキルがヒットした
        BeHitSkill,   // スキルがヒットした
        InflictDamage,// ダメージを与えた
        ReceiveDamage,// ダメージを受けた
        Hitback,      // ノックバック
        TacticsSignal,// 指示チケットの効果を受けた
        StartMoving,  // ダッシュ開始
      }

      [Label("イベント条件")]
      [AllowNesting]
      public EventType Event;

      [Label("変更するアニメーション情報")]
      [AllowNesting]
      public AnimationChangeType ChangeType;

      [Label("アニメーションの状態名")]
      [ShowIf("ChangeType", AnimationChangeType.SetPlayState)]
      [AllowNesting]
      public string AnimationStateName;

      [Label("アニメーションの遷移秒数")]
      [ShowIf("ChangeType", AnimationChangeType.SetPlayState)]
      [AllowNesting]
      public float TransitionDuration = 0.25f;

      /// <summary>
      /// Used only by ShowIf, so AnimationValueName is shown for every parameter change type,
      /// including trigger, and hidden for SetPlayState.
      /// </summary>
      private bool isAnimationValueChangeType => ChangeType != AnimationChangeType.SetPlayState;

      [Label("アニメーション内の変数名")]
      [ShowIf(nameof(isAnimationValueChangeType))]
      [AllowNesting]
      public string AnimationValueName;

      [Label("int型変数")]
      [ShowIf("ChangeType", AnimationChangeType.SetIntValue)]
      [AllowNesting]
      public int IntValue;

      [Label("float型変数")]
      [ShowIf("ChangeType", AnimationChangeType.SetFloatValue)]
      [AllowNesting]
      public float FloatValue;

      [Label("bool型変数")]
      [ShowIf("ChangeType", AnimationChangeType.SetBoolValue)]
      [AllowNesting]
      public bool BoolValue;

      /// <summary>
      /// Any EventCondType not listed in the switch falls through to None. For example, OnDamage
      /// becomes ReceiveDamage and OnStartMoving becomes StartMoving.
      /// </summary>
      public static EventType EventCondTypeToEventType(EventCondType type)
      {
        switch (type)
        {
          case EventCondType.OnAction: return EventType.Action;
          case EventCondType.OnRevive: return EventType.Revive;
          case EventCondType.OnDeath: return EventType.Death;
          case EventCondType.OnHitSkill: return EventType.HitSkill;
          case EventCondType.OnBeHitSkill: return EventType.BeHitSkill;
          case EventCondType.OnInflictDamage: return EventType.InflictDamage;
          case EventCondType.OnDamage: return EventType.ReceiveDamage;
          case EventCondType.OnHitback: return EventType.Hitback;
          case EventCondType.OnTacticsSignal: return EventType.TacticsSignal;
          case EventCondType.OnStartMoving:return EventType.StartMoving;
        }
        return EventType.None;
      }
    }

    /// <summary>
    /// Entries are applied in list order, and all matching entries fire for one event, so a bool
    /// can be set before a trigger in the same frame.
    /// </summary>
    [SerializeField]
    [Label("アニメーションイベント情報")]
    private List<AnimationChangeEventInfo> animationCahngeEvents_;

    private Animator animator_;

    void Awake()
    {
      // The Animator must sit on the same GameObject; Start, doAnimeEvent and doDestroy use
      // animator_ directly.
      animator_ = GetComponent<Animator>();
    }

    void Start()
    {
      animator_.Play("Start");
    }

    /// <summary>
    /// Each call adds another subscription, so subscribing twice to the same source applies every
    /// event twice. AddTo disposes the subscription when this GameObject is destroyed.
    /// </summary>
    public void SetupSubscribe(System.IObservable<EventCondType> figureEventObservable)
    {
      figureEventObservable
        .Subscribe(onFigureEvent)
        .AddTo(gameObject);
    }

    private void onFigureEvent(EventCondType type)
    {
      AnimationChangeEventInfo.EventType convertType = AnimationChangeEventInfo.EventCondTypeToEventType(type);
      if (convertType != AnimationChangeEventInfo.EventType.None)
      {
        doAnimeEvent(convertType);
      }
    }

    /// <summary>
    /// Scans the whole list for each event; if no entry matches, the Animator is left untouched.
    /// </summary>
    private void doAnimeEvent(AnimationChangeEventInfo.EventType eventType)
    {
      foreach (var info in animationCahngeEvents_)
      {
        if (info.Event != eventType) { continue; }

        switch (info.ChangeType)
        {
          case AnimationChangeEventInfo.AnimationChangeType.SetPlayState:
            // The fixed-time variant reads TransitionDuration in seconds rather than as a fraction
            // of the state, so the default 0.25 is a quarter second.
            animator_.CrossFadeInFixedTime(info.AnimationStateName, info.TransitionDuration);
            break;
          case AnimationChangeEventInfo.AnimationChangeType.SetIntValue:
            animator_.SetInteger(info.AnimationValueName, info.IntValue);
            break;
          case AnimationChangeEventInfo.AnimationChangeType.SetFloatValue:
            animator_.SetFloat(info.AnimationValueName, info.FloatValue);
            break;
          case AnimationChangeEventInfo.AnimationChangeType.SetBoolValue:
            animator_.SetBool(info.AnimationValueName, info.BoolValue);
            break;
          case AnimationChangeEventInfo.AnimationChangeType.SetTriggerValue:
            // Triggers carry no value, so only the parameter name is used.
            animator_.SetTrigger(info.AnimationValueName);
            break;
        }
      }
    }

    public void Destroy()
    {
      StartCoroutine(doDestroy());
    }

    private IEnumerator doDestroy()
    {
      animator_.Play("End");
      // Waits one frame so the Animator has switched to "End" before the finish check; otherwise
      // the state info could still describe the previous state.
      yield return null;

      // The state info is read again every frame, so the wait follows the playing state.
      yield return new WaitUntil(() => animator_.GetCurrentAnimatorStateInfo(0).IsFinished());

      // Runs only after the wait ends, so the object stays visible for the whole End animation.
      Toybox.Release(gameObject);
    }
  }
}
