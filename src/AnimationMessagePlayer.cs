/*
 * Plain wrapper that plays a response's sound effect, when one is given, and then awaits the
 * animated message for the response's text.
 */
using Command;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

#nullable enable
public class AnimationMessagePlayer
{
    [Label("Animation Message")]
    [SerializeField]
    [AllowNesting]
    public AnimationMessage animationMessage_;

    public AnimationMessagePlayer(AnimationMessage animationMessage)
    {
        animationMessage_ = animationMessage;
    }

    public async UniTask ShowMessage(ShowAnimationMessageResponse res)
    {
        // The sound is started first so it plays alongside the message animation.
        if (!res.Se.IsNullOrEmpty())
        {
            AudioSystem.Instance.PlayGameUI(res.Se);
        }

        await animationMessage_.ShowMessage(res.Message);
    }
}
