/*
 * Lets the user drag this object in a plane of constant world z while the pointer is held, tinting
 * it selectedColor and reporting press and release through myEvent; Reset restores the pose saved
 * in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestMotionTarget : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<bool> { }
    [SerializeField]
    private MyEvent myEvent = null;

    [SerializeField]
    private Color selectedColor;

    // 初期値
    private bool isPushed = false;

    private Vector3 svPosition;
    private Quaternion svRotation;

    private void Awake()
    {
        svPosition = transform.position;
        svRotation = transform.rotation;
    }

    void Update()
    {
        if (isPushed)
        {
            //マウスのスクリーン座標をワールド座標に変換する
            var camera_pos = Camera.main.WorldToScreenPoint(transform.position);
            // The object's projected screen depth is reused, so the mouse point converted back
            // lands at the object's distance from the camera before z is pinned.
            var mouse_pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, camera_pos.z);
            var world_pos = Camera.main.ScreenToWorldPoint(mouse_pos);
            world_pos.z = this.transform.position.z;

            //オブジェクトをマウスのワールド座標の位置に移動させる
            this.transform.position = world_pos;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPushed = true;
        GetComponent<Renderer>().material.color = selectedColor;

        myEvent.Invoke(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPushed = false;
        GetComponent<Renderer>().material.color = Color.white;

        myEvent.Invoke(false);
    }

    public void Reset()
    {
        // Unity also calls Reset in the editor when the component is reset, so this guard keeps
        // edit mode from moving the object.
        if (!Application.isPlaying) return;
        transform.position = svPosition;
        transform.rotation = svRotation;
    }
}
