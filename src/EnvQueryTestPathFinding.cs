/*
 * Scores each query item 1 if a complete NavMesh path runs from its world position to the target
 * figure, and 0 otherwise, writing into the item's slot currentTest.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.AI;

[TaskDescription("【EqsMove専用】パスが存在するかどうかを確認。\n【詳細】検出基準点と検出対象の間にパスが存在するかどうか。\n【スコア】存在は1；存在しないは0")]
public class EnvQueryTestPathFinding : EnvQueryTest
{
    [Header("検出対象")]
    public FigureAi.TargetType TargetType;

    public override void RunTest(
        int currentTest, List<EnvQueryItem> envQueryItems)
    {
        var figure = figureAi_.GetFigure(TargetType);
        var t = figure != null ? figure.Transform : null;

        // The inactive or no-target case also writes 0, so it looks the same as every item being
        // unreachable.
        if (IsActive == false || t == null || envQueryItems == null)
        {
            if (envQueryItems == null) return;

            foreach (var envQueryItem in envQueryItems)
            {
                envQueryItem.TestResults[currentTest] = 0f;
            }
        }
        else
        {
            // One path object is reused across items; each CalculatePath call overwrites it.
            NavMeshPath path = new NavMeshPath();

            foreach (var envQueryItem in envQueryItems)
            {
                // The path runs from the item toward the target, over all NavMesh areas.
                NavMesh.CalculatePath(
                    envQueryItem.GetWorldPosition(),
                    t.position,
                    NavMesh.AllAreas,
                    path);

                // Partial and invalid paths both count as 0; only PathComplete earns 1.
                envQueryItem.TestResults[currentTest] = (path.status == NavMeshPathStatus.PathComplete) ? 1f : 0f;
            }
        }
    }

    float CalculatePathLength(Vector3 startPosition, NavMeshPath path)
    {
        if (path.corners.Length < 1)
        {
            return 0;
        }

        var distance = Vector3.Distance(startPosition, path.corners[0]);
        var previousCorner = path.corners[0];

        for (var i = 1; i < path.corners.Length; i++)
        {
            var currentCorner = path.corners[i];
            distance += Vector3.Distance(previousCorner, currentCorner);
            previousCorner = currentCorner;
        }

        return distance;
    }
}
