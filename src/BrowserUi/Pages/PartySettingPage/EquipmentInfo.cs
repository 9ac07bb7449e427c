/*
 * Shows an equipment icon by passing the serialized Image and an icon address to
 * UiCommonAction.SetItemIcon.
 */
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage
{
    public class EquipmentInfo : MonoBehaviour
    {
        [SerializeField, Label("アイコン")]
        private Image equipmentIcon_;

        public void SetIcon(string iconAddress) =>
            UiCommonAction.SetItemIcon(equipmentIcon_, iconAddress);
    }
}
