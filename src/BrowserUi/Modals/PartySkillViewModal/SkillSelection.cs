/*
 * A pooled selectable that shows a skill icon and an optional count; selecting it runs the
 * callback passed to Set.
 */
using System;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Master;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.PartySkillViewModal
{
    /// <summary>
    /// スキルの選択ボタン
    /// </summary>
    public class SkillSelection : CustomizedSelectablePool<SkillSelection>
    {
        [Label("アイコン")][SerializeField] private Image icon_;
        [Label("個数")][SerializeField] private TextMeshProUGUI count_;
        
        public void Set(string iconAddress, Action onSelect, string count)
        {
            UiCommonAction.SetItemIcon(icon_, iconAddress).Forget();
            
            SetSelectEvent(onSelect);
            // The count text is optional on the prefab, so when it is missing the count argument
            // is ignored.
            if (count_ != null)
            {
                count_.text = count;
            }
        }
    }
}
