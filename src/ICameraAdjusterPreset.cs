/*
 * Preset source that publishes camera info changes and accepts a default.
 */
using System;
using UnityEngine;

public interface ICameraAdjusterPreset
{
    IObservable<CameraAdjuster.CameraInfo> OnPresetChanged { get; }
    void SetDefault(CameraAdjuster.CameraInfo info);
}
