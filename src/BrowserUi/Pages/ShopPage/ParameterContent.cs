/*
 * Groups the Inspector-assigned text fields for HP, attack and defence, each paired with its own
 * diff display, so shop UI code can fill all three stats through one serialized value.
 * AllowNesting is what lets the NaughtyAttributes Label attributes take effect inside this nested
 * struct.
 */
using System;
using TMPro;
using NaughtyAttributes;
using UnityEngine;

#nullable enable

namespace BrowserUi.Pages.ShopPage
{
    /// <summary>
    /// 武器ステータスの表示用コンポーネント
    /// </summary>
    [Serializable]
    internal struct ParameterContent
    {
        [SerializeField, AllowNesting, Label("Hp")] public TextMeshProUGUI HpText;
        [SerializeField, AllowNesting, Label("攻撃力")] public TextMeshProUGUI AttackText;
        [SerializeField, AllowNesting, Label("防御力")] public TextMeshProUGUI DefenceText;
        [SerializeField, AllowNesting, Label("HPの差分")] public ParameterDiffContent HpDiff;
        [SerializeField, AllowNesting, Label("攻撃力の差分")] public ParameterDiffContent AttackDiff;
        [SerializeField, AllowNesting, Label("防御力の差分")] public ParameterDiffContent DefenceDiff;
    }
}
