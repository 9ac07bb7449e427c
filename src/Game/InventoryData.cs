/*
 * Holds one figure's inventory as a protocol-buffer message made of an item slot, a skill slot,
 * equipment, an item box and a list of amulet item ids, read by MergeFrom and written by WriteTo
 * under field numbers 1 to 5. The item box is the store that the other parts are tied to.
 * Initialize resets the box's event handlers and hooks addItemEvent and consumeItemEvent. It
 * builds KeyItem over the box, calls Init with the box on equipment, the item slot and the skill
 * slot, and then rebuilds the item slot. From then on, each successful add or consume in the box
 * rebuilds the item slot, and each add of an amulet-type item appends to AmuletItemIds. KeyItem is
 * not serialized, so after ParseFrom it stays null until Initialize runs.
 */
namespace Game {
  using System.Linq;

  public sealed class InventoryData : Google.ProtocolBuffers.Message, IReadOnlyInventoryData, IDebugInitializer
  {
    /// <summary>
    /// Replaced with DirtyFlag.ApplyDirty() by DiscardDungeonItems; it is not part of the wire
    /// format.
    /// </summary>
    public DirtyFlag Dirty;

    public ItemSlot ItemSlot = new ItemSlot();
    public SkillSlot SkillSlot = new SkillSlot();
    public EquipmentData Equipment = new EquipmentData();
    public ItemBox ItemBox = new ItemBox();
    /// <summary>
    /// Not written by WriteTo; Initialize builds it over the ItemBox present at that moment, so
    /// assigning a new ItemBox afterwards leaves it bound to the old box.
    /// </summary>
    public KeyItem KeyItem { get; private set; }
    /// <summary>
    /// Item ids, not template ids. An id is appended on each successful add of an amulet, so adding
    /// the same amulet twice lists its id twice; UniqueAmulets removes those repeats.
    /// </summary>
    public System.Collections.Generic.List<int> AmuletItemIds = new System.Collections.Generic.List<int>();

    static readonly InventoryData defaultInstance = new InventoryData();

    public InventoryData() {
    }

    /// <summary>
    /// Unlike CreateEmpty, this calls Finish, which is empty here; each ParseFrom overload starts
    /// from this instance.
    /// </summary>
    public static InventoryData CreateInstance() {
      var instance = new InventoryData();
      instance.Finish();
      return instance;
    }

    public static InventoryData CreateEmpty() {
      return new InventoryData();
    }

    public static InventoryData DefaultInstance => defaultInstance;

    public override void Init() {
    }

    public override void Finish() {
    }

    public static InventoryData ParseFrom(byte[] data) {
      var instance = CreateInstance();
      instance.MergeFrom(data);
      return instance;
    }

