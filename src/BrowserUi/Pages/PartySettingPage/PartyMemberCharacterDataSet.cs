/*
 * A button that shows a name and an icon, and whose interactable state is set from the inspector
 * value in customizedInit.
 */
using BrowserUi.CommonComponent;
using Common;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage
{
    public class PartyMemberCharacterDataSet : CustomizedButtonPool<PartyMemberCharacterDataSet>
    {
        [SerializeField, Label("名前")]
        private TextMeshProUGUI nameText_;
        [SerializeField, Label("アイコン")]
        private Image icon_;
        [SerializeField, Label("Interactable")]
        private bool interactable_;

        protected override void customizedInit()
        {
            SetInteractable(interactable_);          
        }

        public void SetInteractable(bool setting)
        {
            // Writes both the button's interactable state and the serialized field, so a later
            // customizedInit reapplies the last value set.
            interactable = interactable_ = setting;
        }

        public void SetData(string displayName, string iconAddress)
        {
            nameText_.text = displayName;
            
            // An empty address hides the image. Otherwise the icon load is not awaited, so the
            // image may update after SetData returns.
            if (iconAddress.IsNullOrEmpty())
            {
                icon_.enabled = false;
            }
            else
            {
                UiCommonAction.TrySetItemIcon(icon_, iconAddress).Forget();
            }
        }
    }
}
