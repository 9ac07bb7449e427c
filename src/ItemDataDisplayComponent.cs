/*
 * Inspector-assigned Image references for an item's icon and its equipped and key-ingredient
 * markers; AllowNesting lets the Label attributes work when the struct is nested.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct ItemDataDisplayComponent
{
    [SerializeField, AllowNesting, Label("アイコン")] public Image Icon;
    [SerializeField, AllowNesting, Label("装備マーカー")] public Image EquipmentMark;
    [SerializeField, AllowNesting, Label("Key食材")] public Image KeyFoodMark;
}
