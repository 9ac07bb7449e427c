// パネルへのマウスのポインタのオン/オフを検出する
// Attach this script as a parent of a UI element

using UnityEngine;
using UnityEngine.EventSystems; 
using UnityEngine.UI;

/// <summary>
/// Raises false when the pointer enters this UI element and true when it leaves.
/// </summary>
public class TestMotionPanelControll : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<bool> { }
    [SerializeField]
    private MyEvent myEvent = null;

	public void OnPointerEnter(PointerEventData eventData)
    {
        // myEvent must be assigned in the inspector, or this call fails.
        myEvent.Invoke(false);
    }

	public void OnPointerExit(PointerEventData eventData)
    {
        myEvent.Invoke(true);
    }
}
