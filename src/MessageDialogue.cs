/*
 * Dialogue with a text line and an optional icon; SetMessage writes the text at once and loads the
 * icon in the background without waiting.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#nullable enable
public class MessageDialogue : BaseMessageDialogue
{
    [Label("メッセージの文字")]
    [SerializeField]
    private TextMeshProUGUI messageText_ = null!;

    [Label("アイコン")]
    [SerializeField]
    private Image icon_ = null!;

    public void SetMessage(string msg, string icon = "")
    {
        messageText_.text = msg;
        setIcon(icon).Forget();
    }

    private async UniTask setIcon(string icon)
    {
        // An empty icon name hides the image. Otherwise the image is shown only after the sprite
        // loads, and the load is cancelled if this object is destroyed.
        if (string.IsNullOrEmpty(icon))
        {
            icon_.gameObject.SetActive(false);
        }
        else
        {
            var sprite = await Toybox.Instance.LoadItemIcon(icon, this.GetCancellationTokenOnDestroy());
            icon_.SetSprite(sprite);
            icon_.gameObject.SetActive(true);
        }
    }
}
