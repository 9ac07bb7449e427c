/*
 * A skill row cloned from a template by PartyField that shows the skill's name. It keeps the skill
 * in SkillInfo, which PartyField reads to decide whether the row fades.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Game;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage
{
    public class PartyFieldSkillInfo : BrowserUiPool<PartyFieldSkillInfo>
    {
        [SerializeField, Label("スキル名前")]
        private TextMeshProUGUI nameText_;
        [SerializeField, Label("アイコン")]
        private Image keyBindIcon_;
        [SerializeField, Label("アイコンリスト"), ShowAssetPreview]
        private List<Sprite> iconList_;
        [SerializeField, Label("暗いマスク")]
        private CanvasGroup canvasGroup_;

        public IReadOnlyItemData SkillInfo;

        public void SetData(IReadOnlyItemData skillInfo, int skillIndex = 0)
        {
            SkillInfo = skillInfo;
            nameText_.text = skillInfo.Template.Name;
            keyBindIcon_.enabled = false;
        }

        public void SetFade(bool active)
        {
            // Passing true dims the row to alpha 0.1, and passing false restores full alpha 1.
            canvasGroup_.alpha = active ? 0.1f : 1;
        }
    }
}
