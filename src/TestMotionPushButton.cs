/*
 * Forwards each click of the assigned Button to myEvent with this component's configured name
 * string, so one listener can tell several buttons apart; OnClick can also be called directly.
 */
using UnityEngine;

/// <summary>
/// ボタン
/// </summary>
public class TestMotionPushButton : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button button;

    [SerializeField]
    private string name;

    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<string> { }
    [SerializeField]
    private MyEvent myEvent = null;

    private void Start()
    {
        button.onClick.AddListener(() =>
        {
            OnClick();
        });
    }

    public void OnClick()
    {
        myEvent.Invoke(name);
    }
}
