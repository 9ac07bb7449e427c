/*
 * Base for dialogues that open and close through a UIPlayable and can close themselves after a
 * delay. IsShowing records whether the dialogue is open. Subclasses fill in their content and then
 * call one of the show methods.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TNRD;
using UnityEngine;
using UnityEngine.Events;

#nullable enable
public class BaseMessageDialogue : MonoBehaviour
{
    [Label("アニメーター")]
    [SerializeField]
    [Required("UiPlayableが設定必要")]
    private UIPlayable uiPlayable_ = null!;

    /// <summary>
    /// True from the moment a show method runs until the close animation's callback fires, so it
    /// stays true while the close animation plays.
    /// </summary>
    [HideInInspector]
    public bool IsShowing;

    public void ShowMessage(float closeTime = -1f)
    {
        IsShowing = true;
        uiPlayable_.Play("Open");

        // A negative close time, which is the default, leaves the dialogue open until HideMessage
        // is called.
        if (closeTime >= 0)
        {
            closeAfterSecond(closeTime).Forget();
        }
    }

    public async UniTask ShowMessageAsync(float closeTime = -1f)
    {
        IsShowing = true;
        // Unlike ShowMessage, the close timer starts only after the open animation has finished.
        await uiPlayable_.PlayAsync("Open");

        if (closeTime >= 0)
        {
            await UniTask.Delay((int) (closeTime * 1000f), true,
                PlayerLoopTiming.TimeUpdate, this.GetCancellationTokenOnDestroy());
            HideMessage();
        }
    }

    private async UniTask closeAfterSecond(float time)
    {
        // The delay ignores time scale and is cancelled if this object is destroyed, in which case
        // HideMessage is not reached.
        await UniTask.Delay((int) (time * 1000f), true,
            PlayerLoopTiming.TimeUpdate, this.GetCancellationTokenOnDestroy());
        HideMessage();
    }

    public void HideMessage()
    {
        uiPlayable_.Play("Close", new UnityAction(() => IsShowing = false));
    }
}
