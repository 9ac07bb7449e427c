/*
 * Serializable pairing of a Cinemachine camera type with its blend definition and blend hint.
 */
using System;
using Cinemachine;
using Quabetro.CameraSystem;
using UnityEngine;

[Serializable]
public class CMCameraBlend
{
    public CinemachineCameraTypes CMCameraType;
    public CinemachineBlendDefinition Blend;
    public CinemachineVirtualCameraBase.BlendHint BlendHint;
}
