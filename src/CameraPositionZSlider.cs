/*
 * Binds a slider to a camera's local Z position. It reads that position for display and writes
 * slider changes back to it.
 */
using UnityEngine;

public class CameraPositionZSlider : SliderValueNotifier<Camera>
{
    protected override float getValue(Camera source)
    {
        return source.transform.localPosition.z;
    }

    protected override void setTargetValue(Camera target, float value)
    {
        target.transform.SetLocalPositionZ(value);
    }
}
