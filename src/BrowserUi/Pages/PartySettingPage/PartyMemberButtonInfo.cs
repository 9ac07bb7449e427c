// Shows a figure's name and party icon on a party or character button.
using Cysharp.Threading.Tasks;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage
{
    public class PartyMemberButtonInfo : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI name_;
        [SerializeField] private Image partyIcon_;

        /// <summary>
        /// A null figure (an empty party slot) clears the name and hides the icon.
        /// </summary>
        public void SetInfo(Game.IReadOnlyFigureModel figure)
        {
            if (figure == null)
            {
                name_.text = "";
                partyIcon_.enabled = false;
                return;
            }

            name_.text = figure.Template.Name;
            UiCommonAction.SetPartyIcon(partyIcon_, figure.Template.Avatar.Icon).Forget();
        }
    }
}
