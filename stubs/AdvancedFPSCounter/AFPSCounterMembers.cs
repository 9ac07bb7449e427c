// Stand-in for CodeStage's Advanced FPS Counter: the member that needs UnityEngine.FontStyle.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
    public partial class FPSCounterData
    {
        public FontStyle Style { get; set; } = FontStyle.Bold;
    }
}
