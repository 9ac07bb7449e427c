/*
 * Shows the camera driver's local X position rounded to one decimal, so 1.26 displays as 1.3.
 */
using System;
using Quabetro.CameraSystem;

public class CameraPositionXValue : ValueIndicator<CinemachineCameraDriver>
{
    protected override string getValue(CinemachineCameraDriver source)
    {
        return Math.Round(source.transform.localPosition.x, 1).ToString();
    }
}
