/*
 * Puts a header's title text and icon onto serialized UI components, loading the icon
 * asynchronously or hiding it.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

public class UiHeader : MonoBehaviour
{
    [Label("タイトルアイコン")] [SerializeField]
    private Image titleIcon_ = null;

    [Label("タイトル文字")] [SerializeField]
    private TextMeshProUGUI titleText_ = null;

    public void SetTitleText(string text)
    {
        titleText_.text = text;
    }

    public void SetTitleIcon(string icon)
    {
        // Forget discards the returned task, so this method returns before the icon load finishes.
        UiCommonAction.TrySetItemIcon(titleIcon_, icon).Forget();
    }

    public void HideTitleIcon() => titleIcon_.enabled = false;
}
