/*
 * Lowers the sibling slider by 0.1 and copies the resulting value into the main camera's local X
 * position.
 */
using UnityEngine;

public class CameraPositionXSliderSubButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value -= 0.1f;
        Camera.main.transform.SetLocalPositionX(slider_.value);
    }
}
