/*
 * Shows a camera's local Y position rounded to one decimal place.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;

public class CameraPositionYValue : ValueIndicator<Camera>
{
    protected override string getValue(Camera source)
    {
        return Math.Round(source.transform.localPosition.y, 1).ToString();
    }
}
