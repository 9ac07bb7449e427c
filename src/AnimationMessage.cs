/*
 * Shows a multi-line message by writing one line into each text field, then playing the open
 * animation, holding for a set time and awaiting the close animation. Callers can await
 * ShowMessage to know when the close has finished.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using TMPro;

#nullable enable
public class AnimationMessage : MonoBehaviour
{
    [Label("UiPlayable")]
    [SerializeField]
    [AllowNesting]
    private UIPlayable uiPlayable_ = null!;

    [Label("メッセージのTextリスト")]
    [SerializeField]
    private List<TextMeshProUGUI> messageTextList_ = null!;

    [Label("表示時間(秒)")]
    [SerializeField]
    private float showingSecond_;

    /// <summary>
    ///  アニメーションながらメッセージを表示
    /// </summary>
    /// <param name="key">ローカライズのKey</param>
    public async UniTask ShowMessage(string key)
    {
        // The string is trimmed first, so leading or trailing newlines do not produce empty lines.
        var messages = key.Trim().Split("\n", StringSplitOptions.None);
        for (var i = 0; i < messageTextList_.Count; i++)
        {
            // Lines beyond the number of fields are dropped and unused fields are cleared: with
            // three fields, "A\nB" gives A, B and an empty third field.
            messageTextList_[i].text = i < messages.Length ? messages[i] : string.Empty;
        }

        await playAnimation();
    }

    /// <summary>
    /// アニメーションを再生
    /// </summary>
    private async UniTask playAnimation()
    {
        uiPlayable_.Play("Open");
        // Open is not awaited, so the hold time counts from the start of the open animation; 1.5
        // seconds becomes 1500 ms.
        await UniTask.Delay((int) (showingSecond_ * 1000));
        await uiPlayable_.PlayAsync("Close");
    }
}
