/*
 * Moves a Rigidbody character from the Horizontal and Vertical axes each physics step, using one
 * of three movement modes chosen by controllerType. Each mode reads the axes itself, flipping
 * their sign unless the matching inversion flag is set, and skips turning while Fire2 is held.
 * Type1 moves and turns the body kinematically and forwards Fire1 to a TestMotion on parentObject;
 * Type2 applies a force and Type3 edits velocity directly. The write-only properties let another
 * script configure these fields.
 */
using UnityEngine;

public class TestMotionJoypad : MonoBehaviour
{
    private Rigidbody rigidBody;
    private Animator animator;

    /// <summary>
    /// Set through ParentObject; Type1 reads its TestMotion component when Fire1 is pressed.
    /// </summary>
    private GameObject parentObject;
    [SerializeField] private bool inversionHorizontal;
    [SerializeField] private bool inversionVertical;
    [SerializeField] private ControllType controllerType;
    [SerializeField] private float walkSpeed = 4.0f;
    [SerializeField] private float turnSpeed = 720;

    [SerializeField] private bool isLockRotate;

    private void Start()
    {
        animator = GetComponent<Animator>();
        rigidBody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // 垂直軸、水平軸の取得
        var ver = inversionVertical ? Input.GetAxis("Vertical") : Input.GetAxis("Vertical") * -1.0f;
        var hor = inversionHorizontal ? Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal") * -1.0f;
        // Overwritten every step from Fire2, so a value set through IsLockRotate lasts only until
        // the next FixedUpdate.
        isLockRotate = Input.GetButton("Fire2");

        if (controllerType == ControllType.Type1)
        {
            this.FixedUpdateType1();
        }
        else if (controllerType == ControllType.Type2)
        {
            this.FixedUpdateType2();
        }
        else if (controllerType == ControllType.Type3)
        {
            this.FixedUpdateType3();
        }
    }

    private void FixedUpdateType1()
    {
        // 垂直軸、水平軸の取得
        var ver = inversionVertical ? Input.GetAxis("Vertical") : Input.GetAxis("Vertical") * -1.0f;
        var hor = inversionHorizontal ? Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal") * -1.0f;

        // 垂直軸、水平軸から方向を求める。
        Vector3 direction = new Vector3(hor, 0, ver).normalized;
        if (direction != Vector3.zero)
        {
            // キャラクターの回転方法を計算
            var toRotation = Quaternion.LookRotation(direction);
            // Time.deltaTime equals the fixed step inside FixedUpdate, so with turnSpeed 720 and a
            // 0.02 s step the facing turns at most 14.4 degrees per step, while walkSpeed 4 moves
            // 0.08 units.
            toRotation = Quaternion.RotateTowards(transform.rotation, toRotation, turnSpeed * Time.deltaTime);

            rigidBody.MovePosition(rigidBody.position + direction * walkSpeed * Time.fixedDeltaTime);
            if (isLockRotate == false)
            {
                rigidBody.MoveRotation(toRotation);
            }
        }

        // コントローラーのA（Unity InputManager 0 Joystick Button）なら
        if (Input.GetButtonDown("Fire1"))
        {
            TestMotion testMotion = parentObject.GetComponent<TestMotion>();
            if (testMotion)
            {
                testMotion.SetParam("PlayAnim");
            }
        }
    }

    // direction向きに回転してから移動する
    private void FixedUpdateType2()
    {
        // 垂直軸、水平軸の取得
        var ver = inversionVertical ? Input.GetAxis("Vertical") : Input.GetAxis("Vertical") * -1.0f;
        var hor = inversionHorizontal ? Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal") * -1.0f;

        Vector3 direction = new Vector3(hor, 0, ver);

        if (isLockRotate == false)
        {
            transform.LookAt(rigidBody.position + direction);
        }

        // Direction is not normalized here, so ClampMagnitude caps diagonal input at length 1. The
        // needed velocity change is clamped per axis to plus or minus walkSpeed with y zeroed so
        // gravity is untouched; e.g. walkSpeed 4, full right input and velocity x 1 gives a change
        // of 3.
        Vector3 targetVelocity = Vector3.ClampMagnitude(direction, 1.0f) * walkSpeed;
        targetVelocity -= rigidBody.velocity;
        targetVelocity = new Vector3(Mathf.Clamp(targetVelocity.x, -walkSpeed, walkSpeed), 0, Mathf.Clamp(targetVelocity.z, -walkSpeed, walkSpeed));
        // Mass times the change over fixedDeltaTime in ForceMode.Force delivers the whole velocity
        // change within one physics step.
        rigidBody.AddForce(rigidBody.mass * targetVelocity / Time.fixedDeltaTime, ForceMode.Force);
    }


    // direction向きに回転してから移動する
    private void FixedUpdateType3()
    {
        // 垂直軸、水平軸の取得
        var ver = inversionVertical ? Input.GetAxis("Vertical") : Input.GetAxis("Vertical") * -1.0f;
        var hor = inversionHorizontal ? Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal") * -1.0f;

        // 垂直軸、水平軸から方向を求める。
        Vector3 direction = new Vector3(hor, 0, ver).normalized;

        if (isLockRotate == false)
        {
            transform.LookAt(rigidBody.position + direction);
        }

        // Same clamped velocity change as Type2 but from a normalized direction, so any nonzero
        // input aims at full walkSpeed; it is added straight to velocity instead of as a force.
        Vector3 targetVelocity = Vector3.ClampMagnitude(direction, 1.0f) * walkSpeed;
        targetVelocity -= rigidBody.velocity;
        targetVelocity = new Vector3(Mathf.Clamp(targetVelocity.x, -walkSpeed, walkSpeed), 0, Mathf.Clamp(targetVelocity.z, -walkSpeed, walkSpeed));
        // This adds the clamped difference to the current velocity, and the zeroed y keeps
        // falling speed intact.
        rigidBody.velocity += targetVelocity;
    }

    public GameObject ParentObject
    {
        set => this.parentObject = value;
    }

    public bool InversionHorizontal
    {
        set => inversionHorizontal = value;
    }

    public bool InversionVertical
    {
        set => inversionVertical = value;
    }

    public ControllType ControllerType
    {
        set => controllerType = value ;
    }

    public float WalkSpeed
    {
        set => walkSpeed = value;
    }

    public float TurnSpeed
    {
        set => turnSpeed = value;
    }

    public bool IsLockRotate
    {
        set => isLockRotate = value;
    }

    public enum ControllType
    {
        Type1,
        Type2,
        Type3
    }
}
