/*
 * Fills one item button with its name, before and after effect texts, and an icon loaded
 * asynchronously by address.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.UI;
using TMPro;
using NaughtyAttributes;
using UnityEngine;

public class IngredientObjectButton : CustomizedButton
{
    [Label("名前")]
    [SerializeField]
    private TextMeshProUGUI nameText_;

    [Label("効果(取得前)")]
    [SerializeField]
    private TextMeshProUGUI effectFromText_;

    [Label("効果(取得後)")]
    [SerializeField]
    private TextMeshProUGUI effectToText_;
    
    [Label("アイコン")]
    [SerializeField]
    private Image icon_;

    public void Init(string name, string effectFrom, string effectTo, string iconAddress)
    {
        // The icon load is started without awaiting, so the texts appear at once and the sprite
        // arrives later.
        setIcon(iconAddress).Forget();
        nameText_.text = name;
        effectFromText_.text = effectFrom;
        effectToText_.text = effectTo;
    }
    
    private async UniTask setIcon(string iconAddress)
    {
        // The load is tied to this object's lifetime and stops if it is destroyed first.
        icon_.sprite = await Toybox.Instance.LoadItemIcon(iconAddress, this.GetCancellationTokenOnDestroy());
    }
}
