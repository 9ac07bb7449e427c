// A debug cursor for the gamepad: the right stick moves it, the right and left stick buttons click left and right.
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// It becomes active when the right stick moves and inactive when the real mouse moves. The object is created on
/// first use if the scene has none.
/// </summary>
public class DebugVirtualMouse : MonoBehaviour
{
    static DebugVirtualMouse instance_;

    public static DebugVirtualMouse Instance
    {
        get
        {
            if (instance_ != null) return instance_;
            instance_ = FindObjectOfType<DebugVirtualMouse>();
            if (instance_ != null) return instance_;
            var go = new GameObject(nameof(DebugVirtualMouse));
            DontDestroyOnLoad(go);
            return instance_ = go.AddComponent<DebugVirtualMouse>();
        }
    }

    [SerializeField] private float speed_ = 800f;

    private Vector3 position_;
    private Vector3 lastMousePosition_;
    private readonly bool[] held_ = new bool[2];
    private readonly bool[] down_ = new bool[2];
    private readonly bool[] up_ = new bool[2];

    public bool IsActive { get; private set; }

    public Vector3 MousePosition() => position_;

    public bool GetButtonDown(VitualMouseButton button) => IsActive && down_[(int)button];

    public bool GetButtonUp(VitualMouseButton button) => IsActive && up_[(int)button];

    void Update()
    {
        if (Input.mousePosition != lastMousePosition_)
        {
            lastMousePosition_ = Input.mousePosition;
            IsActive = false;
        }

        var pad = Gamepad.current;
        for (int i = 0; i < held_.Length; i++)
        {
            var button = pad == null ? null : i == (int)VitualMouseButton.Left ? pad.rightStickButton : pad.leftStickButton;
            var now = button != null && button.isPressed;
            down_[i] = now && !held_[i];
            up_[i] = !now && held_[i];
            held_[i] = now;
        }

        if (pad == null) return;
        var stick = pad.rightStick.ReadValue();
        if (stick.sqrMagnitude < 0.04f) return;
        if (!IsActive) position_ = new Vector3(Screen.width / 2f, Screen.height / 2f);
        IsActive = true;
        position_ += (Vector3)(stick * speed_ * Time.unscaledDeltaTime);
        position_.x = Mathf.Clamp(position_.x, 0f, Screen.width);
        position_.y = Mathf.Clamp(position_.y, 0f, Screen.height);
    }
}
