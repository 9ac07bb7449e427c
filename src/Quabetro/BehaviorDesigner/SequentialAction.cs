/*
 * Supplies SequentialActionBase with the skills from the inspector array. ToList copies only
 * references, so counter rolls are written back onto the array's ActionSkillData objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("アクションスキルを実行する.\nSuccess: 実行完了（キャンセル、ターゲットがいなくなった場合も含む）.\nRunning: 実行中.")]
    [TaskName("スキル使用")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/ActionSkillIcon.png")]

    public class SequentialAction : SequentialActionBase
    {
        [Header("発動するスキル")]
        public ActionSkillData[] ActionSkillDatas;

        protected override System.Collections.Generic.List<ActionSkillData> getSkillSet()
        {
            return ActionSkillDatas.ToList();
        }
    }
}
