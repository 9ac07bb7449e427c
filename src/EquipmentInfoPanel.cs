/*
 * Shows details of the selected item on the equipment screen: the icon, name and description from
 * its template, plus rows comparing its parameters with the item the player has in the same slot.
 * SettingInfo drives everything. Nested serializable structs split the comparison into attack,
 * defence, status-buildup and resistance sections, and each section passes before and after values
 * to one ValueDiffChecker per element. Passing null hides the comparison group and disables the
 * icon and texts.
 */
using System;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentInfoPanel : MonoBehaviour
{
    [Label("アイコン")]
    [AllowNesting]
    [SerializeField]
    private Image itemIcon_;
    [Label("アイテム名前文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI itemNameText_;
    
    [Label("説明文文字")]
    [AllowNesting]
    [SerializeField]
    private TextMeshProUGUI descriptionText_;

    [Label("アイテム値変化を表示用コンポーネント")]
    [AllowNesting]
    [SerializeField]
    private EquipmentParameterDiffChecker valueDiffChecker_;
    
    /// <summary>
    /// Receives the item of the selected list slot from EquipmentSettingPage, or null for an empty
    /// slot.
    /// </summary>
    public void SettingInfo(IReadOnlyItemData itemData)
    {
        bool settingItem = itemData != null;
        
        if (settingItem)
        {
            ItemTemplate itemTemplate = G.FindItemById(itemData.TemplateId);
            // The icon loads asynchronously and is not awaited, so the name and description can
            // appear before the sprite does.
            UiAction.UiCommonAction.SetItemIcon(itemIcon_, itemTemplate.Icon).Forget();
            itemNameText_.text = itemTemplate.Name;
            descriptionText_.text = itemTemplate.Desc;

            // The baseline is the item equipped in the slot this item would occupy; for example, a
            // shield is compared against the left-hand equipment.
            IReadOnlyItemData beforeEquipment = getSameAreaEquipment(itemData);
            valueDiffChecker_.CheckDiff(beforeEquipment, itemData);
        }
        else
        {
            // Only the comparison group is hidden here; the texts keep their old strings and are
            // disabled by setInfoActive below.
            valueDiffChecker_.Hide();
        }

        // This runs in both branches, so a real item re-enables the icon and texts that an earlier
        // empty selection disabled.
        setInfoActive(settingItem);
    }

    /// <summary>
    /// Maps the item type to the matching equipment slot: Weapon to Weapon, Shield to LeftHand and
    /// Armor to ChestArmor.
    /// </summary>
    private IReadOnlyItemData getSameAreaEquipment(IReadOnlyItemData viewTarget)
    {
        switch (viewTarget.Template.ItemType)
        {
            case ItemType.Weapon: return Home.Info.Player.Inventory.Equipment.Weapon;
            case ItemType.Shield: return Home.Info.Player.Inventory.Equipment.LeftHand;
            case ItemType.Armor: return Home.Info.Player.Inventory.Equipment.ChestArmor;
            default:
            {
                // Any other type logs an error but still returns the weapon, so the comparison
                // always has a baseline.
                Debug.LogError($"同じ部位の装備取得エラー: {viewTarget.Template.ItemType} から部位取得できない");
                return Home.Info.Player.Inventory.Equipment.Weapon;
            }
        }
    }

    /// <summary>
    /// This toggles the components' enabled flags rather than their GameObjects, so the objects
    /// stay active and only stop rendering.
    /// </summary>
    private void setInfoActive(bool active)
    {
        itemIcon_.enabled = active;
        itemNameText_.enabled = active;
        descriptionText_.enabled = active;
    }

    /// <summary>
    /// Groups the four comparison sections under one GameObject so they are shown or hidden
    /// together; as a serializable struct it is edited inline in the inspector.
    /// </summary>
    [Serializable]
    private struct EquipmentParameterDiffChecker
    {
        [Label("パラメータグループ")]
        [AllowNesting]
        [SerializeField]
        public GameObject Group;
        
        [Label("攻撃力")]
        [AllowNesting]
        [SerializeField]
        public AttackParameterDiffChecker AtkDiffChecker;
        
        [Label ("防御力")]
        [AllowNesting]
        [SerializeField]
        public DefenceParameterDiffChecker DefDiffChecker;
        
        [Label("異常付与値")]
        [AllowNesting]
        [SerializeField]
        public DeBuffParameterDiffChecker DeBuffDiffChecker;

        [Label("耐性値")]
        [AllowNesting]
        [SerializeField]
        public DeBuffResistanceParameterDiffChecker DeBuffResistanceDiffChecker;
        
        public void Hide()
        {
            Group.SetActiveEx(false);
        }
        
        /// <summary>
        /// Every section is refreshed before the group is activated, so it becomes visible already
        /// holding the new values.
        /// </summary>
        public void CheckDiff(IReadOnlyItemData beforeItem, IReadOnlyItemData afterItem)
        {
            AtkDiffChecker.CheckDiff(beforeItem, afterItem);
            DefDiffChecker.CheckDiff(beforeItem, afterItem);
            DeBuffDiffChecker.CheckDiff(beforeItem, afterItem);
            DeBuffResistanceDiffChecker.CheckDiff(beforeItem, afterItem);
            Group.SetActiveEx(true);
        }
    }
    
    
    /// <summary>
    /// Compares the five attack values (physical, magic, fire, frost and lightning), each in its
    /// own row.
    /// </summary>
    [Serializable]
    private struct AttackParameterDiffChecker
    {
        [Label("物理")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker StandardDiffChecker;
        [Label("魔法")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker MagicDiffChecker;
        [Label("炎")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FireDiffChecker;
        [Label("氷")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FrostDiffChecker;
        [Label("雷")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker LightingDiffChecker;

        /// <summary>
        /// Each row receives the equipped value, the candidate value and the label text for that
        /// row.
        /// </summary>
        public void CheckDiff(IReadOnlyItemData beforeItem, IReadOnlyItemData afterItem)
        {
            StandardDiffChecker.Set(beforeItem.EquipmentParam.StandardAttack, afterItem.EquipmentParam.StandardAttack, "物理");
            MagicDiffChecker.Set(beforeItem.EquipmentParam.MagicAttack, afterItem.EquipmentParam.MagicAttack, "魔法");
            FireDiffChecker.Set(beforeItem.EquipmentParam.FireAttack, afterItem.EquipmentParam.FireAttack, "炎");
            FrostDiffChecker.Set(beforeItem.EquipmentParam.FrostAttack, afterItem.EquipmentParam.FrostAttack, "氷");
            LightingDiffChecker.Set(beforeItem.EquipmentParam.LightningAttack, afterItem.EquipmentParam.LightningAttack, "雷");
        }
    }

    /// <summary>
    /// Same layout as the attack section, fed with the five defence values instead.
    /// </summary>
    [Serializable]
    private struct DefenceParameterDiffChecker
    {
        [Label("物理")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker StandardDiffChecker;
        [Label("魔法")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker MagicDiffChecker;
        [Label("炎")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FireDiffChecker;
        [Label("氷")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FrostDiffChecker;
        [Label("雷")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker LightingDiffChecker;

        public void CheckDiff(IReadOnlyItemData beforeItem, IReadOnlyItemData afterItem)
        {
            StandardDiffChecker.Set(beforeItem.EquipmentParam.StandardDefense, afterItem.EquipmentParam.StandardDefense, "物理");
            MagicDiffChecker.Set(beforeItem.EquipmentParam.MagicDefense, afterItem.EquipmentParam.MagicDefense, "魔法");
            FireDiffChecker.Set(beforeItem.EquipmentParam.FireDefense, afterItem.EquipmentParam.FireDefense, "炎");
            FrostDiffChecker.Set(beforeItem.EquipmentParam.FrostDefense, afterItem.EquipmentParam.FrostDefense, "氷");
            LightingDiffChecker.Set(beforeItem.EquipmentParam.LightningDefense, afterItem.EquipmentParam.LightningDefense, "雷");
        }
    }

    /// <summary>
    /// Compares the status-buildup values an item applies: burn, freeze, shock and poison.
    /// </summary>
    [Serializable]
    private struct DeBuffParameterDiffChecker
    {
        [Label("炎上")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FireDiffChecker;
        
        [Label("氷結")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FrostDiffChecker;
        
        [Label("感電")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker LightingDiffChecker;

        [Label("毒")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker PoisonDiffChecker;
        
        public void CheckDiff(IReadOnlyItemData beforeItem, IReadOnlyItemData afterItem)
        {
            FireDiffChecker.Set(beforeItem.EquipmentParam.FireStackValue, afterItem.EquipmentParam.FireStackValue, "炎上");
            FrostDiffChecker.Set(beforeItem.EquipmentParam.FrostStackValue, afterItem.EquipmentParam.FrostStackValue, "氷結");
            LightingDiffChecker.Set(beforeItem.EquipmentParam.LightningStackValue, afterItem.EquipmentParam.LightningStackValue, "感電");
            PoisonDiffChecker.Set(beforeItem.EquipmentParam.PoisonStackValue, afterItem.EquipmentParam.PoisonStackValue, "毒");
        }
    }

    /// <summary>
    /// Covers the same four statuses as the buildup section, but reads each item's resistance
    /// values.
    /// </summary>
    [Serializable]
    private struct DeBuffResistanceParameterDiffChecker
    {
        [Label("炎上")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FireDiffChecker;
        
        [Label("氷結")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker FrostDiffChecker;
        
        [Label("感電")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker LightingDiffChecker;

        [Label("毒")]
        [AllowNesting]
        [SerializeField]
        public ValueDiffChecker PoisonDiffChecker;
        
        public void CheckDiff(IReadOnlyItemData beforeItem, IReadOnlyItemData afterItem)
        {
            FireDiffChecker.Set(beforeItem.EquipmentParam.FireStackResistance, afterItem.EquipmentParam.FireStackResistance, "炎上");
            FrostDiffChecker.Set(beforeItem.EquipmentParam.FrostStackResistance, afterItem.EquipmentParam.FrostStackResistance, "氷結");
            LightingDiffChecker.Set(beforeItem.EquipmentParam.LightningStackResistance, afterItem.EquipmentParam.LightningStackResistance, "感電");
            PoisonDiffChecker.Set(beforeItem.EquipmentParam.PoisonStackResistance, afterItem.EquipmentParam.PoisonStackResistance, "毒");
        }
    }
    
}
