/*
 * Abstract base for the step buttons. Awake caches a Slider, and subclasses' click handlers then
 * change that slider's value.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public abstract class SliderController : MonoBehaviourEx, IButtonBehaviour
{
    protected Slider slider_;

    protected void Awake()
    {
        // The search starts at the parent, so the button and its slider must share a parent. The
        // first Slider found is used, and it stays null until Awake runs.
        slider_ = transform.parent.GetComponentInChildren<Slider>();
    }

    public abstract void OnClick(GameObject g);
}
