/*
 * Builds a sequential action's skill list from two master-data action sets, both looked up with
 * the key a subclass returns: one for the figure's base parameter ID and one for its custom ID.
 * For each numbered slot, the custom set's skill wins and the base set fills the gap. Empty slots
 * are skipped, so the list can hold fewer than nine entries. Slot skill IDs and option lists are
 * read by reflection from fields named with the slot number.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Editor.ObjectDrawers;
using Quabetro.BehaviorDesigner;
using Master;
using System.Collections.Generic;
using System.Linq;

[TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/Skill.png")]
[TaskCategory("Quabetro/ActionSet")]
public abstract class SkillSetBase : SequentialActionBase
{
    /// <summary>
    /// The number of numbered slots read from each action set; slots run from 1 to this value.
    /// </summary>
    const int skillSetMax = 9;

    [LinkDataButton("マスタデータを開く")]
    //マスターデータ開くのにIDを渡すため
    public string label = "";

    protected abstract string GetSetKey();

    protected override List<ActionSkillData> getSkillSet()
    {
        var result = new List<ActionSkillData>();
        var package = Game.G.FindAiReservedActionSetByIdAndSetKey(figureData_.Template.BaseParamId, GetSetKey());
        var packageCustom = Game.G.FindAiReservedActionSetByIdAndSetKey(figureData_.Template.CustomParamId, GetSetKey());

        for (var i = 1; i <= skillSetMax; i++)
        {
            // Fields are found by name, so slot 3 reads ActionSkillId3. A missing set gives an
            // empty string, which leaves that side of the slot unfilled.
            var skill = package == null ? string.Empty : (string)package.GetType().GetField("ActionSkillId" + i).GetValue(package);
            var skillCustom = packageCustom == null ? string.Empty : (string)packageCustom.GetType().GetField("ActionSkillId" + i).GetValue(packageCustom);

            // カスタムエネミー１番からスキルをセットする
            if (!string.IsNullOrEmpty(skillCustom))
            {
                // Options come from the same set that supplied the skill, so a custom skill uses
                // the custom set's options.
                addData(i, result, packageCustom, skillCustom);
            }
            // 敵キャラ規定のオプションを取得
            else if (!string.IsNullOrEmpty(skill))
            {
                addData(i, result, package, skill);
            }
        }

        // Logs names, skill IDs, counter chances and facing flags as comma-separated lists under
        // the SkillSet tag.
        Logger.Log("set =" + string.Join<string>(',', result.Select(x => x.Name)), "SkillSet");
        Logger.Log("set =" + string.Join<string>(',', result.Select(x => x.ActionSkillId)), "SkillSet");
        Logger.Log("set =" + string.Join<int>(',', result.Select(x => x.CounterHappenProb)), "SkillSet");
        Logger.Log("set =" + string.Join<bool>(',', result.Select(x => x.ForceFaceToTarget)), "SkillSet");
        return result;
    }

    private void addData(int index, List<ActionSkillData> resultSkillSet, AiReservedActionSet package, string skill)
    {
        // Starts with facing off and counter chance 0; the slot's options may override both.
        var skillData = new ActionSkillData()
        {
            Name = package.Name,
            ActionSkillId = skill,
            ForceFaceToTarget = false,
            CounterHappenProb = 0
        };

        // Option lists follow the same naming, so slot 3 reads Option3.
        var option = (List<ReservedActionOption>)package.GetType().GetField("Option" + index).GetValue(package);
        if (option.Valid())
        {
            foreach (var x in option)
            {
                // Other option types are ignored, and if CounterHappenProb appears more than once,
                // the last one wins.
                switch (x.Type)
                {
                    case ReservedActionOption.Types.Type.ForceFaceTarget:
                        skillData.ForceFaceToTarget = true;
                        break;
                    case ReservedActionOption.Types.Type.CounterHappenProb:
                        skillData.CounterHappenProb = x.Prob;
                        break;
                }
            }
        }
        resultSkillSet.Add(skillData);
    }
}
