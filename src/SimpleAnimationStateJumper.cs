/*
 * Puts the Animator in target straight into a named state, either on request or when the component
 * is enabled. A name that is not found only logs a warning, and a null target makes the call do
 * nothing.
 */
using UnityEngine;

/// <summary>
/// Simple Animation StateJumper.
/// </summary>
public class SimpleAnimationStateJumper : MonoBehaviour
{
    /// <summary>
    /// 指定したStateへ直接遷移する
    /// </summary>
    /// <param name="nextState">Next state.</param>
    public void JumpState(string nextState)
    {
        if (target != null)
        {
            // HasState checks layer 0 only, so a state that exists only on another layer is
            // reported as not found.
            if (target.HasState(0, Animator.StringToHash(nextState)))
            {
                target.Play(nextState);
            }
            else
            {
                Logger.LogWarning($"{nextState} was not found in current Animator => {target.gameObject.name}", nameof(SimpleAnimationStateJumper));
            }
        }
    }

    /// <summary>
    /// Animator event用
    /// </summary>
    public void DisableObject() { gameObject.SetActive(false); }

    public Animator target;
    /// <summary>
    /// 自動でジャンプして使用する場合に設定.
    /// </summary>
    public string AutoJumpWhenEnable;
    public void OnEnable()
    {
        // An empty name leaves the Animator untouched on enable.
        if(AutoJumpWhenEnable.Length > 0)
        {
            JumpState(AutoJumpWhenEnable);
        }
    }
}
