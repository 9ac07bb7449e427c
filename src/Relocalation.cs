/*
 * Moves this transform's local offset and rotation into its direct children, then resets this
 * transform to zero position and identity rotation. The button version calls Run on every active
 * Relocalation found in the loaded scenes.
 */
using NaughtyAttributes;
using UnityEngine;

public class Relocalation : MonoBehaviour
{
    [Button("RunAllRelocalationInScene(not work at prefab editor mode)")]
    private void runAllRelocalationInScene()
    {
        var relocalations = FindObjectsOfType<Relocalation>();

        foreach (var relocalation in relocalations)
        {
            relocalation.Run();
        }
    }

    [Button]
    public void Run()
    {
        transform.localRotation.ToAngleAxis(out float angle, out Vector3 axis);

        foreach (Transform child in transform)
        {
            child.transform.position += transform.localPosition;

            // Tests the quaternion's y component, not an Euler angle, so rotations whose axis has
            // no Y part skip the turn.
            if (transform.localRotation.y != 0)
            {
                child.transform.RotateAround(transform.position, axis, angle);
            }
        }

        transform.localPosition = Vector3.zero;
        transform.rotation = Quaternion.identity;
    }
}
