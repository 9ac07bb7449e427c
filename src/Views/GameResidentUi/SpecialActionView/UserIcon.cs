/*
 * Shows an owner's party icon on a slot and tints it.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.SpecialActionView
{
    public class UserIcon : MonoBehaviour
    {
        [SerializeField, Label("アイコン")]
        private Image icon_ = null;

        public void Set(string iconAddress)
        {
            // The icon load is started without being awaited; visibility is set right away and
            // does not wait for the load.
            UiCommonAction.SetPartyIcon(icon_, iconAddress).Forget();
            // A null or empty address hides the icon object.
            gameObject.SetActiveEx(!iconAddress.IsNullOrEmpty());
        }
        
        public void SetColor(Color color) => icon_.SetColor(color);
    }
}
