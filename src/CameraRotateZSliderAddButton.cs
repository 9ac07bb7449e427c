/*
 * Raises the sibling slider by one degree and writes the result to the local Z rotation of the
 * driver found on the main camera or its nearest ancestor.
 */
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateZSliderAddButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value += 1;
        var cameraDriver = Camera.main.GetComponentInParent<CinemachineCameraDriver>();
        cameraDriver.transform.SetlocalRotationZ(slider_.value);
    }
}
