/*
 * Shows the camera driver's local X rotation rounded to whole degrees. Euler angles lie in 0 to
 * 360, so no negative value appears.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateXValue : ValueIndicator<CinemachineCameraDriver>
{
    protected override string getValue(CinemachineCameraDriver source)
    {
        return Math.Round(source.transform.localRotation.eulerAngles.x).ToString();
    }
}
