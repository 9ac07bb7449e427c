// Stand-in for Unity's Canvas, CanvasGroup and RenderMode (UnityEngine.UIModule) and uGUI's CanvasScaler and GraphicRaycaster.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    /// <summary>A root screen-space canvas covers the screen: its RectTransform is sized to Screen / scaleFactor and scaled by scaleFactor, so its world space is screen pixels.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [NonSerialized] internal float m_ScaleFactor = 1f;
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get => m_RenderMode; set { m_RenderMode = value; Fit(); } }

        internal override void OnEnableInternal() { base.OnEnableInternal(); Fit(); }
        internal void Fit()
        {
            if (m_GameObject == null || m_RenderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            if (transform.parent != null && transform.parent.GetComponentInParent<Canvas>() != null) return;
            rt.m_AnchorMin = rt.m_AnchorMax = Vector2.zero;
            rt.m_Pivot = new Vector2(0.5f, 0.5f);
            rt.m_SizeDelta = new Vector2(Screen.width, Screen.height) / m_ScaleFactor;
            rt.m_LocalPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            rt.m_LocalRotation = Quaternion.identity;
            rt.m_LocalScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
        }
    }

    /// <summary>Its interactable and blocksRaycasts combine with those of enclosing groups (up to one that ignores parent groups); alpha is kept for the game to read.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }

        /// <summary>False if an enabled group on <paramref name="t"/> or above fails <paramref name="test"/>.</summary>
        internal static bool Allows(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!test(g)) return false;
                    if (g.m_IgnoreParentGroups) return true;
                }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>ScaleWithScreenSize sets the canvas's scale factor to Screen.width / referenceResolution.x (match width).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set { m_UiScaleMode = value; Handle(); } }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set { m_ReferenceResolution = value; Handle(); } }

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !isActiveAndEnabled) return;
            canvas.m_ScaleFactor = m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0 ? Screen.width / m_ReferenceResolution.x : 1f;
            canvas.Fit();
        }
    }

    /// <summary>
    /// Hits the raycast-target graphics of its canvas under the pointer that face it: a screen-space canvas (overlay or
    /// camera) is laid out in screen pixels; a world-space one is seen through the main camera (the pointer's ray meets each
    /// graphic's plane), its hits behind those of screen overlays and ranked by their distance.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override int sortOrderPriority => GetComponent<Canvas>() is { renderMode: RenderMode.ScreenSpaceOverlay } c ? c.sortingOrder : int.MinValue;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            var camera = canvas != null && canvas.renderMode == RenderMode.WorldSpace ? Camera.main : null;
            if (canvas == null || canvas.renderMode == RenderMode.WorldSpace && camera == null) return;
            var ray = camera != null ? camera.ScreenPointToRay(eventData.position) : new Ray((Vector3)eventData.position + Vector3.back, Vector3.forward);
            int depth = 0;
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                depth++;
                if (!g.raycastTarget || !g.IsActive() || g.GetComponentInParent<Canvas>() != canvas) continue;
                if (!CanvasGroup.Allows(g.transform, x => x.blocksRaycasts)) continue;
                var normal = g.transform.rotation * Vector3.forward;
                var facing = Vector3.Dot(ray.direction, normal);
                if (facing <= 0f) continue;
                var distance = Vector3.Dot(g.transform.position - ray.origin, normal) / facing;
                if (!g.rectTransform.rect.Contains(g.rectTransform.InverseTransformPoint(ray.GetPoint(distance)))) continue;
                resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = depth, sortingOrder = canvas.sortingOrder, distance = camera != null ? distance : 0f });
            }
        }
    }
}
