/*
 * Base for a button tied to a target object, where a click passes that target to the subclass's
 * updateValue.
 */
using System;

public abstract class SliderSubButton<T> : MonoBehaviourEx, IButtonBehaviour, ISliderSubButton, IValueNotifier<T> where T : UnityEngine.Object
{
    public float LowerLimit
    {
        protected get;
        set;
    }
    public float CurrentValue
    {
        protected get;
        set;
    }
    private bool enabled_ { get; set; }

    T target_;
    protected abstract void updateValue(T target_);
    public void OnClick(UnityEngine.GameObject g)
    {
        // Clicks are ignored when CurrentValue exactly equals LowerLimit, before SetSource is
        // called and after Suspend.
        if(CurrentValue == LowerLimit || enabled_ == false)
        {
            return;
        }
        updateValue(target_);
    }

    public void SetSource(T source, bool sync = true)
    {
        target_ = source;
        enabled_ = true;
    }

    public void Resume()
    {
        enabled_ = true;
    }

    public void Suspend()
    {
        enabled_ = false;
    }
}
