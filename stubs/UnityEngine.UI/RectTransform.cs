// Stand-in for Unity's RectTransform (UnityEngine.CoreModule): anchors, pivot, size, offsets and the rect worked out from the parent's rect.
using System;

namespace UnityEngine
{
    public sealed partial class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : default;
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                return pr.min + Mul(pr.size, a);
            }
        }

        /// <summary>The pivot's position relative to the anchor reference point; kept in localPosition.</summary>
        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorReference;
            set { var p = AnchorReference + value; m_LocalPosition = new Vector3(p.x, p.y, m_LocalPosition.z); }
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchorMin { get => m_AnchorMin; set => Keep(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Keep(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => Keep(() => m_Pivot = value); }
        /// <summary>Lower-left corner relative to the lower-left anchor; setting it keeps the upper-right corner.</summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - Mul(m_SizeDelta, m_Pivot);
            set { var d = value - offsetMin; m_SizeDelta -= d; anchoredPosition += Mul(d, Vector2.one - m_Pivot); }
        }
        /// <summary>Upper-right corner relative to the upper-right anchor; setting it keeps the lower-left corner.</summary>
        public Vector2 offsetMax
        {
            get => anchoredPosition + Mul(m_SizeDelta, Vector2.one - m_Pivot);
            set { var d = value - offsetMax; m_SizeDelta += d; anchoredPosition += Mul(d, m_Pivot); }
        }
        static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        void Keep(Action change) { var a = anchoredPosition; change(); anchoredPosition = a; }

        public Rect rect
        {
            get
            {
                var size = Mul(ParentRect.size, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-Mul(m_Pivot, size), size);
            }
        }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var d = m_SizeDelta;
            d[i] = size - ParentRect.size[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = d;
        }
    }
}
