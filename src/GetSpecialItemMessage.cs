/*
 * Item-acquired dialogue with an extra status line and an optional key-food marker. SetMessage
 * writes all the text first and completes once the item icon has loaded.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

#nullable enable
public class GetSpecialItemMessage : BaseMessageDialogue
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
    [Label("ステータス文字")]
    private TextMeshProUGUI statusText_ = null!;

    [SerializeField]
    [Label("アイテムのアイコン")]
    private Image icon_ = null!;

    [SerializeField]
    [Label("Key食材のアイコン")]
    private Image keyfood_ = null!;

    public async UniTask SetMessage(string name, Color nameColor, int count, string description, string iconName,
        string status, bool isKeyFood = false)
    {
        nameText_.text = name;
        nameText_.color = nameColor;
        countText_.text = $"{count}";
        descriptionText_.text = description;
        statusText_.text = status;
        // The key-food image is optional in the prefab; when it is absent the flag is ignored,
        // otherwise the image is shown only for key food.
        if (keyfood_ != null)
        {
            keyfood_.enabled = isKeyFood;
        }

        await setIcon(iconName);
    }

    private async UniTask setIcon(string iconName)
    {
        icon_.sprite = await Toybox.Instance.LoadItemIcon(iconName);
    }
}
