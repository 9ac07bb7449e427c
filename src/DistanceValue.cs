/*
 * Shows the static FOV offset set by the distance slider, rounded to whole units. The value is
 * read from the static field, not from the source driver.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;
using UnityEngine.UIElements;
using Slider = UnityEngine.UI.Slider;

public class DistanceValue : ValueIndicator<CinemachineCameraDriver>
{
    protected override string getValue(CinemachineCameraDriver source)
    {
        return Math.Round(CinemachineCameraDriver.DebugCameraFov).ToString();
    }
}
