using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Environment query of a figure (EqsMove): generates candidate points around it, scores them with the
/// tests and keeps the best (highest total score; the first one on a tie).
/// </summary>
public class EnvQuery : MonoBehaviour
{
    public enum EnvQueryGeneratorType
    {
        OnCircle,
        SimpleGrid,
    }

    public EnvQueryGeneratorType GeneratorType = EnvQueryGeneratorType.OnCircle;
    public float Radius = 4f;
    public float SpaceBetween = 1f;

    EnvQueryGenerator generator_;
    List<EnvQueryTest> tests_ = new List<EnvQueryTest>();

    public EnvQueryItem BestResult { get; private set; }

    /// <summary>Takes the tests and a generator for the current GeneratorType, Radius and SpaceBetween.</summary>
    public void Initialize(List<EnvQueryTest> tests)
    {
        tests_ = tests;
        generator_ = GeneratorType == EnvQueryGeneratorType.SimpleGrid
            ? new EnvQueryGeneratorSimpleGrid(Radius, SpaceBetween)
            : new EnvQueryGeneratorOnCircle(Radius, SpaceBetween);
    }

    public Vector3 CalculateBestResultPosition()
    {
        if (generator_ == null) Initialize(tests_);
        var items = generator_.GenerateItems(tests_.Count, transform);
        for (int i = 0; i < tests_.Count; i++) tests_[i].RunTest(i, items);
        BestResult = items.Aggregate((best, v) => v.TestResults.Sum() > best.TestResults.Sum() ? v : best);
        return BestResult.GetWorldPosition();
    }
}
