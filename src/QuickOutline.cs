// Outline around a model, drawn by an outline material whose colour and width this component sets.
using System;
using UnityEngine;

public class QuickOutline : MonoBehaviour
{
    [Serializable]
    public class ChangeInfo
    {
        public Color OutlineColor = Color.white;
        public float OutlineWidth = 2f;
    }

    /// <summary>
    /// The look on a living figure and on a dead one.
    /// </summary>
    public ChangeInfo Default = new ChangeInfo();
    public ChangeInfo OnDeath = new ChangeInfo();

    [SerializeField] private Material outlineFill_;
    [SerializeField] private Color outlineColor_ = Color.white;
    [SerializeField] private float outlineWidth_ = 2f;

    public Color OutlineColor { get => outlineColor_; set => outlineColor_ = value; }

    public float OutlineWidth { get => outlineWidth_; set => outlineWidth_ = value; }

    void Awake() => SetDefault();

    public void SetDefault() => SetChangeInfo(Default);

    public void SetChangeInfo(ChangeInfo info)
    {
        OutlineColor = info.OutlineColor;
        OutlineWidth = info.OutlineWidth;
        UpdateMaterialProperties();
    }

    /// <summary>
    /// Pushes OutlineColor and OutlineWidth to the outline material.
    /// </summary>
    public void UpdateMaterialProperties()
    {
        if (outlineFill_ == null) return;
        outlineFill_.SetColor("_OutlineColor", OutlineColor);
        outlineFill_.SetFloat("_OutlineWidth", OutlineWidth);
    }
}
