// Stand-in for HC.Debug's ColliderVisualizer (draws a collider's shape and a label in play mode); nothing is drawn here, the component keeps its settings and visibility.
using UnityEngine;

namespace HC.Debug
{
    public partial class ColliderVisualizer : MonoBehaviour
    {
        public enum VisualizerColorType { Red }

        public VisualizerColorType ColorType { get; private set; }
        public string Message { get; private set; }
        public int FontSize { get; private set; }
        public bool IsVisible { get; private set; } = true;

        public void Visible() => IsVisible = true;
        public void Invisible() => IsVisible = false;
    }
}
