/*
 * A composite task that runs the child whose index matches the figure's custom parameter ID in
 * Species. It runs at most one child per activation: once a child reports a status, CanExecute
 * stays false until the task ends or a conditional abort resets the status to Inactive.
 */
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 種類選択器.
/// <br> 種類リストから対応する種類の子タスクを実行する.
/// <br> 対応する種類がない場合は先頭の子タスクを実行する.
/// </summary>
[TaskDescription("種類によって子タスクを選択する")]
[TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/SpeciesSelector.png")]
[TaskName("種類選択器")]
public class SpeciesSelector : CompositeBase
{
    /// <summary>
    /// 種類リスト.
    /// </summary>
    [Header("種類リスト（一番の空白はデフォルト）")]
    public List<string> Species;

    private TaskStatus executionStatus = TaskStatus.Inactive;

    public override int CurrentChildIndex()
    {
        // The first match wins, so a duplicate entry resolves to its lowest index.
        for (int i = 0; i < Species.Count; i++)
        {
            if (figureData_.Template.CustomParamId == Species[i])
            {
                return i;
            }
        }
        return 0;
    }

    public override bool CanExecute()
    {
        // At least as many children as Species entries are required, so any index returned is a
        // valid child.
        return base.children.Count >= Species.Count && executionStatus == TaskStatus.Inactive;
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

    /// <inheritdoc />
    public override string OnDrawNodeText()
    {
        // Forces the node to colour index 1 whenever its text is drawn.
        if (!(NodeData.ColorIndex == 1))
            NodeData.ColorIndex = 1;
        return base.OnDrawNodeText();
    }
}
