/*
 * Generates query points on concentric rings around a center: one point at the center, then for
 * ring i a circle of radius i times spaceBetween holding 8i evenly spaced points, all at height
 * zero relative to the center transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvQueryGeneratorOnCircle : EnvQueryGenerator
{
    private float radius;
    private float spaceBetween;

    public EnvQueryGeneratorOnCircle()
    {
        radius = 4f;
        spaceBetween = 1f;
    }

    public EnvQueryGeneratorOnCircle(float radius, float spaceBetween)
    {
        this.radius = radius;
        this.spaceBetween = spaceBetween;
    }

    public List<EnvQueryItem> GenerateItems(
        int numTests, Transform centerOfItems)
    {
        var result = new List<EnvQueryItem>();

        Vector3 newRelativePosition = Vector3.zero;

        result.Add(new EnvQueryItem(
            numTests, newRelativePosition, centerOfItems));

        // With the defaults 4 and 1 this gives four rings and 1+8+16+24+32 = 81 points.
        int loopCount = (int)(Mathf.Ceil(radius / spaceBetween));

        for (int i = 1; i <= loopCount; i++)
        {
            for (int j = 0; j < i * 8; j++)
            {
                // The step is pi/(4i), so the 8i points of ring i span one full turn starting on
                // the +z axis.
                var radian = (1f / i) * j * Mathf.PI / 4f;
                newRelativePosition.x = i * spaceBetween * Mathf.Sin(radian);
                newRelativePosition.y = 0f;
                newRelativePosition.z = i * spaceBetween * Mathf.Cos(radian);

                result.Add(
                    new EnvQueryItem(
                        numTests, newRelativePosition, centerOfItems));
            }
        }

        return result;
    }
}
