/*
 * Binds a slider to the camera driver's Z rotation. It reads the world angle and writes slider
 * changes to the local rotation.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateZSlider : SliderValueNotifier<CinemachineCameraDriver>
{
    protected override float getValue(CinemachineCameraDriver source)
    {
        float value = source.transform.rotation.eulerAngles.z;
        // An angle whose rounded value exceeds the slider maximum is shifted down by 360, so with
        // a maximum of 45, 300 reads as -60.
        return Math.Round( value, 0) <= Slider.maxValue ? value : value - 360;
    }


    protected override void setTargetValue(CinemachineCameraDriver target, float value)
    {
        target.transform.SetlocalRotationZ(value);
    }
}
