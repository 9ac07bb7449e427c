// Stand-in for CodeStage's Advanced FPS Counter (AFPSCounter and its counters); it measures frames per second on the engine loop and draws no labels.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public enum OperationMode { Disabled, Background, Normal }

    public class AFPSCounter : MonoBehaviour
    {
        public static AFPSCounter Instance { get; private set; }

        public FPSCounterData fpsCounter = new FPSCounterData();
        /// <summary>
        /// The memory and device counters here hold only Enabled and measure nothing, while the
        /// library's counters report memory use and device details.
        /// </summary>
        public MemoryCounterData memoryCounter = new MemoryCounterData();
        public DeviceInfoCounterData deviceInfoCounter = new DeviceInfoCounterData();
        public int FontSize { get; set; } = 14;
        public bool AutoScale { get; set; }
        public OperationMode OperationMode { get; set; } = OperationMode.Normal;

        public static AFPSCounter AddToScene(bool keepAlive = true)
        {
            if (Instance != null) return Instance;
            var go = new GameObject("Advanced FPS Counter");
            if (keepAlive) DontDestroyOnLoad(go);
            return go.AddComponent<AFPSCounter>();
        }

        void Awake() { if (Instance == null) Instance = this; }
        void OnDestroy() { if (Instance == this) Instance = null; }

        void Update()
        {
            // Background and Normal act alike here, as nothing is drawn; in the library,
            // Background keeps counting with the labels hidden.
            if (OperationMode != OperationMode.Disabled && fpsCounter.Enabled) fpsCounter.AddFrame(Time.unscaledDeltaTime);
        }
    }

    public class BaseCounterData
    {
        public bool Enabled { get; set; } = true;
    }

    public class MemoryCounterData : BaseCounterData { }

    public class DeviceInfoCounterData : BaseCounterData { public DeviceInfoCounterData() { Enabled = false; } }

    /// <summary>Every UpdateInterval seconds LastValue becomes the frames counted over that time; the average and min/max run over those samples.</summary>
    public partial class FPSCounterData : BaseCounterData
    {
        public float UpdateInterval { get; set; } = 0.5f;
        public Labels.LabelAnchor Anchor { get; set; } = Labels.LabelAnchor.UpperLeft;
        public bool MinMax { get; set; } = true;
        public float LastValue { get; private set; }
        public float LastAverageValue { get; private set; }
        public float LastMinimumValue { get; private set; } = -1f;
        public float LastMaximumValue { get; private set; } = -1f;
        int m_Frames, m_Samples;
        float m_Time;

        internal void AddFrame(float delta)
        {
            m_Frames++;
            m_Time += delta;
            if (m_Time >= UpdateInterval) Sample();
        }

        /// <summary>Takes the sample of the frames counted so far now, without waiting for the interval.</summary>
        public void Refresh() { if (m_Frames > 0 && m_Time > 0f) Sample(); }

        void Sample()
        {
            LastValue = m_Frames / m_Time;
            m_Frames = 0; m_Time = 0f;
            LastAverageValue += (LastValue - LastAverageValue) / ++m_Samples;
            if (LastMinimumValue < 0f || LastValue < LastMinimumValue) LastMinimumValue = LastValue;
            if (LastValue > LastMaximumValue) LastMaximumValue = LastValue;
        }

        public void ResetAverage() { LastAverageValue = 0f; m_Samples = 0; }
        public void ResetMinMax() { LastMinimumValue = -1f; LastMaximumValue = -1f; }
    }
}

namespace CodeStage.AdvancedFPSCounter.Labels
{
    public enum LabelAnchor { UpperLeft, UpperRight, LowerLeft, LowerRight, UpperCenter, LowerCenter }
}
