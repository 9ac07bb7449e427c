/*
 * Adds one to the main camera's field of view, then sets the sibling slider to the new value.
 */
using UnityEngine;

public class FovAddButton : SliderController
{
    public override void OnClick(GameObject g)
    {
        Camera.main.fieldOfView += 1;
        slider_.value = Camera.main.fieldOfView;
    }
}
