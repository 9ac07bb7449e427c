/*
 * Copies the field of view of the Source camera onto Self every LateUpdate, either directly or
 * smoothed with Lerp. Awake turns the copy on only when both cameras resolve. Running in
 * LateUpdate means Source's value for this frame is already settled.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.CameraSystem.Constraint
{
    public class CameraFovConstraint : MonoBehaviour
    {
        [Label("ソースカメラ")]
        public Camera Source;

        [Label("関連させて動かしたいカメラ")]
        public Camera Self;

        [Label("機能は動作中か?")]
        public bool IsActive = false;

        [Label("Lerpを利用するか")]
        public bool UseDumpping = false;

        [Label("Lerpの速度")]
        [ShowIf(nameof(UseDumpping))]
        [Range(0.1f,3.0f)]
        public float DumppingTime = 0.1f;

        public void Awake()
        {
            // On this early return, IsActive keeps its serialized value, so LateUpdate still runs
            // if it was ticked in the inspector.
            if (Source.IsNull())
            {
                Logger.LogWarning($"{this.gameObject} はFovを同期したいカメラが設定されていませんでした! ");
                return;
            }
            
            if (Self.IsNull())
            {
                // Self falls back to a Camera on this GameObject when none was assigned.
                Self = this.GetComponent<Camera>();
            }
            
            if (Self.IsNull())
            {
                Logger.LogWarning($"{this.gameObject} は自身がカメラではなかったか? またはSelfの指定が忘れましたか? ");
                return;
            }

            IsActive = true;
        }

        public void LateUpdate()
        {
            if (!IsActive)
            {
                return;
            }

            if (UseDumpping)
            {
                // The Lerp factor is a fixed fraction per frame and does not depend on elapsed
                // time. With 0.1, going from 30 toward 60 gives 33, then 35.7, and so on.
                // Mathf.Lerp clamps its factor to 1, so any setting from 1 to 3 snaps at once.
                Self.fieldOfView = Mathf.Lerp(Self.fieldOfView, Source.fieldOfView , DumppingTime);
                return;
            }
            
            Self.fieldOfView = Source.fieldOfView;
        }
    }
}
