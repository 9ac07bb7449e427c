// Debug panel for the main camera: its sliders and value labels edit the FOV, position and rotation, and presets can be stepped through.
using System;
using System.Collections.Generic;
using Quabetro.CameraSystem;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CameraAdjuster : MonoBehaviour
{
    public enum Status
    {
        Main,
        LoadNextPreset,
        LoadPrevPreset,
    }

    [Serializable]
    public class CameraInfo
    {
        public float FieldOfView = 60f;
        public Vector3 LocalPosition;
        public Vector3 LocalEulerAngles;
    }

    [SerializeField] private List<CameraInfo> presets_ = new List<CameraInfo>();
    [SerializeField] private GameObject ui_;

    private int presetIndex_ = -1;

    void Awake()
    {
        // The panel's sliders and buttons tell the behaviours beside them of a change or a click.
        foreach (var slider in GetComponentsInChildren<Slider>(true))
            foreach (var behaviour in slider.GetComponents<ISliderBehaviour>())
                slider.onValueChanged.AddListener(_ => behaviour.OnValueChanged(slider.gameObject));
        foreach (var button in GetComponentsInChildren<Button>(true))
            foreach (var behaviour in button.GetComponents<IButtonBehaviour>())
                button.onClick.AddListener(() => behaviour.OnClick(button.gameObject));
    }

    void Start()
    {
        var camera = Camera.main;
        if (camera == null) return;
        var current = new CameraInfo { FieldOfView = camera.fieldOfView, LocalPosition = camera.transform.localPosition, LocalEulerAngles = camera.transform.localEulerAngles };
        foreach (var preset in GetComponentsInChildren<ICameraAdjusterPreset>(true))
        {
            preset.SetDefault(current);
            preset.OnPresetChanged.Subscribe(apply).AddTo(this);
        }

        bind(camera);
    }

    public void ShowUi()
    {
        if (ui_ != null) ui_.SetActive(true);
        bind(Camera.main);
    }

    public void LoadNextPreset() => load(presetIndex_ + 1);

    public void LoadPrevPreset() => load(presetIndex_ - 1);

    private void load(int index)
    {
        if (presets_.Count == 0) return;
        presetIndex_ = (index % presets_.Count + presets_.Count) % presets_.Count;
        apply(presets_[presetIndex_]);
    }

    private void apply(CameraInfo info)
    {
        var camera = Camera.main;
        if (camera == null) return;
        camera.fieldOfView = info.FieldOfView;
        camera.transform.localPosition = info.LocalPosition;
        camera.transform.localEulerAngles = info.LocalEulerAngles;
        bind(camera);
    }

    /// <summary>
    /// Points every slider and value label at what it shows, the camera or the camera rig's driver, showing its current
    /// values.
    /// </summary>
    private void bind(Camera camera)
    {
        if (camera == null) return;
        foreach (var notifier in GetComponentsInChildren<IValueNotifier<Camera>>(true)) notifier.SetSource(camera);
        var driver = FindObjectOfType<CinemachineCameraDriver>();
        if (driver == null) return;
        foreach (var notifier in GetComponentsInChildren<IValueNotifier<CinemachineCameraDriver>>(true)) notifier.SetSource(driver);
    }
}
