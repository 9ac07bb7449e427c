/*
 * A back button that calls Browser.Back when fired and switches the Button's interactable flag;
 * UiContent flips Selected on each pointer release. Enable waits, through a promise, until Awake
 * has cached the Button.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;

public class BackButton : UiContent
{
    Button button_;

    void Awake()
    {
        button_ = GetComponent<Button>();
    }

    public void Fire()
    {
        Browser.Back();
    }

    public void Enable()
    {
        new WaitUntil(() => button_ != null).AsPromise (). Done ( () =>  button_.interactable = true);
    }

    public void Disable()
    {
        button_.interactable = false;
    }
}

public class UiContent : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    protected bool Selected;
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) { }
    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) { Selected = !Selected; }
}
