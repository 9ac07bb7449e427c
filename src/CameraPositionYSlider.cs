/*
 * Binds a slider to a camera's local Y position. It reads that position for display and writes
 * slider changes back to it.
 */
using UnityEngine;

public class CameraPositionYSlider : SliderValueNotifier<Camera>
{
    protected override float getValue(Camera source)
    {
        return source.transform.localPosition.y;
    }

    protected override void setTargetValue(Camera target, float value)
    {
        target.transform.SetLocalPositionY(value);
    }
}
