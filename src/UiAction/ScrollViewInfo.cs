// The scroll view that ScrollViewPositionChecker keeps the focused element visible in.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UiAction
{
    [Serializable]
    public class ScrollViewInfo
    {
        public ScrollRect TargetScrollRect;

        /// <summary>
        /// Elements kept in view between the selected one and the edge of the viewport.
        /// </summary>
        public int PaddingChildCount;

        /// <summary>
        /// One element of the content; every element is taken to be this high.
        /// </summary>
        public RectTransform ContentChildRectTransform;

        public ScrollViewPositionChecker.ScrollFocusType FocusType;
    }
}
