using UnityEngine;

/// <summary>
/// One candidate point of an environment query: an offset from the query's centre, and one score per test.
/// </summary>
public class EnvQueryItem
{
    public float[] TestResults;

    readonly Vector3 relativePosition_;
    readonly Transform center_;

    public EnvQueryItem(int numTests, Vector3 relativePosition, Transform center)
    {
        TestResults = new float[numTests];
        relativePosition_ = relativePosition;
        center_ = center;
    }

    public Vector3 GetWorldPosition() => center_.position + relativePosition_;
}