    public static InventoryData ParseFrom(System.IO.Stream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    public static InventoryData ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    /// <summary>
    /// Each tag is (field &lt;&lt; 3) | wire type, so 10, 18, 26 and 34 are fields 1 to 4 as
    /// length-delimited messages, which are merged into the existing sub-objects rather than
    /// replacing them. Field 5 is accepted as 40 (one varint per tag) or 42 (a packed run), and
    /// both forms append to the current list. Tag 0 throws, an end-group tag ends the read, and any
    /// other tag is skipped.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          default:
            if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          case 10:
            input.ReadMessage(ItemSlot);
            break;
          case 18:
            input.ReadMessage(SkillSlot);
            break;
          case 26:
            input.ReadMessage(Equipment);
            break;
          case 34:
            input.ReadMessage(ItemBox);
            break;
          case 40:
          case 42:
            if (AmuletItemIds == null) {
              AmuletItemIds = new System.Collections.Generic.List<int>();
            }
            input.ReadInt32Array(tag, AmuletItemIds);
            break;
        }
      }
    }

    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
      if (ItemSlot != null) {
        output.WriteMessage(1, ItemSlot);
      }
      if (SkillSlot != null) {
        output.WriteMessage(2, SkillSlot);
      }
      if (Equipment != null) {
        output.WriteMessage(3, Equipment);
      }
      if (ItemBox != null) {
        output.WriteMessage(4, ItemBox);
      }
      if (AmuletItemIds != null) {
        output.WriteInt32Array(5, AmuletItemIds);
      }
    }

    public override int SerializedSize => CalcSerializedSize();

    int CalcSerializedSize() {
      var size = 0;
      if (ItemSlot != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(1, ItemSlot);
      }
      if (SkillSlot != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(2, SkillSlot);
      }
      if (Equipment != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(3, Equipment);
      }
      if (ItemBox != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(4, ItemBox);
      }
      // Each amulet id is sized as its own tagged int32, so three ids count three tags plus three
      // varints.
      if (AmuletItemIds != null) {
        foreach (var amuletItemId in AmuletItemIds) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(5, amuletItemId);
        }
      }
      return size;
    }

    #region IReadOnlyInventoryData
    IReadOnlyItemSlot IReadOnlyInventoryData.ItemSlot => ItemSlot;
    IReadOnlySkillSlot IReadOnlyInventoryData.SkillSlot => SkillSlot;
    IReadOnlyEquipmentData IReadOnlyInventoryData.Equipment => Equipment;
    IReadOnlyItemBox IReadOnlyInventoryData.ItemBox => ItemBox;
    System.Collections.Generic.List<int> IReadOnlyInventoryData.AmuletItemIds => AmuletItemIds;
    IReadOnlyKeyItem IReadOnlyInventoryData.KeyItem => KeyItem;
    /// <summary>
    /// Both views are lazy and resolve ids through GetItemById, so an id no longer in the box
    /// throws KeyNotFoundException at enumeration. Amulets keeps duplicates and orders by
    /// Template.Sort; UniqueAmulets keeps first-seen list order.
    /// </summary>
    public System.Collections.Generic.IEnumerable<IReadOnlyItemData> Amulets => AmuletItemIds.Select(itemId => ItemBox.GetItemById(itemId)).OrderBy(item => item.Template.Sort);
    public System.Collections.Generic.IEnumerable<IReadOnlyItemData> UniqueAmulets => AmuletItemIds.Distinct().Select(itemId => ItemBox.GetItemById(itemId));
    #endregion

    /// <summary>
    /// The none item and the default items are added before Initialize hooks addItemEvent, so these
    /// adds do not append to AmuletItemIds. Initialize then builds the item slot once from the full
    /// box.
    /// </summary>
    public void InitByCreate(IReadOnlyFigureModel figure) {
      ItemBox.InitByCreate();

      foreach (var data in G.Inventory.DefaultItems) {
        ItemBox.AddItem(data.ItemTemplateId, data.Num);
      }

      Initialize();
      
      // A player gets CreateSlot(4); any other figure gets one slot for each of the attack,
      // support and passive types.
      if (figure.IsPlayer) {
        SkillSlot.CreateSlot(4);
      } else {
        SkillSlot.CreateSlot(SkillSlotData.Types.SlotType.Attack, SkillSlotData.Types.SlotType.Support, SkillSlotData.Types.SlotType.Passive);
      }
    }

    /// <summary>
    /// Looks up the inventory and skill info under the same id, and each part is skipped if its
    /// lookup fails. A zero entry in ItemIds is skipped, and a count is taken from ItemCounts only
    /// while it is long enough. For example, ItemIds [5, 0, 7] with ItemCounts [3] adds three of
    /// template 5, nothing for 0, and one of template 7.
    /// </summary>
    public void AddStartingItem(int figureInventoryId) {
      if(G.TryGetFigureInventoryById(figureInventoryId, out var figureInventory)) {
        for(int i = 0; i < figureInventory.ItemIds.Count; i++) {
          if(figureInventory.ItemIds[i] == 0) {
            continue;
          }
          var itemCount = 1;
          if (i < figureInventory.ItemCounts.Count) {
            itemCount = figureInventory.ItemCounts[i];
          }
          ItemBox.AddItem(figureInventory.ItemIds[i], itemCount);
        }
        
        var weaponOrArmorIdList = new System.Collections.Generic.List<int>();
        foreach(var itemTemplateId in figureInventory.EquipmentItemIds) {
          if(itemTemplateId == ItemBox.NONE_ITEM_TEMPLATE_ID) {
            continue;
          }

          // AddItem returns the existing entry when the template is already in the box, so the
          // same item id can be collected twice.
          var item = ItemBox.AddItem(itemTemplateId, 1);
          weaponOrArmorIdList.Add(item.Id);
        }
        Equipment.InitOnCreated(weaponOrArmorIdList);
      }
      
      if(G.TryGetFigureSkillInfoById(figureInventoryId, out var figureSkillInfo)) {
        var index = 0;
        foreach(var skillItemTemplateId in figureSkillInfo.SkillItemTemplateIds) {
          if(skillItemTemplateId == ItemBox.NONE_ITEM_TEMPLATE_ID) {
            continue;
          }

          var item = ItemBox.AddItem(skillItemTemplateId, 1);
          // Only skills whose first node has NoStatsRequired are equipped; the rest stay in the
          // box. If slot 0 is of type Any, skills fill slots in order and index advances only on
          // an equip, with extra skills ignored. Otherwise each skill goes to the slot of its
          // template's type.
          if (item.Template.Nodes[0].NoStatsRequired) {
            if (SkillSlot.SlotData[0].SlotType == SkillSlotData.Types.SlotType.Any) {
              if(index < SkillSlot.SlotData.Count) {
                SkillSlot.Equip(index++, item.Id);
              }
            } else {
              SkillSlot.Equip(item.Template.SlotType, item.Id);
            }
          }
        }
      }
    }

    public void AddStartingItemByPlayer() {
      foreach(var data in G.PlayerConfig.DungeonStartingItems) {
        ItemBox.AddItem(data.ItemTemplateId, data.Num);
      }
    }

    /// <summary>
    /// ResetEventHandler runs first so that calling this again, for example after ParseFrom,
    /// replaces the handlers instead of stacking them. KeyItem is built before the Init calls and
    /// before the item slot rebuild.
    /// </summary>
    public void Initialize() {
      ItemBox.ResetEventHandler();
      ItemBox.RegisterAddItemEvent(addItemEvent);
      ItemBox.RegisterConsumeItemEvent(consumeItemEvent);

      KeyItem = new KeyItem(ItemBox);
      Equipment.Init(ItemBox);
      ItemSlot.Init(ItemBox);
      SkillSlot.Init(ItemBox);

      updateItemSlotFromItems();
    }

    /// <summary>
    /// Static, so it is shared by every instance; 0 or less turns the debug weapon off.
    /// </summary>
    public static int DebugWeaponItemTemplateId = 0;

    public void DebugInit(FigureModel figure) {
      if(figure.IsPlayer && DebugWeaponItemTemplateId > 0) {
        var item = ItemBox.AddItem(DebugWeaponItemTemplateId, 1);
        Equipment.Equip(item.Id);
      }
    }

    /// <summary>
    /// Adds the item's MaxCount again for each replenishable entry; ItemData.Produce decides how
    /// much of that is kept.
    /// </summary>
    public void Refill() {
      foreach(var item in ItemBox.Items) {
        if(item.Template.IsReplenished) {
          ItemBox.AddItem(item.TemplateId, item.MaxCount);
        }
      }
    }

    void addItemEvent(IReadOnlyItemData item) {
      updateItemSlotFromItems();
      if(item.Template.ContainsItemType(ItemType.Amulet)) {
        AmuletItemIds.Add(item.Id);
      }
    }

    void consumeItemEvent(IReadOnlyItemData item) {
      updateItemSlotFromItems();
    }

    /// <summary>
    /// Keeps items whose type includes BattleAssistItem, SpecialPotion or Potion. Items whose
    /// ItemType is exactly Potion sort first with key 0, and the others sort by Template.Sort. A
    /// SpecialPotion fills one slot entry per unit held, and every other item fills one. For
    /// example, potion 4, battle item 6 (Sort 10) and special potion 9 (Sort 20, Count 3) give [4,
    /// 6, 9, 9, 9].
    /// </summary>
    void updateItemSlotFromItems() {
      var items = ItemBox.Items.Where(d => {
        if (d.Template.ContainsItemType(ItemType.BattleAssistItem, ItemType.SpecialPotion)) {
          return true;
        }else if(d.Template.ContainsItemType(ItemType.Potion)) {
          return true;
        }
        return false;
      });
      items = items.OrderBy(d => d.Template.ItemType == ItemType.Potion ? 0 : d.Template.Sort);

      var itemIds = new System.Collections.Generic.List<int>();
      foreach(var item in items) {
        if(item.Template.ItemType == ItemType.SpecialPotion) {
          for(var i = 0; i < item.Count; i++) {
            itemIds.Add(item.Id);
          }
        }else {
          itemIds.Add(item.Id);
        }
      }
      ItemSlot.OverwriteItemIds(itemIds);
    }

    /// <summary>
    /// DiscardItemsByCond keeps the entries for which the predicate is true. Those are gold when
    /// holdMoney is set, plus items of the listed types; everything else leaves the box. No consume
    /// event fires, so the item slot is filtered here to ids still held with a count of at least
    /// one. After that, debt is emptied, the amulet list is cleared, and the inventory is marked
    /// dirty.
    /// </summary>
    public void DiscardDungeonItems(bool holdMoney = false) {
      ItemBox.DiscardItemsByCond(item => {
        if (holdMoney && KeyItem.GOLD_ITEM_TEMPLATE_ID == item.TemplateId) {
          return true;
        }
        return item.Template.ContainsItemType(ItemType.KeyItem, ItemType.Potion, ItemType.AttackTech, ItemType.SupportTech, ItemType.Weapon, ItemType.PassiveItem, ItemType.Shield, ItemType.Armor);
      });
      ItemSlot.OverwriteItemIds(ItemSlot.ItemIds.Where(id => ItemBox.HaveEnoughItemById(id)).ToArray());
      KeyItem.EmptyDebt();
      AmuletItemIds.Clear();
      Dirty = DirtyFlag.ApplyDirty();
    }
  }
}
