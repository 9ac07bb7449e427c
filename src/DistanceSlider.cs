/*
 * Binds a slider to a static FOV offset on the camera driver. On change it stores the offset and
 * applies it to the camera.
 */
using Quabetro.CameraSystem;
using UnityEngine;

public class DistanceSlider : SliderValueNotifier<CinemachineCameraDriver>
{
    protected override float getValue(CinemachineCameraDriver source)
    {
        return CinemachineCameraDriver.DebugCameraFov;
    }

    protected override void setTargetValue(CinemachineCameraDriver target, float value)
    {
        CinemachineCameraDriver.DebugCameraFov = value;
        // The offset is added to the driver's default FOV, so a default of 60 with a slider value
        // of -5 gives 55.
        target.SetCameraFOV(target.DefaultCameraFov + value);
    }
}
