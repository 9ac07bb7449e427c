/*
 * Extension helpers for UI components: sizing and positioning rect transforms, setting a graphic's
 * colour or alpha and an image's sprite, and showing or hiding a canvas group through its alpha,
 * interactable and blocksRaycasts flags. Apart from RectTransform(), each helper uses its
 * component without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class UnityExtensions
{
    // ---- rect transforms ----

    public static RectTransform RectTransform(this Component c) => c as RectTransform ?? (c != null ? c.GetComponent<RectTransform>() : null);

    /// <summary>
    /// Stretches the rect over its parent's rect (anchors 0..1, no offsets).
    /// </summary>
    public static void FitParent(this RectTransform t)
    {
        t.anchorMin = Vector2.zero;
        t.anchorMax = Vector2.one;
        // With anchors spanning the parent, zero offsets put each edge on the parent's edge, so a
        // 300x200 parent gives a 300x200 rect.
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Width of the rect, whatever its anchors.
    /// </summary>
    public static void SetSizeX(this RectTransform t, float width) => t.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, width);

    /// <summary>
    /// Keeps the anchors and moves the offsets about the pivot, so rect.height afterwards reads
    /// height even with stretched anchors.
    /// </summary>
    public static void SetSizeY(this RectTransform t, float height) => t.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, height);

    public static void SetSize(this RectTransform t, float width, float height)
    {
        t.SetSizeX(width);
        t.SetSizeY(height);
    }

    public static void SetWidth(this RectTransform t, float width) => t.SetSizeX(width);

    public static void SetHeight(this RectTransform t, float height) => t.SetSizeY(height);

    /// <summary>
    /// This is the computed size, which differs from sizeDelta.y when the anchors stretch.
    /// </summary>
    public static float GetHeight(this RectTransform t) => t.rect.height;

    public static void SetAnchoredPosition(this RectTransform t, Vector2 p) => t.anchoredPosition = p;

    /// <summary>
    /// anchoredPosition is a struct, so the other axis is read back and kept in the new value.
    /// </summary>
    public static void SetAnchoredPositionX(this RectTransform t, float x) => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y);

    public static void SetAnchoredPositionY(this RectTransform t, float y) => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y);

    // ---- graphics ----

    public static void SetColor(this Graphic g, Color color) => g.color = color;

    /// <summary>
    /// Changes only the alpha of the colour.
    /// </summary>
    public static void SetAlpha(this Graphic g, float alpha)
    {
        // color is a struct returned by value; changing c.a alone would not reach the graphic, so
        // it is assigned back.
        var c = g.color;
        c.a = alpha;
        g.color = c;
    }

    public static void SetSprite(this Image image, Sprite sprite, bool setNativeSize = false)
    {
        image.sprite = sprite;
        // SetNativeSize sizes the image to its sprite, so it is skipped when there is no sprite.
        if (setNativeSize && sprite != null) image.SetNativeSize();
    }

    public static void Enabled(this Image image, bool enabled) => image.enabled = enabled;

    // ---- canvas groups ----

    /// <summary>
    /// Visible and taking input.
    /// </summary>
    public static void Show(this CanvasGroup g)
    {
        g.alpha = 1f;
        g.interactable = true;
        g.blocksRaycasts = true;
    }

    /// <summary>
    /// Invisible and ignoring input; the object stays active.
    /// </summary>
    public static void Hide(this CanvasGroup g)
    {
        // With blocksRaycasts off, clicks pass through to whatever lies behind.
        g.alpha = 0f;
        g.interactable = false;
        g.blocksRaycasts = false;
    }
}
