// Stand-in for uGUI's graphics (UnityEngine.UI: Graphic, MaskableGraphic, Image, Text, VertexHelper, UIVertex, CanvasUpdate).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;
        public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    /// <summary>The mesh a graphic builds in OnPopulateMesh: vertices and triangle indices.</summary>
    public class VertexHelper
    {
        internal readonly List<UIVertex> m_Verts = new List<UIVertex>();
        internal readonly List<int> m_Indices = new List<int>();
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int s = m_Verts.Count;
            for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
            m_Indices.AddRange(new[] { s, s + 1, s + 2, s + 2, s + 3, s });
        }
    }

    /// <summary>A dirty graphic (enabled, or colour/sprite/text changed) rebuilds its mesh with OnPopulateMesh at the end of the frame, as Unity does before rendering.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
        static IDisposable s_Hook;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [NonSerialized] VertexHelper m_Mesh;

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetAllDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetAllDirty()
        {
            s_Dirty.Add(this);
            s_Hook ??= EngineLoop.Subscribe(EnginePhase.PostLateUpdate, () =>
            {
                var list = new List<Graphic>(s_Dirty);
                s_Dirty.Clear();
                foreach (var g in list) if (g != null && g.IsActive()) g.Rebuild(CanvasUpdate.PreRender);
            });
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            m_Mesh ??= new VertexHelper();
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
        }

        /// <summary>Default mesh: one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : default;
            vh.Clear();
            var q = new UIVertex[4];
            var corners = new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) };
            var uvs = new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
            for (int i = 0; i < 4; i++) q[i] = new UIVertex { position = corners[i], color = color, uv0 = uvs[i] };
            vh.AddUIVertexQuad(q);
        }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        protected override void OnDisable() { s_Dirty.Remove(this); base.OnDisable(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        /// <summary>Shown instead of sprite while set; reads back sprite when none is set.</summary>
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get => m_Type; set { m_Type = value; SetAllDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetAllDirty(); } }
        /// <summary>Unity sizes the rect to the sprite's pixel size; the sprite's size is not known to this stand-in, so the size stays.</summary>
        public void SetNativeSize() => SetAllDirty();
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetAllDirty(); } }
        public Font font { get => m_Font; set { m_Font = value; SetAllDirty(); } }
    }
}
