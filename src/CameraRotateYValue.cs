/*
 * Shows the camera driver's local Y rotation rounded to whole degrees, always in the range 0 to
 * 360.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraRotateYValue : ValueIndicator<CinemachineCameraDriver>
{
    protected override string getValue(CinemachineCameraDriver source)
    {
        return Math.Round(source.transform.localRotation.eulerAngles.y).ToString();
    }
}
