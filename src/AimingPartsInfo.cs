/*
 * Picks the aiming transform on this object closest to a given position, falling back to this
 * object's own transform when no spots are set. It also supplies the camera gaze point, which
 * likewise falls back to this transform.
 */
using UnityEngine;
using NaughtyAttributes;

public class AimingPartsInfo : MonoBehaviour
{

    [SerializeField, Label("ロックオン部位設定")] private Transform[] aimingSpot_ = new Transform[0];
    public bool IsAimingSpotSet => aimingSpot_.Length != 0;

    [SerializeField, Label("ロックオン時のカメラの注視点")]
    private Transform cameraGazePointWithAiming_ = null;
    public Transform CameraGazePointWithAiming => cameraGazePointWithAiming_ == null ? transform : cameraGazePointWithAiming_;

    [SerializeField, Label("ロックオンに本体を含まない")]
    bool rootNotIncludedInAimingSpot_ = false;

    public Transform GetAimingSpot(Vector3 position)
    {
        if (!IsAimingSpotSet)
        {
            return transform;
        }

        // The search starts from the root, or from the first spot when the root is excluded.
        // Because of <=, a later spot at an equal distance wins: if the root and a spot are both 2
        // away, the spot is returned.
        Transform mostNear = rootNotIncludedInAimingSpot_ ? aimingSpot_[0] : transform;
        float mostNearDistance = (mostNear.position - position).sqrMagnitude;
        foreach (Transform Aim in aimingSpot_)
        {
            float dis = (Aim.position - position).sqrMagnitude;
            if (dis <= mostNearDistance)
            {
                mostNear = Aim;
                mostNearDistance = dis;
            }
        }

        return mostNear;
    }
}
