/*
 * Lowers the sibling slider by 0.1 and copies the resulting value into the main camera's local Y
 * position.
 */
using UnityEngine;

public class CameraPositionYSliderSubButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        slider_.value -= 0.1f;
        Camera.main.transform.SetLocalPositionY(slider_.value);
    }
}
