// Places a TargetIndicator for every tracked target each frame.
using System.Collections.Generic;
using UnityEngine;

namespace StandardAssets.Vendor.OffScreenTargetIndicator
{
    public class UIController : MonoBehaviour
    {
        [SerializeField] private TargetIndicator indicatorTemplate_;

        /// <summary>
        /// A destroyed indicator stays in this public list; LateUpdate only skips it.
        /// </summary>
        public List<TargetIndicator> targetIndicators = new List<TargetIndicator>();

        public Camera MainCamera { get; set; }

        private Vector2 screenSize_;

        /// <summary>
        /// The size is read once here. After a screen change, ResizeIndicators must be called, or
        /// positions use the old size.
        /// </summary>
        void Awake() => ResizeIndicators();

        public TargetIndicator AddTargetIndicator(GameObject target, Sprite icon)
        {
            var indicator = Instantiate(indicatorTemplate_, transform, false);
            indicator.SetTarget(target, icon);
            targetIndicators.Add(indicator);
            return indicator;
        }

        /// <summary>
        /// Takes the screen size again, after it has changed.
        /// </summary>
        public void ResizeIndicators() => screenSize_ = new Vector2(Screen.width, Screen.height);

        /// <summary>
        /// LateUpdate runs after every Update of the frame, so indicators use the targets' final
        /// positions for that frame.
        /// </summary>
        void LateUpdate()
        {
            // Nothing is placed until other code sets MainCamera.
            if (MainCamera == null) return;
            foreach (var indicator in targetIndicators)
            {
                if (indicator != null) indicator.UpdatePosition(MainCamera, screenSize_);
            }
        }
    }
}
