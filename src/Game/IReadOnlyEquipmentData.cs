/*
 * Read-only view of equipment held as item ids. It offers lookups by slot type, shortcuts for each
 * named slot, a flag for a left-hand weapon, and helpers that work on item id lists.
 */
using System.Collections;
using System.Collections.Generic;
using Master;

namespace Game
{
   public interface IReadOnlyEquipmentData
   {
      List< int > ItemIds { get; }
      bool        HasEquipped( int itemId );
      List<int>    CopyItemIds();
      bool        TryGetEquipment( EquipmentType equipmentType, out IReadOnlyItemData item );
      
      IReadOnlyItemData GetEquipment( EquipmentType equipmentType );
      
      IReadOnlyItemData Weapon   { get; }
      IReadOnlyItemData LeftHand { get; }
      IReadOnlyItemData Helm { get; }
      IReadOnlyItemData Gauntlet { get; }
      IReadOnlyItemData ChestArmor { get; }
      IReadOnlyItemData LegArmor { get; }
      
      /// <summary>
      /// 左手に武器を装備しているか
      /// </summary>
      bool IsLeftHandEquipped{ get; }
      /// <summary>
      /// 引数の装備品アイテムId.より、装備しているアイテムのデータを抽出する.
      /// </summary>
      IEnumerable< IReadOnlyItemData > GetStandardEquipmentItems( List< int > itemIds );

      /// <summary>
      /// These two methods, like GetStandardEquipmentItems and CreateStandardEquipmentParam, take
      /// an id list as input rather than reading ItemIds. UnequipFromItemIds accepts any number of
      /// slot types through params, including none.
      /// </summary>
      List<int> EquipFromItemIds(List<int> itemIds, int equipItemId);
      List<int> UnequipFromItemIds(List<int> itemIds, params EquipmentType[] equipmentTypes);

      EquipmentParameter CreateStandardEquipmentParam( List< int > itemIds );
   }
}
