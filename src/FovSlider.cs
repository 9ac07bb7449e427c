/*
 * Binds a slider directly to a camera's field of view, both for display and when the slider
 * changes.
 */
using UnityEngine;

public class FovSlider : SliderValueNotifier<Camera>
{
    protected override float getValue(Camera source)
    {
        return source.fieldOfView;
    }

    protected override void setTargetValue(Camera target, float value)
    {
        target.fieldOfView = value;
    }
}
