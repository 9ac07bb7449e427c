/*
 * A pooled menu button that shows a message and an optional icon, and greys its text while
 * disabled. Awake stores the text colour set in the prefab, and SetDisable restores that colour
 * when the button is enabled again.
 */
#nullable enable
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;

/// <summary>
/// メニューボタン（簡易ボタン）
/// </summary>
public class MenuButton : CustomizedButtonPool<MenuButton>
{
    [SerializeField, Label("メッセージ文字")]
    private TextMeshProUGUI messageText_;

    [SerializeField, Label("ボタンアイコン")]
    private Image icon_;

    private Color defaultMsgColor_;

    protected override void Awake()
    {
        defaultMsgColor_ = messageText_.color;
    }

    public void SetMessage(string message)
    {
        messageText_.text = message;
    }

    public void SetIcon(string iconAddress)
    {
        // A null or empty address hides the icon. Otherwise the icon loads asynchronously without
        // the caller awaiting it, and once loading ends its aspect ratio is kept against its
        // height.
        if (iconAddress.IsNullOrEmpty())
        {
            icon_.enabled = false;
        }
        else
        {
            UiCommonAction
                .TrySetIcon(icon_, iconAddress, true)
                .ContinueWith(_ => UiCommonAction.KeepIconRatioWithHeight(icon_));
        }
    }

    public void SetDisable(bool isDisable)
    {
        interactable = !isDisable;
        Color messageColor = isDisable ? Color.gray : defaultMsgColor_;
        messageText_.SetColor(messageColor);
    }
}
