/*
 * Fills a skill button for a figure's skill tree and marks whether that skill is equipped. Set
 * picks one of two SkillInfoBase strategies depending on whether the figure is the player, and
 * both write into the same serialized InfoUiPack. Players see only the current node's icon and
 * name; party members also see the next level's condition when there is a next level. Set must
 * come before UpdateEquippedState, which relies on the chosen strategy and the stored node id.
 */
using System;
using System.Linq;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.MemberInfoModal
{
    public class MemberSkillInfoButton : CustomizedButtonPool<MemberSkillInfoButton>
    {
        [SerializeField][Label("Ui Component")] private InfoUiPack uiPack_;
        
        private SkillInfoBase info_;
        /// <summary>
        /// Id of the tree's current node at Set time, compared against the template ids of the
        /// items in the skill slots.
        /// </summary>
        private int skillItemTemplateId_;

        public void Set(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData)
        {
            info_ = figureModel.IsPlayer ? new PlayerActionInfo(uiPack_) : new PartyMemberSkillInfo(uiPack_);
            
            info_.Set(figureModel, skillTreeData);
            
            skillItemTemplateId_ = skillTreeData.CurrentNode.Id;
        }

        public void UpdateEquippedState(IReadOnlyFigureModel figureModel)
        {
            // スキルを装備しているかの情報を更新
            bool isEquipped = figureModel.Inventory.SkillSlot.SlotData.Any(s => s.Item.TemplateId == skillItemTemplateId_);
            // True when any slot holds an item whose template id equals the stored node id; an
            // empty slot list gives false.
            info_.UpdateEquippedMark(isEquipped);
        }
    }

    /// <summary>
    /// UI
    /// </summary>
    [Serializable]
    internal class InfoUiPack
    {
        [SerializeField][Label("Icon")][AllowNesting] private Image icon_;
        [SerializeField][Label("名前")][AllowNesting] private TextMeshProUGUI name_;
        
        [SerializeField][Label("Next Lv の Group")][AllowNesting] private GameObject nextLevelDescGroup_;
        [SerializeField][Label("Next Lvの説明")][AllowNesting] private TextMeshProUGUI nextLevelDesc_;
        
        [SerializeField][Label("Equipped Marker")][AllowNesting] private Image equippedMarker_;

        public void HideNextLvDesc()
        {
            nextLevelDescGroup_.SetActiveEx(false);
        }

        public void SetName(string name)
        {
            name_.text = name;
        }
        
        public void SetIcon(string iconAddress)
        {
            UiCommonAction.SetItemIcon(icon_, iconAddress).Forget();
        }

        public void SetNextLevelDesc(string desc)
        {
            nextLevelDesc_.text = desc;
            // The group is shown only once its text is set, and HideNextLvDesc hides it again, so
            // each Set decides afresh whether it appears.
            nextLevelDescGroup_.SetActiveEx(true);
        }

        public void SetEquipped(bool isEquipped)
        {
            // Toggles only whether the marker image is drawn; its GameObject stays active.
            equippedMarker_.enabled = isEquipped;
        }
    }

    /// <summary>
    /// 基底となるクラス
    /// </summary>
    internal abstract class SkillInfoBase
    {
        protected InfoUiPack uiPack_;

        public SkillInfoBase(InfoUiPack uiPack)
        {
            uiPack_ = uiPack;
        }
        
        /// <summary>
        /// Implementations fill the icon, the name and the next-level area from the tree's current
        /// node.
        /// </summary>
        public abstract void Set(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData);

        public void UpdateEquippedMark(bool isEquipped)
        {
            uiPack_.SetEquipped(isEquipped);
        }
    }

    internal class PlayerActionInfo : SkillInfoBase
    {
        public PlayerActionInfo(InfoUiPack uiPack) : base(uiPack) {}
        
        public override void Set(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData)
        {
            SkillTreeNode current = skillTreeData.CurrentNode;
            
            uiPack_.SetIcon(current.Icon);
            uiPack_.SetName(current.Name);

            // Player actions get no next-level description, so the group is hidden here.
            uiPack_.HideNextLvDesc();
        }
    }

    internal class PartyMemberSkillInfo : SkillInfoBase
    {
        public PartyMemberSkillInfo(InfoUiPack uiPack) : base(uiPack) {}
        
        public override void Set(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData)
        {
            SkillTreeNode current = skillTreeData.CurrentNode;
            
            uiPack_.SetIcon(current.Icon);
            uiPack_.SetName(current.Name);

            int currentIndex = skillTreeData.Nodes.IndexOf(current);
            int nextIndex = currentIndex + 1;
            
            // With three nodes and the current node at index 1, node 2's condition is shown. With
            // the current node at index 2, the next index equals the count, so the description is
            // hidden.
            if (nextIndex < skillTreeData.Nodes.Count)
            {
                SkillTreeNode nextNode = skillTreeData.Nodes.ElementAt(nextIndex);
                string desc = nextNode.GetFormattedConditionDesc(figureModel, true);
                uiPack_.SetNextLevelDesc(desc);
            }
            else
            {
                uiPack_.HideNextLvDesc();
            }
        }
    }
}
