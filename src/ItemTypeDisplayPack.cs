/*
 * Describes one named group of item types for the item type panel, with the cursor image that
 * marks the group as focused.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class ItemTypeDisplayPack : MonoBehaviour
{
    [Label("表示名前")]
    public string DisplayPackName;

    /// <summary>
    /// One pack may hold several item types; ItemTypePanel matches a type against any of them.
    /// </summary>
    [Label("アイテムタイプのリスト")]
    [ReorderableList, SerializeField] public List<ItemTypePanelOption> TypeList;

    [Label("カーソル")]
    [AllowNesting, SerializeField] public Image Cursor;

    [Serializable]
    public class ItemTypePanelOption
    {
        [Label("アイテムのタイプ")]
        [AllowNesting, SerializeField, Dropdown(nameof(ItemTypeStringList))]
        public string ItemTypeSetting;

        /// <summary>
        /// Parsed from the stored name on each read, so a name that is not a member of
        /// Game.ItemType makes Enum.Parse throw.
        /// </summary>
        [HideInInspector]
        public Game.ItemType ItemType => Enum.Parse<Game.ItemType>(ItemTypeSetting);

        /// <summary>
        /// Supplies the dropdown choices in the inspector, which limits the setting to these ten
        /// type names.
        /// </summary>
        public static List<string> ItemTypeStringList = new List<string>
        {
            Game.ItemType.SubIngredient.ToString(), 
            Game.ItemType.KeyIngredient.ToString(), 
            Game.ItemType.Seasoning.ToString(), 
            Game.ItemType.Weapon.ToString(), 
            Game.ItemType.Armor.ToString(), 
            Game.ItemType.Shield.ToString(), 
            Game.ItemType.QuestItem.ToString(), 
            Game.ItemType.BattleAssistItem.ToString(), 
            Game.ItemType.Potion.ToString(), 
            Game.ItemType.KeyItem.ToString(),
        };
    }
}
