/*
 * Fills a large item dialogue with the item's name, description and icon. SetMessage writes both
 * texts at once, then awaits the icon load, so callers that await it show the dialogue with the
 * icon already set.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.ShowMessageView.Message
{
    /// <summary>
    /// 宝箱とかで使用したときの表示用クラス
    /// </summary>
    public class HugeItemDescMessage: BaseMessageDialogue
    {
        [SerializeField, Label("アイテム名前")]
        private TextMeshProUGUI nameText_ = null;
        [SerializeField, Label("説明文")]
        private TextMeshProUGUI descriptionText_ = null;

        [SerializeField, Label("アイテムのアイコン")]
        private Image icon_ = null;

        public async UniTask SetMessage(string name, string description, string iconName)
        {
            nameText_.text = name;
            descriptionText_.text = description;
            await UiCommonAction.TrySetItemIcon(icon_, iconName, true);
        }
    }
}
