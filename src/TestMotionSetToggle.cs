/*
 * Reports each change of the assigned Toggle through myEvent as a tuple of this component's name
 * string and the toggle's new isOn state.
 */
using UnityEngine;

public class TestMotionSetToggle : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Toggle toggle;

    [SerializeField]
    private string name;

    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<System.Tuple<string, bool>> { }
    [SerializeField]
    private MyEvent myEvent = null;

    private void Start()
    {
        toggle.onValueChanged.AddListener((a) =>
        {
            OnValueChanged();
        });
    }

    public void OnValueChanged()
    {
        myEvent.Invoke(new System.Tuple<string, bool>(name, toggle.isOn));
    }
}
