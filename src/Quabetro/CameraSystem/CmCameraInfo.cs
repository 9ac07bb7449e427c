/*
 * Serializable bundle of settings for one Cinemachine virtual camera: type, follow and look-at
 * targets, blend, blend hint, rotation angle and far clip. Clone gives callers a copy they can
 * edit without touching the original.
 */
using Cinemachine;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.CameraSystem
{
    [System.Serializable]
    public class CmCameraInfo : ICloneable<CmCameraInfo>
    {
        [Label("カメラタイプ")]
        public CinemachineCameraTypes CMCameraType;

        [Label("追跡のターゲット")]
        public Transform FollowTarget;

        [Label("注目のターゲット")]
        public Transform LookAtTarget;

        [Label("カメラ遷移の設定")]
        public CinemachineBlendDefinition Blend;

        [Label("カメラ回転遷移の設定")]
        public CinemachineVirtualCameraBase.BlendHint BlendHint;

        [Label("カメラの回転アングル")]
        public float CameraRotation;

        [Label("カメラのFarClip")]
        public float CameraFarClip;

        /// <summary>
        /// MemberwiseClone is shallow. The clone shares the same Transform objects as the original,
        /// so changing a target's transform affects both.
        /// </summary>
        public CmCameraInfo Clone() => (CmCameraInfo)MemberwiseClone();
    }

}
