/*
 * Picks a random index with a chance weighted by a list of float weights.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class RandomByProbabilityList
{
    /// <summary>
    /// 割合別のモジュール内からランダムな値を返す
    /// </summary>
    /// <returns>返したい値</returns>
    public static int GetRandomIndexByProbabilityList(List<float> ProbabilityList)
    {
        // An empty list gives index 0.
        if (ProbabilityList.Count == 0) {
            return 0;
        }

        // Scales every weight by ten to the largest number of decimal places so they become
        // integers; for example, {0.5, 1.25} uses 100 and gives {50, 125}.
        var power = Mathf.Pow(10, getBiggestDigitElement(ProbabilityList));
        var probabilityList = ProbabilityList.Select((x) => (int)(x * power)).ToList();

        var runningTotal = 0;
        // The running totals are {50, 175}; the upper bound is exclusive, so +1 makes 175
        // drawable. Draws 1–50 pick index 0 and 51–175 pick index 1.
        var cumulativeProbabilityList = probabilityList.Select((x) => runningTotal += x).ToList();
        int random = Random.Range(1, cumulativeProbabilityList.Max() + 1);

        // When no total reaches the draw, for example when all weights are zero, index 0 is
        // returned.
        int result = 0;

        for (int i = 0; i < ProbabilityList.Count; i++)
        {
            if (random <= cumulativeProbabilityList[i])
            {
                result = i;
                break;
            }
        }

        return result;
    }

    private static int getBiggestDigitElement(List<float> probabilityList)
    {
        // Uses invariant-culture text so the decimal mark is always '.'; 1.25 counts two digits,
        // and whole numbers count none.
        var probabilityStringList = probabilityList.Select((x) => x.ToString(CultureInfo.InvariantCulture));
        var floatProbabilityStringList = probabilityStringList.Where((x) => x.Contains(".")).ToList();
        if (floatProbabilityStringList.Count == 0) {
            return 0;
        }
        var digitCounts = floatProbabilityStringList.Select((x) => { return x.Split('.')[1].Length; }).ToList();

        return digitCounts.Max();
    }
}
