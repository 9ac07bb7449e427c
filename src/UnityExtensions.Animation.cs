using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

public static partial class UnityExtensions
{
    /// <summary>
    /// A state has played through once (normalized time 1 or more).
    /// </summary>
    public static bool IsFinished(this AnimatorStateInfo info) => info.normalizedTime >= 1f;

    /// <summary>
    /// The current state of the layer has played through once and no transition is running.
    /// </summary>
    public static bool IsCurrentStateFinished(this Animator animator, int layerIndex = 0) =>
        !animator.IsInTransition(layerIndex) && animator.GetCurrentAnimatorStateInfo(layerIndex).IsFinished();

    /// <summary>
    /// Plays the state from its start (cross-fading over transitionDuration seconds when above 0)
    /// and waits until it has played through once or the animator has left it. An inactive
    /// animator ends the wait.
    /// </summary>
    public static async UniTask PlayAsync(this Animator animator, string stateName, CancellationToken token = default, float transitionDuration = 0f)
    {
        if (animator == null) return;
        if (transitionDuration > 0f) animator.CrossFadeInFixedTime(stateName, transitionDuration);
        else animator.Play(stateName, -1, 0f);
        await UniTask.Yield(PlayerLoopTiming.Update, token);
        while (animator != null && animator.isActiveAndEnabled)
        {
            var info = animator.GetCurrentAnimatorStateInfo(0);
            if (!animator.IsInTransition(0) && (!info.IsName(stateName) || info.IsFinished())) break;
            await UniTask.Yield(PlayerLoopTiming.Update, token);
        }
    }

    /// <summary>
    /// PlayAsync when the animator has the state; false without playing when it has not.
    /// </summary>
    public static async UniTask<bool> TryPlayAsync(this Animator animator, string stateName, CancellationToken token = default, float transitionDuration = 0f)
    {
        if (animator == null || !animator.HasState(0, Animator.StringToHash(stateName))) return false;
        await animator.PlayAsync(stateName, token, transitionDuration);
        return true;
    }

    /// <summary>
    /// Sets the trigger and waits for the state it leads to to play through once; returns at once
    /// when the trigger changes nothing.
    /// </summary>
    public static async UniTask SetTriggerAsync(this Animator animator, string trigger, CancellationToken token = default)
    {
        if (animator == null) return;
        var before = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        animator.SetTrigger(trigger);
        await UniTask.Yield(PlayerLoopTiming.Update, token);
        while (animator != null && animator.isActiveAndEnabled)
        {
            if (!animator.IsInTransition(0))
            {
                var info = animator.GetCurrentAnimatorStateInfo(0);
                if (info.fullPathHash == before || info.loop || info.IsFinished()) break;
            }
            await UniTask.Yield(PlayerLoopTiming.Update, token);
        }
    }
}
