/*
 * Raises the sibling slider by one degree and writes the result to the local Y rotation of the
 * camera driver found in the scene.
 */
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateYSliderAddButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value += 1;
        var cameraDriver = FindObjectOfType<CinemachineCameraDriver>();
        cameraDriver.transform.SetlocalRotationY(slider_.value);
    }
}
