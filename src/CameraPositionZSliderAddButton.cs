/*
 * Raises the sibling slider by 0.1 and copies the resulting value into the main camera's local Z
 * position.
 */
using UnityEngine;

public class CameraPositionZSliderAddButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value += 0.1f;
        Camera.main.transform.SetLocalPositionZ(slider_.value);
    }
}
