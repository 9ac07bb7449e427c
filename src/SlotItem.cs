/*
 * Shows one action icon in a slot and marks the selection by opacity: full alpha when selected,
 * half alpha when deselected.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SlotItem : MonoBehaviourEx
{
    [HeaderAttribute("指示アクションのアイコン") ]
    [SerializeField] private Image IconImage_;

    public void SetIconSprite(Sprite sprite)
    {
        IconImage_.sprite = sprite;
    }

    public void Selected()
    {
        IconImage_.SetAlpha(1.0f);
    }

    public void DeSelected()
    {
        IconImage_.SetAlpha(0.5f);
    }
}
