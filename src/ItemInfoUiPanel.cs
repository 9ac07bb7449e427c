/*
 * Shows one item's details in a panel. SettingInfo switches the icon and all four texts on or off
 * together, then, for non-null data, fills them from the master record for the item's template and
 * from the item's own counts. The texts are set within the call, but the icon sprite is set only
 * when its asynchronous load finishes, so the previous sprite stays visible until then.
 */
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoUiPanel : MonoBehaviour
{
    [Label("アイコン")]
    [AllowNesting]
    [SerializeField]
    private Image itemIcon_;
    [Label("持っている個数文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI currentHavingCountText_;
    [Label("最大限個数文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI maxHavingCountText_;
    [Label("アイテム名前文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI itemNameText_;
    [Label("説明文文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI descriptionText_;

    /// <summary>
    /// 指定したアイテム情報を表示
    /// </summary>
    /// <param name="itemData"></param>
    public void SettingInfo(IReadOnlyItemData itemData)
    {
        // Null means there is nothing to show. This flag drives both the visibility switch and the
        // data reads below, so itemData is never dereferenced when it is null.
        var isActive = itemData != null;

        // 表示する要素の切り替え
        setInfoActive(isActive);
        
        if (isActive)
        {
            // The record found for TemplateId supplies the icon name, display name and
            // description, which are shared by every item of that template.
            var master = G.FindItemById(itemData.TemplateId, true);

            //依存関係の処理待ちしない。
            setIcon(master.Icon).Forget();
            itemNameText_.text = master.Name;
            descriptionText_.text = master.Desc;
            // The counts come from the held item, not from the master record.
            currentHavingCountText_.text = itemData.Count.ToString();
            maxHavingCountText_.text = itemData.MaxCount.ToString();
        }
    }

    /// <summary>
    /// 表示する要素の切り替え
    /// </summary>
    /// <param name="active"></param>
    private void setInfoActive(bool active)
    {
        // Only the components are disabled, so the GameObjects stay active and the last text and
        // sprite are kept while hidden.
        itemIcon_.enabled = active;
        currentHavingCountText_.enabled = active;
        maxHavingCountText_.enabled = active;
        itemNameText_.enabled = active;
        descriptionText_.enabled = active;

    }

    /// <summary>
    /// アイテムアイコンを設定
    /// </summary>
    /// <param name="iconName"></param>
    /// <returns></returns>
    private async UniTask setIcon(string iconName)
    {
        // The destroy token is passed so the load can be cancelled with the panel. Overlapping
        // calls each assign when they finish, so the call that completes last decides the sprite.
        this.itemIcon_.sprite = await Toybox.Instance.LoadItemIcon(iconName, this.GetCancellationTokenOnDestroy());
    }
}
