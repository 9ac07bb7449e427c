/*
 * A tactics help widget. setIconImage loads a sprite named under TacticsIcons into IconImage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Threading;
using Cysharp.Threading.Tasks;
using Game;

public class TacticsButtonHelp : MonoBehaviour
{
    public TextMeshProUGUI ButtonText;
    public CanvasGroup CanvasGroup;
    public Image         IconImage;

    public float InactiveAlpha = 0.2f;

    private string defaultButtonText_;

    private CancellationTokenSource setIconCts_;

    private async UniTaskVoid setIconImage(string iconName)
    {
        // Cancelling the earlier source first means only the newest call holds a live token.
        setIconCts_?.Cancel();
        setIconCts_ = new CancellationTokenSource();

        IconImage.sprite = await Toybox.Instance.LoadImage($"TacticsIcons/{iconName}", setIconCts_.Token);
    }
}
