/*
 * Drives a free-look debug camera through a CinemachineCameraDriver, polling keyboard, mouse and a
 * second gamepad with per-frame Unity input calls. CheckIsDebugMode is the entry point: a toggle
 * press enters or exits the mode, and while the mode is active it clears the driver's follow and
 * look-at targets and then applies mouse, keyboard and gamepad input. Entering caches the current
 * camera in debugCameraInfo_, copies its position, rotation and field of view onto the
 * DebugFreeLook camera and adds the camera to any FadeObjectCollector; exiting reactivates the
 * cached camera type and removes it again. Movement and rotation are scaled by a speed, a boost
 * step and Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Cinemachine;
using UniRx.Triggers;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup;
using NaughtyAttributes;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// デバッグカメラ周りの処理（デバッグカメラ用に操作したり座標や回転の初期化に使う）
    /// </summary>
    public class CinemachineCameraDebug
    {
        private CinemachineCameraDriver driver_ = null;
        /// <summary>デバッグキーキーの状態を操作しているかを管理</summary>
        [field: SerializeField] 
        public bool IsDebugKeyDown { get; private set; } = false;

        /// <summary>
        /// Snapshot of the camera that was active before entering debug mode; ExitDebugCameraMode
        /// switches back to its CMCameraType.
        /// </summary>
        [SerializeField, Label("デバッグカメラを再生する際のカメラデータキャッシュ")]
        private CmCameraInfo debugCameraInfo_ = new CmCameraInfo {CMCameraType = CinemachineCameraTypes.Default, FollowTarget = default, LookAtTarget = default, BlendHint = CinemachineVirtualCameraBase.BlendHint.None };

        [Label("デバッグカメラモードの切り替えInput Key")]
        public KeyCode ActivateDebugCameraModeKey = KeyCode.C;
        [Label("デバッグカメラのカメラ移動速度")]
        public float DebugCameraMoveSpeed = 45f;
        [Label("デバッグカメラのカメラ回転速度")]
        public float DebugCameraRotateSpeed = 90f;
        [Label("デバッグカメラのカメラズームイン/アウト速度")]
        public float DebugCameraZoomSpeed = 20f;

        /// <summary>
        /// Multipliers cycled by ChangeCameraBoostSpeed; the toggle inputs in CheckIsDebugMode
        /// replace this array, so these values hold only until the first toggle press.
        /// </summary>
        private float[] debugCameraBoostSpeedSteps_ = { 0.1f, 1f, 10f };
        /// <summary>
        /// Starts at index 1, the 1x step, and exiting resets it there.
        /// </summary>
        private int debugCameraBoostSpeedIndex_ = 1;

        public CinemachineCameraDebug(CinemachineCameraDriver driver)
        {
            driver_ = driver;
        }

        /// <summary>
        /// The mode is not a flag of its own: it is true exactly while the driver's current camera
        /// type is DebugFreeLook, so a camera switch made elsewhere also changes it.
        /// </summary>
        public bool IsDebugMode => driver_.CurrentCMCameraInfo.CMCameraType == CinemachineCameraTypes.DebugFreeLook;
        public float DebugCameraBoostSpeed => debugCameraBoostSpeedSteps_[debugCameraBoostSpeedIndex_];


        /// <summary>
        /// 任意のゲームパッド入力された値を拾う
        /// </summary>
        public int DebugGamePadIndex => 1;

        /// <summary>
        /// デバッグモードがTrueの場合はデバッグカメラへ操作を移行する
        /// </summary>
        public void CheckIsDebugMode()
        {
            // Reset on each call so the flag means a toggle was pressed this frame, not that a key
            // is held.
            IsDebugKeyDown = false;
            if (Input.GetKeyDown(ActivateDebugCameraModeKey))
            {
                // The keyboard toggle sets the top boost to 10x; the index is kept, so a boost
                // chosen earlier maps onto the new array.
                IsDebugKeyDown = true;
                debugCameraBoostSpeedSteps_ = new float[] { 0.5f, 1f, 10f };
            }
            else if (Gamepad.all.Count() - 1 >= DebugGamePadIndex && Gamepad.all[DebugGamePadIndex].startButton.wasPressedThisFrame)
            {
                // Reached only with at least two gamepads connected, since index 1 is the second
                // pad; its start button toggles the mode with a 5x top boost.
                IsDebugKeyDown = true;
                debugCameraBoostSpeedSteps_ = new float[] { 0.5f, 1f, 5f };
            }

            if (IsDebugKeyDown && IsDebugMode)
            {
                // The camera's transform is removed from the collector's sub-bounds before
                // ExitDebugCameraMode switches cameras.
                var fadeObjectCollector = Object.FindObjectOfType<FadeObjectCollector>();
                fadeObjectCollector?.RemovePointFromSubBounds(driver_.CurrentCMCamera.transform);
                ExitDebugCameraMode();
            }
            else if (IsDebugKeyDown && !IsDebugMode)
            {
                EnterDebugCameraMode();
            }
            else if (IsDebugMode)
            {
                // Targets are cleared on every frame of debug mode, before any input moves the
                // camera.
                driver_.ClearCameraFollowTarget();
                driver_.ClearCameraLookAtTarget();
                checkDebugMouseInput();
                checkDebugKeyboardInput();
            }
            else
            {

            }
            return;

        }

        /// <summary>
        /// デバッグカメラモードに入る
        /// </summary>
        public void EnterDebugCameraMode()
        {
            IsDebugKeyDown = true;
            // Does nothing if already in debug mode, so repeated calls keep the first cache.
            if (!IsDebugMode)
            {
                enterToDebugCamera();
                var fadeObjectCollector = Object.FindObjectOfType<FadeObjectCollector>();
                fadeObjectCollector?.AddNewPointToSubBounds(driver_.CurrentCMCamera.transform);
            }
        }

        /// <summary>
        /// デバッグカメラモードを抜ける
        /// </summary>
        public void ExitDebugCameraMode()
        {
            // Only the camera type is restored from the cache; the debug camera object is
            // deactivated before the cached one is activated.
            driver_.CurrentCMCamera.VirtualCameraGameObject.SetActive(false);

            driver_.CurrentCMCameraInfo.CMCameraType = debugCameraInfo_.CMCameraType;
            driver_.CurrentCMCamera = driver_.allCmCameraDic_[debugCameraInfo_.CMCameraType];
            driver_.CurrentCMCamera.VirtualCameraGameObject.SetActive(true);

            debugCameraBoostSpeedIndex_ = 1;
        }

        /// <summary>
        /// デバッグカメラに移行する
        /// </summary>
        private void enterToDebugCamera()
        {
            // デバッグ以前のカメラ設定を保存する
            driver_.CreateCameraInfoCache(ref debugCameraInfo_);

            var debugPlayerCMType = CinemachineCameraTypes.DebugFreeLook;

            if (driver_.CurrentCMCameraInfo.CMCameraType == debugPlayerCMType && driver_.IsInited)
                return;

            if (driver_.HasCameraKeyInCmCameraDic(debugPlayerCMType))
            {
                driver_.CurrentCMCamera.VirtualCameraGameObject.SetActive(false);

                driver_.CurrentCMCameraInfo.CMCameraType = debugPlayerCMType;
                driver_.CurrentCMCamera = driver_.allCmCameraDic_[debugPlayerCMType];

                // debugCameraInfo_ was filled before CurrentCMCameraInfo changed, so this is the
                // camera being left; its pose is copied so the debug view starts where the
                // previous view was.
                CinemachineVirtualCameraBase currentCMCamera = driver_.allCmCameraDic_[debugCameraInfo_.CMCameraType];
                driver_.SetCameraPosition(currentCMCamera.transform.position);
                driver_.SetCameraRotation(currentCMCamera.transform.rotation);

                driver_.ResetOrbitalTransposer(true);

                // CameraのFovも同期させたいので処理を追加する
                CinemachineVirtualCamera debugCamera = driver_.CurrentCMCamera.GetComponent<CinemachineVirtualCamera>();

                // Field of view is copied only if the previous camera has a
                // CinemachineVirtualCamera component; otherwise the debug camera keeps its own
                // lens.
                if (currentCMCamera.TryGetComponent(out CinemachineVirtualCamera currentVirtalCamera))
                {
                    debugCamera.m_Lens.FieldOfView = currentVirtalCamera.m_Lens.FieldOfView;
                }

                driver_.SetCameraFollowOffset(currentCMCamera, driver_.CurrentCMCamera);

                driver_.CurrentCMCamera.VirtualCameraGameObject.SetActive(true);

                driver_.BindFollower(driver_.CurrentCMCameraInfo.FollowTarget, true);
                driver_.BindLookAt(driver_.CurrentCMCameraInfo.LookAtTarget, true);

                driver_.CurrentCameraFollowOffset = driver_.UpdateCameraFollowOffset();

                if (currentCMCamera.TryGetComponent(out CinemachineCameraOffset offset))
                {
                    driver_.SetCameraPositionOffset(-offset.m_Offset);
                }
            }
            else
            {
                // Without a registered DebugFreeLook camera nothing switches, so IsDebugMode stays
                // false and only a warning is logged.
                driver_.LogHelper.LogWarning(CinemachineCameraErrorMessageHelper.MsgTexts.NotFoundTargetCameraType, debugPlayerCMType);
            }

        }

        private void checkDebugMouseInput()
        {
            var mouseDelta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

            // 方向の移動
            if (Input.GetMouseButton(0))
            {
                // The left button dollies along local Z by the raw mouse Y delta, with no speed,
                // boost or deltaTime scaling; the middle button pans and the right button rotates,
                // both scaled inside the Debug helpers.
                driver_.MoveCamera(new Vector3(0f, 0f, mouseDelta.y), Space.Self);
            }
            else if (Input.GetMouseButton(2))
            {
                DebugCameraMove(mouseDelta);
            }

            // マウスにて回転
            if (Input.GetMouseButton(1))
            {
                DebugCameraRotation(mouseDelta);
            }

            // マウスホイールによる拡大
            var mouseWheelDelta = Input.GetAxis("Mouse ScrollWheel");

            // Only the wheel's sign is used: any scroll becomes ±30. Example: scrolling up with
            // boost 1 and deltaTime 0.02 gives 30 × 1 × 0.02 = 0.6; with no scroll the driver
            // still receives 0.
            if (mouseWheelDelta > 0f)
            {
                mouseWheelDelta = 30f;
            }
            else if (mouseWheelDelta < 0f)
            {
                mouseWheelDelta = -30f;
            }

            driver_.ChangeCameraFOV(mouseWheelDelta * DebugCameraBoostSpeed * Time.deltaTime);
        }

        private void checkDebugKeyboardInput()
        {
            // Example with boost 1 and deltaTime 0.02: fovDelta is 0.5 × 20 × 0.02 = 0.2,
            // moveDelta is 0.1 × 45 × 0.02 = 0.09, and rotationDelta is 0.1 × 90 × 0.02 = 0.18.
            float fovDelta = 0.5f * DebugCameraZoomSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            float moveDelta = 0.1f * DebugCameraMoveSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            float rotationDelta = 0.1f * DebugCameraRotateSpeed * DebugCameraBoostSpeed * Time.deltaTime;

            // The else-if chain acts on only one key per frame, in this order of priority; Keypad8
            // and Keypad2 move forward and back by fovDelta rather than moveDelta.
            if (Input.GetKey(KeyCode.Keypad8))
            {
                driver_.MoveCamera(new Vector3(0f, 0f, fovDelta), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad2))
            {
                driver_.MoveCamera(new Vector3(0f, 0f, -fovDelta), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad6))
            {
                driver_.MoveCamera(new Vector3(moveDelta, 0f, 0f), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad4))
            {
                driver_.MoveCamera(new Vector3(-moveDelta, 0f, 0f), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad7))
            {
                driver_.MoveCamera(new Vector3(0f, moveDelta, 0f), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad9))
            {
                driver_.MoveCamera(new Vector3(0f, -moveDelta, 0f), Space.Self);
            }
            else if (Input.GetKey(KeyCode.Keypad1))
            {
                driver_.ChangeCameraFOV(fovDelta);
            }
            else if (Input.GetKey(KeyCode.Keypad3))
            {
                driver_.ChangeCameraFOV(-fovDelta);
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                driver_.RotateCamera(Vector3.up, -rotationDelta, Space.Self);
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                driver_.RotateCamera(Vector3.up, rotationDelta, Space.Self);
            }
            else if (Input.GetKey(KeyCode.UpArrow))
            {
                driver_.RotateCamera(Vector3.right, -rotationDelta, Space.Self);
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                driver_.RotateCamera(Vector3.right, rotationDelta, Space.Self);
            }
            else if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                // GetKeyDown is true only on the frame the key goes down, so each press advances
                // the boost one step.
                ChangeCameraBoostSpeed();
            }

            // Gamepad input needs the second pad; with fewer than two pads connected, only
            // keyboard input applies.
            if (Gamepad.all.Count() - 1 < DebugGamePadIndex)
            {
                return;
            }
            var leftStick = new Vector2(Gamepad.all[DebugGamePadIndex].leftStick.x.ReadValue(), Gamepad.all[DebugGamePadIndex].leftStick.y.ReadValue());
            var rightStick = new Vector2(Gamepad.all[DebugGamePadIndex].rightStick.x.ReadValue(), Gamepad.all[DebugGamePadIndex].rightStick.y.ReadValue());
            var dPad = new Vector2(Gamepad.all[DebugGamePadIndex].dpad.x.ReadValue(), Gamepad.all[DebugGamePadIndex].dpad.y.ReadValue());

            // The left stick dollies by its Y value only, unscaled; the D-pad pans and the right
            // stick rotates only when the inputs before them are idle, and the left shoulder
            // changes boost only when no stick or D-pad is held.
            if (leftStick.sqrMagnitude > 0)
            {
                driver_.MoveCamera(new Vector3(0f, 0f, leftStick.y), Space.Self);
            }
            else if (dPad.sqrMagnitude > 0)
            {
                DebugCameraMove(dPad);
            }
            else if (rightStick.sqrMagnitude > 0)
            {
                DebugCameraRotation(rightStick);
            }
            else if (Gamepad.all[DebugGamePadIndex].leftShoulder.wasPressedThisFrame)
            {
                ChangeCameraBoostSpeed();
            }
            else if (Gamepad.all[DebugGamePadIndex].rightShoulder.isPressed && rightStick.sqrMagnitude > 0)
            {
                DebugCameraMove(rightStick);
                DebugCameraRotation(rightStick);
            }

        }

        /// <summary>
        /// デバッグ用のカメラ回転入力処理
        /// </summary>
        /// <param name="value"></param>
        public void DebugCameraRotation(Vector2 value)
        {
            // Example: value.x 1, speed 90, boost 1 and deltaTime 0.02 give 1.8 degrees of yaw
            // this frame.
            float deltaX = value.x * DebugCameraRotateSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            float deltaY = value.y * DebugCameraRotateSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            // Yaw turns about world up while pitch turns about the camera's own right axis, which
            // keeps the horizon level; the Y input is negated before use.
            driver_.RotateCamera(Vector3.up, deltaX, Space.World);
            driver_.RotateCamera(Vector3.right, -deltaY, Space.Self);
        }

        /// <summary>
        /// デバッグ用のカメラ移動入力処理
        /// </summary>
        /// <param name="value"></param>
        public void DebugCameraMove(Vector2 value)
        {
            // Both axes are negated, so the camera moves opposite to the input on local X and Y.
            // Example: value (1, 0), speed 45, boost 1 and deltaTime 0.02 move −0.9 on local X.
            float deltaX = -value.x * DebugCameraMoveSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            float deltaY = -value.y * DebugCameraMoveSpeed * DebugCameraBoostSpeed * Time.deltaTime;
            driver_.MoveCamera(new Vector3(deltaX, deltaY, 0f), Space.Self);
        }

        /// <summary>
        /// デバッグ用のカメラズーム入力処理
        /// </summary>
        /// <param name="value"></param>
        public void DebugCameraZoom(float value)
        {
            // Unlike the other helpers, this is not multiplied by Time.deltaTime, so value acts as
            // a distance step rather than a rate.
            float delta = value * DebugCameraZoomSpeed * DebugCameraBoostSpeed;
            driver_.MoveCamera(new Vector3(0f, 0f, delta), Space.Self);
        }

        public void ChangeCameraBoostSpeed()
        {
            // Cycles the index 1 → 2 → 0 → 1; with the default steps this gives 1x, 10x, 0.1x and
            // back to 1x.
            debugCameraBoostSpeedIndex_ += 1;
            if (debugCameraBoostSpeedIndex_ >= debugCameraBoostSpeedSteps_.Length)
            {
                debugCameraBoostSpeedIndex_ = 0;
            }
        }
    }
}
