/*
 * Reports slider changes as a (name, value) tuple through myEvent; Reset sets the slider value,
 * which raises the same event through onValueChanged when the value actually changes.
 */
using UnityEngine;

public class TestMotionSetSlider : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Slider slider;

    [SerializeField]
    private string name;

    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<System.Tuple<string, float>> { }
    [SerializeField]
    private MyEvent myEvent = null;

    private void Start()
    {
        slider.onValueChanged.AddListener((a) =>
        {
            OnValueChanged();
        });
    }

    public void OnValueChanged()
    {
        myEvent.Invoke(new System.Tuple<string, float>(name, slider.value));
    }

    public void Reset(float value)
    {
        slider.value = value;
    }
}
