/*
 * Abstract base for add buttons whose subclasses supply the click handler. It also stores an
 * integer upper limit through a write-only property.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SliderAddButton : MonoBehaviourEx, IButtonBehaviour, ISliderAddButton
{
    int upperLimit_;

    public abstract void OnClick(GameObject g);

    public int UpperLimit
    {
        set => upperLimit_ = value;
    }
}
