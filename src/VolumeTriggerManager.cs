/*
 * Drives the player camera's URP volume trigger from the player's position. Initialize creates a
 * separate VolumeTrigger transform, binds the camera's additional data and subscribes to player
 * creation. BindTarget stores the player and points the camera at the trigger. FixedUpdate then
 * moves the trigger to the target's position once the game has started.
 */
using Quabetro.Middleware;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class VolumeTriggerManager : MonoBehaviour
{
    public Transform VolumeTrigger;

    public ISyncPosition Target;

    UniversalAdditionalCameraData cameraSetting_;

    public static VolumeTriggerManager Create()
    {
        return new GameObject("VolumeTriggerManager").AddComponent<VolumeTriggerManager>();
    }

    private void Awake()
    {
        Initialize();
    }
    public void Initialize()
    {
        VolumeTrigger = new GameObject("VolumeTrigger").transform;
        BindCamera(GameManager.CameraHandler.PlayerCamera.GameCamera);
        // AddTo ends the subscription when this GameObject is destroyed.
        GameManager.GameBoard.OnCreatePlayer.Subscribe(BindTarget).AddTo(gameObject);
    }

    public void BindCamera(Camera camera)
    {
        if (camera.IsNull())
            return;

        cameraSetting_ = camera.GetUniversalAdditionalCameraData();
    }
    public void BindTarget(IReadOnlyFigure target)
    {
        Target = target;
        if (!cameraSetting_.IsNull())
        {
            // From here on the camera blends volumes by the VolumeTrigger transform's position
            // instead of its own.
            cameraSetting_.volumeTrigger = VolumeTrigger;
        }
    }


    private void FixedUpdate()
    {
        if (!GameMaster.Instance.GameStarted)
            return;

        if (VolumeTrigger.IsNull() || Target == null)
        {
            return;
        }
        VolumeTrigger.position = Target.SyncPosition;
    }
}
