/*
 * Scores each query item by the negated NavMesh path length from its world position to the target
 * figure, so shorter reachable paths score higher and unreachable points get a large fixed
 * penalty.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.AI;

[TaskDescription("【EqsMove専用】基準点と検出対象のパス距離を評価する。\n【詳細】基準点と検出対象のパス距離を評価する。\n【スコア】近いほど点数が高くなる")]
public class EnvQueryTestPathDistance : EnvQueryTest
{
    [Header("検出対象")]
    public FigureAi.TargetType TargetType;

    public override void RunTest(
        int currentTest, List<EnvQueryItem> envQueryItems)
    {
        var figure = figureAi_.GetFigure(TargetType);
        var t = figure != null ? figure.Transform : null;

        // If inactive or with no target transform, all items score 0, so this test does not
        // separate them.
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
            // One path object is reused; each CalculatePath call overwrites it before its status
            // is read.
            NavMeshPath path = new NavMeshPath();

            foreach (var envQueryItem in envQueryItems)
            {
                NavMesh.CalculatePath(
                    envQueryItem.GetWorldPosition(),
                    t.position,
                    NavMesh.AllAreas,
                    path);

                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    envQueryItem.TestResults[currentTest] = -CalculatePathLength(envQueryItem.GetWorldPosition(), path);
                }
                else
                {
                    // Partial or failed paths get -10000, below any reachable item whose path is
                    // shorter than 10000 units.
                    envQueryItem.TestResults[currentTest] = -10000f;
                }
            }
        }
    }

    float CalculatePathLength(Vector3 startPosition, NavMeshPath path)
    {
        if (path.corners.Length < 1)
        {
            return 0;
        }

        // Sums the start-to-first-corner leg and each corner-to-corner leg; from the origin,
        // corners (0,0,0), (3,0,0), (3,0,4) give 0+3+4 = 7.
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
