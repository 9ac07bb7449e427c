/*
 * Binds a slider to the camera driver's X rotation. It reads the world angle and writes slider
 * changes to the local rotation.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateXSlider : SliderValueNotifier<CinemachineCameraDriver>
{
    protected override float getValue(CinemachineCameraDriver source)
    {
        float value = source.transform.rotation.eulerAngles.x;
        // Euler angles arrive in the range 0 to 360. An angle above the slider maximum is shifted
        // down by 360, so with a maximum of 90, 350 reads as -10.
        return Math.Round( value, 0) <= Slider.maxValue ? value : value - 360;
    }

    protected override void setTargetValue(CinemachineCameraDriver target, float value)
    {
        target.transform.SetlocalRotationX(value);
    }
}
