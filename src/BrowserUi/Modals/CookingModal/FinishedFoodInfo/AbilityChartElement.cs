/*
 * Shows one line of ability text for a finished food by writing the given message into its
 * TextMeshPro label.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.FinishedFoodInfo
{
    /// <summary>
    /// サンプリング:食事の能力欄
    /// </summary>
    public class AbilityChartElement : MonoBehaviour
    {
        /// <summary>
        /// 能力の説明文
        /// </summary>
        [Label("能力の説明文字")]
        [SerializeField] private TextMeshProUGUI abilityMsg_;
        
        public void SetMsg(string msg)
        {
            abilityMsg_.text = msg;
        }
    }
}
