/*
 * Shows a skill's name, icon and description, taken either from a plain item template or from a
 * skill tree's current node. The icon loads without being awaited, while the texts are set at
 * once.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UiAction;
using UnityEngine.UI;
using Master;
using Game;

namespace BrowserUi.Modals.PartySkillViewModal
{
    public class PartySkillViewSkillInfo : MonoBehaviour
    {
        [Label("名前")][SerializeField] private TextMeshProUGUI name_;
        [Label("アイコン")][SerializeField] private Image icon_;
        [Label("説明文")][SerializeField] private TextMeshProUGUI desc_;
        
        public void Set(ItemTemplate skill)
        {
            name_.text = skill.Name;
            UiCommonAction.SetItemIcon(icon_, skill.Icon).Forget();
            desc_.text = skill.Desc;
        }

        public void Set(SkillTreeData skillTreeData)
        {
            // Only the current node is shown; the tree's other nodes are not read here.
            SkillTreeNode node = skillTreeData.CurrentNode;
            name_.text = node.Name;
            UiCommonAction.SetItemIcon(icon_, node.Icon).Forget();
            desc_.text = node.Desc;
        }
    }
}
