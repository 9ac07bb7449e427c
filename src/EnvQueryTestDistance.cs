/*
 * Scores each query item by the straight-line distance from its world position to the chosen
 * target figure, writing into the item's slot currentTest, so farther points get larger values.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("【EqsMove専用】基準点と検出対象の距離を評価する。\n【詳細】検出基準点と検出対象の距離を評価する。\n【スコア】遠いほど点数が高くなる")]
public class EnvQueryTestDistance : EnvQueryTest
{
    [Header("検出対象")]
    public FigureAi.TargetType TargetType;

    public override void RunTest(
    int currentTest, List<EnvQueryItem> envQueryItems)
    {
        var target = figureAi_.GetFigure(TargetType);
        // An inactive test or a missing target zeroes every item's score; a null list leaves
        // nothing to write.
        if (IsActive == false || target == null || envQueryItems == null)
        {
            if (envQueryItems == null) return;

            foreach (var envQueryItem in envQueryItems)
            {
                envQueryItem.TestResults[currentTest] = 0f;
            }
        }
        else
        {
            foreach (var envQueryItem in envQueryItems)
            {
                envQueryItem.TestResults[currentTest] = Vector3.Distance(target.Transform.position, envQueryItem.GetWorldPosition());
            }
        }
    }
}
