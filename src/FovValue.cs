/*
 * Shows a camera's field of view rounded to whole degrees, so 60.4 displays as 60.
 */
using System;
using Quabetro.CameraSystem;
using UnityEngine;
using UnityEngine.UIElements;
using Slider = UnityEngine.UI.Slider;

public class FovValue : ValueIndicator<Camera>
{
    protected override string getValue(Camera source)
    {
        return Math.Round(source.fieldOfView).ToString();
    }
}
