/*
 * Lowers the sibling slider by one degree and passes the result to the scene's camera driver as
 * its heading rotation.
 */
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateXSliderSubButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value -= 1;
        var cameraDriver = FindObjectOfType<CinemachineCameraDriver>();
        cameraDriver.SetCameraHeadingRotation(slider_.value);
    }
}
