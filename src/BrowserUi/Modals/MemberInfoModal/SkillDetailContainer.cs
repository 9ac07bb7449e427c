/*
 * Fills the detail panel for a skill tree and, for figures other than the player, a list of growth
 * rows with one row per node. Each row's look depends on whether the tree is locked and on how far
 * the node is from the current one. The current node and earlier nodes show plainly, the next node
 * hides its name, and later nodes hide both name and condition.
 */
using System.Linq;
using BrowserUi.CommonComponent;
using BrowserUi.Modals.PartySkillViewModal;
using Game;
using Master;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.Modals.MemberInfoModal
{
    public class SkillDetailContainer : MonoBehaviour
    {
        [SerializeField] [Label("詳細表示Ui")] private PartySkillViewSkillInfo detailInfo_;
        [SerializeField] [Label("スキル成長Ui")] private DescValuePairContainer growthInfoContainer_;
        [SerializeField] [Label("デフォルト色")] private Color defaultColor_;
        [SerializeField] [Label("ロック中の色")] private Color lockColor_;
        
        public void Set(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData)
        {
            detailInfo_.Set(skillTreeData);

            // The player gets no growth list; the container is hidden instead.
            if (figureModel.IsPlayer)
            {
                hideSkillGrowthInfo();
            }
            else
            {
                setSkillGrowthInfo(figureModel, skillTreeData);
            }
        }

        private void hideSkillGrowthInfo()
        {
            growthInfoContainer_.Hide();
        }

        private void setSkillGrowthInfo(IReadOnlyFigureModel figureModel, SkillTreeData skillTreeData)
        {
            var nodes = skillTreeData.Nodes;
            // Node order is kept, so row N describes node N.
            var list = nodes.Select(t => getGrowthConditionList(figureModel,skillTreeData, t)).ToList();
            growthInfoContainer_.SetInfo(list);
        }

        private DescValuePairContainer.IValueGetter getGrowthConditionList(IReadOnlyFigureModel figureModel,SkillTreeData skillTreeData, 
            SkillTreeNode skillTreeNode)
        {
            Color color = defaultColor_;
            string desc = skillTreeNode.Name;
            string value = skillTreeNode.GetFormattedConditionDesc(figureModel, true);
            bool hideValue = false;

            // A locked tree skips the switch, so every node gets the lock colour and a hidden name
            // but keeps a visible condition.
            if (skillTreeData.IsLocked is false)
            {
                // パッシブがオープンしているかつ
                int currentIndex = skillTreeData.Nodes.IndexOf(skillTreeData.CurrentNode);
                int nodeIndex = skillTreeData.Nodes.IndexOf(skillTreeNode);

                // With the current node at index 2, node 3 gives 1, node 5 gives 3 and node 0
                // gives -2.
                int indexDiff = nodeIndex - currentIndex;
                switch (indexDiff)
                {
                    //次のレベル
                    case 1:
                    {
                        // Falls through to the lock look below: the name is hidden but the
                        // condition stays visible.
                        break;
                    }
                    //次のレベルより先は条件も隠す
                    case > 1:
                    {
                        // Levels further ahead also hide their condition.
                        hideValue = true;
                        break;
                    }
                    default:
                    {
                        // A difference of zero or less, meaning the current node or one before it,
                        // shows the real name and condition in the default colour.
                        return new DescValuePairContainer.Info<string>() { Desc = desc, Value = value, Color = color };
                    }
                }
            }
            
            color = lockColor_;
            desc = "???";
            if (hideValue)
            {
                value = "???";
            }
            
            return new DescValuePairContainer.Info<string>() { Desc = desc, Value = value, Color = color };
        }
    }
}
