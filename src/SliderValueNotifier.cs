/*
 * Binds a UI Slider to a target object of type T: SetSource reads the target into the slider
 * through getValue, and slider changes are written back through setTargetValue only while enabled_
 * is true, which Suspend and Resume switch.
 */
using UnityEngine;
using UnityEngine.UI;

public interface ISliderBehaviour
{
    void OnValueChanged(GameObject g);
}

public abstract class SliderValueNotifier<T> : MonoBehaviourEx,IValueNotifier<T>, ISliderBehaviour
    where T : Object
{
	public Slider Slider;

	private T target_;

    private bool enabled_ { get; set; } = true;

	public void OnValueChanged(GameObject g)
	{
        Apply();
	}

    public void SetSource(T source)
    {
        target_ = source;
        Slider.value = getValue(source);
    }

    /// <summary>
    /// With sync false the target is stored but write-back stays off until Resume; a one-argument
    /// call binds to the overload above instead.
    /// </summary>
    public void SetSource(T source, bool sync = false)
    {
        target_ = source;
        this.enabled_ = sync;
        if (this.enabled_)
        {
            Slider.value = getValue(source);
        }
    }

    protected abstract void setTargetValue(T target, float value);
    protected abstract float getValue(T source);

    private void Apply()
    {
        if (!this.enabled_)
        {
            return;
        }
        setTargetValue(target_, Slider.value);
    }

    public void Resume()
    {
        this.enabled_ = true;
        Apply();
    }
    public void Suspend()
    {
        this.enabled_ = false;
    }
}
