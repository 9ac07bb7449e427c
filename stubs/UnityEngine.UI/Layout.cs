// Stand-in for uGUI's layout (UnityEngine.UI: LayoutGroup, HorizontalOrVerticalLayoutGroup, VerticalLayoutGroup, HorizontalLayoutGroup, GridLayoutGroup, LayoutRebuilder).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Places its active children from the upper left, keeping their sizes (grid: cell size); at the end of each frame and by LayoutRebuilder.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        static readonly List<LayoutGroup> s_Active = new List<LayoutGroup>();
        static IDisposable s_Hook;
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }

        internal List<RectTransform> Children() =>
            Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i) as RectTransform)
                .Where(c => c != null && c.gameObject.activeInHierarchy).ToList();
        internal abstract void SetLayout();

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Active.Add(this);
            s_Hook ??= EngineLoop.Subscribe(EnginePhase.PostLateUpdate, () => { foreach (var g in s_Active.ToArray()) if (g) g.SetLayout(); });
        }
        protected override void OnDisable() { s_Active.Remove(this); base.OnDisable(); }

        internal static void Place(RectTransform child, float left, float top, Vector2 size)
        {
            var p = child.m_Pivot;
            child.m_AnchorMin = child.m_AnchorMax = new Vector2(0f, 1f);
            child.m_SizeDelta = size;
            child.anchoredPosition = new Vector2(left + size.x * p.x, -(top + size.y * (1f - p.y)));
        }
    }

    /// <summary>Places its children one after another along its axis (vertical: top to bottom; horizontal: left to right), spacing apart.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        internal abstract bool Vertical { get; }
        internal override void SetLayout()
        {
            float along = 0f;
            foreach (var c in Children())
            {
                var size = c.rect.size;
                Place(c, m_Padding.left + (Vertical ? 0f : along), m_Padding.top + (Vertical ? along : 0f), size);
                along += (Vertical ? size.y : size.x) + m_Spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override bool Vertical => true; }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override bool Vertical => false; }

    /// <summary>Fills rows from the upper left with as many columns as fit the width.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f), m_Spacing;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        internal override void SetLayout()
        {
            var children = Children();
            var width = ((RectTransform)transform).rect.width;
            int columns = Math.Max(1, Mathf.FloorToInt((width - m_Padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
            for (int i = 0; i < children.Count; i++)
                Place(children[i], m_Padding.left + i % columns * (m_CellSize.x + m_Spacing.x), m_Padding.top + i / columns * (m_CellSize.y + m_Spacing.y), m_CellSize);
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the layout groups under <paramref name="layoutRoot"/> now, innermost first.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (var g in layoutRoot.GetComponentsInChildren<LayoutGroup>().Reverse()) g.SetLayout();
        }
    }
}
