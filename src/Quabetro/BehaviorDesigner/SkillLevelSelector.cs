/*
 * Chooses a child by finding the position of a level value in LevelOrder. The first LevelOrder
 * entry that equals the compared level selects the child at the same index. If none equals it, an
 * error naming SkillName and the level is logged and child 0 is used.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("スキルレベルによって子タスクを選択する")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/LevelSelector.png")]
    [TaskName("スキルレベル選択器")]
    public class SkillLevelSelector : CompositeBase
    {
        [Header("スキルのレベルキー")]
        public string       SkillName;
        [Header("レベルの順位(左から)")]
        public List<int>    LevelOrder = new List<int>();

        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex()
        {
            // The compared level is this local value, 0, so the first LevelOrder entry equal to 0
            // is selected. SkillName is used only in the error message.
            int currentLevel = 0;
            for (int i = 0; i < LevelOrder.Count; i++)
            {
                var level = LevelOrder[i];
                if (currentLevel == level)
                {
                    return i;
                }
            }

            Logger.LogError(string.Format("【{0}】同じレベルの設置がないです。スキル：「{1}」レベル：「{2}」"
                                        , this.GetType().Name
                                        , SkillName
                                        , currentLevel
                           ), null);
            return 0;
        }

        public override bool CanExecute()
        {
            // Requires a child for every LevelOrder entry, and allows only one child per
            // activation until OnEnd or an abort clears the status.
            return (children.Count >= LevelOrder.Count) && (executionStatus == TaskStatus.Inactive);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
