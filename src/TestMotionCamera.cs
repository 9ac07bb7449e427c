/*
 * Moves the camera with the mouse around CameraTarget, but only while OnMouseEnter has set
 * isActivate and OnMouseGrab has cleared isGrab. The scroll wheel moves it along its forward axis.
 * A left drag orbits the target and keeps the same distance, and a right drag pans. Drag motion is
 * scaled by the current distance, so a far camera moves more for the same mouse travel. Awake
 * saves the starting pose, and Reset restores it, in play mode only.
 */
using UnityEngine;

public class TestMotionCamera : MonoBehaviour
{
    public GameObject CameraTarget;
    [SerializeField]
    [Range(1.0f, 500.0f)]
    private float wheelSpeed = 20.0f;
    [SerializeField]
    [Range(0.1f, 1.0f)]
    private float moveSpeed = 0.3f;
    [SerializeField]
    [Range(0.1f, 1.0f)]
    private float rotateSpeed = 1.0f;

    /// <summary>
    /// Reset on each button press, so the first drag frame measures from the press point instead of
    /// a stale position.
    /// </summary>
    private Vector3 preMousePosition;
    private bool isActivate = false;
    private bool isGrab = false;

    private Vector3 svPosition;
    private Quaternion svRotation;

    private void Awake()
    {
        svPosition = transform.position;
        svRotation = transform.rotation;
    }

    // Start is called before the first frame update
    void Start()
    {
        transform.LookAt(CameraTarget.transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isActivate || isGrab)
        {
            return;
        }

        float wheel = Input.GetAxis("Mouse ScrollWheel");
        if (wheel != 0)
            transform.position += transform.forward * wheel * wheelSpeed;

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            preMousePosition = Input.mousePosition;

        Vector3 diff = Input.mousePosition - preMousePosition;
        if (diff.magnitude >= 0.00001f)
        {
            // The distance before moving is used both as a speed factor and as the radius to
            // restore after orbiting.
            float length = (transform.position - CameraTarget.transform.position).magnitude;

            if (Input.GetMouseButton(0))
            {
                transform.Translate(-diff * Time.deltaTime * rotateSpeed * length);
                transform.LookAt(CameraTarget.transform);
                // Moves along the new forward by the change in distance, e.g. 10.3 after the move
                // versus 10 before moves 0.3 forward, back to 10.
                transform.position += transform.forward * ((transform.position - CameraTarget.transform.position).magnitude - length);
            }
            else if (Input.GetMouseButton(1))
            {
                transform.Translate(-diff * Time.deltaTime * moveSpeed * length);
            }

            preMousePosition = Input.mousePosition;
        }
    }

    /// <summary>
    /// カメラの位置をリセットする
    /// </summary>
    public void Reset()
    {
        if (!Application.isPlaying) return;
        transform.SetPositionAndRotation(svPosition, svRotation);
    }

    /// <summary>
    /// マウスオーバフラグ設定
    /// </summary>
    public void OnMouseEnter(bool isEnter)
    {
        isActivate = isEnter;
    }

    /// <summary>
    /// マウスグラブフラグ設定
    /// </summary>
    public void OnMouseGrab(bool value)
    {
        isGrab = value;
    }

}
