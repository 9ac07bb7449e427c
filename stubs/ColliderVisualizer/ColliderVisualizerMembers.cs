// Stand-in for HC.Debug's ColliderVisualizer: the member that needs UnityEngine.Collider.
using UnityEngine;

namespace HC.Debug
{
    public partial class ColliderVisualizer
    {
        public Collider Collider { get; private set; }

        public void Initialize(VisualizerColorType color, string message, int fontSize, Collider collider)
        {
            ColorType = color; Message = message; FontSize = fontSize; Collider = collider;
        }
    }
}
