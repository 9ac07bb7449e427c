/*
 * Generates query points on a square grid around a center: one point at the center, then a
 * loopCount by loopCount block in each of the four quadrants. Every grid point is offset by half a
 * spacing, so none lies on the x or z axis and the blocks do not overlap; all points sit at height
 * zero relative to the center transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvQueryGeneratorSimpleGrid : EnvQueryGenerator
{
    private float radius;
    private float spaceBetween;

    public EnvQueryGeneratorSimpleGrid()
    {
        radius = 4f;
        spaceBetween = 1f;
    }

    public EnvQueryGeneratorSimpleGrid(float radius, float spaceBetween)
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

        // With the defaults 4 and 1, loopCount is 4, giving 1 + 4×16 = 65 points whose outermost
        // coordinates are ±3.5.
        int loopCount = (int)Mathf.Ceil(radius / spaceBetween);

        for (int i = 0; i < loopCount; i++)
        {
            for (int j = 0; j < loopCount; j++)
            {
                // First block is +x, +z; for i = j = 0 with spacing 1 the point is (0.5, 0, 0.5).
                newRelativePosition.x = i * spaceBetween + (spaceBetween / 2f);
                newRelativePosition.y = 0;
                newRelativePosition.z = j * spaceBetween + (spaceBetween / 2f);

                result.Add(
                    new EnvQueryItem(
                        numTests, newRelativePosition, centerOfItems));
            }
        }

        // Second block mirrors x: -x, +z.
        for (int i = 0; i < loopCount; i++)
        {
            for (int j = 0; j < loopCount; j++)
            {
                newRelativePosition.x =
                    -(i * spaceBetween + (spaceBetween / 2f));
                newRelativePosition.y = 0;
                newRelativePosition.z = j * spaceBetween + (spaceBetween / 2f);

                result.Add(
                    new EnvQueryItem(
                        numTests, newRelativePosition, centerOfItems));
            }
        }

        // Third block mirrors both axes: -x, -z.
        for (int i = 0; i < loopCount; i++)
        {
            for (int j = 0; j < loopCount; j++)
            {
                newRelativePosition.x =
                    -(i * spaceBetween + (spaceBetween / 2f));

                newRelativePosition.y = 0;
                newRelativePosition.z =
                    -(j * spaceBetween + (spaceBetween / 2f));

                result.Add(
                    new EnvQueryItem(
                        numTests, newRelativePosition, centerOfItems));
            }
        }

        // Fourth block is +x, -z, so the list order is the center, then the four quadrants in this
        // sequence.
        for (int i = 0; i < loopCount; i++)
        {
            for (int j = 0; j < loopCount; j++)
            {
                newRelativePosition.x = i * spaceBetween + (spaceBetween / 2f);
                newRelativePosition.y = 0;
                newRelativePosition.z =
                    -(j * spaceBetween + (spaceBetween / 2f));

                result.Add(
                    new EnvQueryItem(
                        numTests, newRelativePosition, centerOfItems));
            }
        }

        return result;
    }
}
