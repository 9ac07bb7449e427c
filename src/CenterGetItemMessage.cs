/*
 * Item-acquired dialogue that fills in the name with its colour, the count and the description,
 * then awaits the icon load so callers know the sprite is in place before showing it.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#nullable enable
public class CenterGetItemMessage : BaseMessageDialogue
{
    [SerializeField]
    [Label("アイテム名前")]
    public TextMeshProUGUI nameText_ = null!;

    [SerializeField]
    [Label("アイテム数")]
    private TextMeshProUGUI countText_ = null!;

    [SerializeField]
    [Label("説明文")]
    public TextMeshProUGUI descriptionText_ = null!;

    [SerializeField]
    [Label("アイテムのアイコン")]
    private Image icon_ = null!;

    public async UniTask SetMessage(string name, Color nameColor, int count, string description, string iconName)
    {
        nameText_.text = name;
        nameText_.color = nameColor;
        countText_.text = $"{count}";
        descriptionText_.text = description;
        await setIcon(iconName);
    }

    private async UniTask setIcon(string iconName)
    {
        // The sprite is assigned only after the load completes, so the previous icon stays visible
        // until then.
        icon_.sprite = await Toybox.Instance.LoadItemIcon(iconName);
    }
}
