/*
 * Stores a character's equipped item ids as a protobuf message, with ItemIds as its only
 * serialized field, and resolves them through an item box into what fills each equipment slot.
 * Slot lookups scan ItemIds in order and let a TwoHand item answer for either hand. When a
 * standard slot is empty, they fall back to a fixed item fetched by template id. Init must supply
 * the item box before any lookup, equip or parameter update. Equip and Unequip edit ItemIds first,
 * then raise unequip events before equip events, mark Dirty and recompute Param.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;

#pragma warning disable CS0612
namespace Game {
  
  public sealed class EquipmentData : pb::Message, IReadOnlyEquipmentData {
    /// <summary>
    /// Template ids of the fallback items that getEquipment returns for empty standard slots.
    /// </summary>
    private const int RIGHT_BARE_HAND_ITEM_TEMPLATE_ID = 9001;
    private const int LEFT_BARE_HAND_ITEM_TEMPLATE_ID = 9002;
    private const int HELM_ITEM_TEMPLATE_ID = 9003;
    private const int GAUNTLET_ITEM_TEMPLATE_ID = 9004;
    private const int CHEST_ARMOR_ITEM_TEMPLATE_ID = 9005;
    private const int LEG_ARMOR_ITEM_TEMPLATE_ID = 9006;

    /// <summary>
    /// This order is the order in which GetStandardEquipmentItems returns items to Param.
    /// </summary>
    public static Game.EquipmentType[] StandardEquipments { get; } = new Game.EquipmentType[]
    { Game.EquipmentType.RightHand, Game.EquipmentType.LeftHand, Game.EquipmentType.Helm, Game.EquipmentType.Gauntlet, Game.EquipmentType.ChestArmor, Game.EquipmentType.LegArmor };
    
    public static BaseParamType[] EquipmentParamTypes = new BaseParamType[]
    { BaseParamType.Health, BaseParamType.StandardAttack, BaseParamType.MagicAttack, BaseParamType.FireAttack, BaseParamType.FrostAttack, BaseParamType.LightningAttack, BaseParamType.StandardDefense, BaseParamType.MagicDefense,
      BaseParamType.FireDefense, BaseParamType.FrostDefense, BaseParamType.LightningDefense, BaseParamType.FireStackValue, BaseParamType.FrostStackValue, BaseParamType.LightningStackValue, BaseParamType.PoisonStackValue,
      BaseParamType.FireStackResistance, BaseParamType.FrostStackResistance, BaseParamType.LightningStackResistance, BaseParamType.PoisonStackResistance };

    private static readonly EquipmentData defaultInstance = new EquipmentData();

    public delegate void UpdateEquipmentEventHandler(IReadOnlyItemData item);
    /// <summary>
    /// No-op defaults let the events be invoked without null checks; Init resets both, dropping any
    /// earlier registrations.
    /// </summary>
    private event UpdateEquipmentEventHandler equipEventHandler_ = (_) => { };
    private event UpdateEquipmentEventHandler unequipEventHandler_ = (_) => { };

    public void RegisterEquipEvent(UpdateEquipmentEventHandler handler) => Utill.RegisterUniqueEvent(ref equipEventHandler_, handler);
    public void RegisterUnequipEvent(UpdateEquipmentEventHandler handler) => Utill.RegisterUniqueEvent(ref unequipEventHandler_, handler);

    private IReadOnlyItemBox itemBox_;
    public DirtyFlag Dirty;

    public List<int> ItemIds = new List<int>();
    public EquipmentParameter Param = new EquipmentParameter();

    public EquipmentData() {
    }

    public static EquipmentData CreateInstance() {
      var instance = new EquipmentData();
      instance.Finish();
      return instance;
    }

    public static EquipmentData CreateEmpty() {
      return new EquipmentData();
    }

    public static EquipmentData DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EquipmentData ParseFrom(byte[] data) {
      var instance = CreateInstance();
      instance.MergeFrom(data);
      return instance;
    }

    public static EquipmentData ParseFrom(Stream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    public static EquipmentData ParseFrom(pb::CodedInputStream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    /// <summary>
    /// Field 1 arrives as tag 8 when ids come as separate varints and as tag 10 when they are
    /// packed; ReadInt32Array reads either form and appends, so ids already in ItemIds stay.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 8:
          case 10:
            if (ItemIds == null) ItemIds = new List<int>();
            input.ReadInt32Array(tag, ItemIds);
            break;
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (ItemIds != null) {
        output.WriteInt32Array(1, ItemIds);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Counts a field-1 tag for each id, which is the size of the unpacked encoding.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (ItemIds != null) {
        foreach (var itemId in ItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, itemId);
        }
      }
      return size;
    }

    //IReadOnlyEquipmentData
    List<int> IReadOnlyEquipmentData.ItemIds { get => ItemIds; }
    /// <summary>
    /// Fallback items are fetched from the item box on each access, so they need Init to have run.
    /// </summary>
    private IReadOnlyItemData rightBareHand_ => itemBox_.GetItem(RIGHT_BARE_HAND_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    private IReadOnlyItemData leftBareHand_ => itemBox_.GetItem(LEFT_BARE_HAND_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    private IReadOnlyItemData helm_ => itemBox_.GetItem(HELM_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    private IReadOnlyItemData gauntlet_ => itemBox_.GetItem(GAUNTLET_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    private IReadOnlyItemData chestArmor_ => itemBox_.GetItem(CHEST_ARMOR_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    private IReadOnlyItemData legArmor_ => itemBox_.GetItem(LEG_ARMOR_ITEM_TEMPLATE_ID, errorIfNotFound: true);
    /// <summary>
    /// Empty slots yield their fallback item, not null; while a TwoHand item is equipped, Weapon
    /// and LeftHand both yield that item.
    /// </summary>
    public IReadOnlyItemData Weapon => GetEquipment(EquipmentType.RightHand);
    public IReadOnlyItemData LeftHand => GetEquipment(EquipmentType.LeftHand);
    public IReadOnlyItemData Helm => GetEquipment(EquipmentType.Helm);
    public IReadOnlyItemData Gauntlet => GetEquipment(EquipmentType.Gauntlet);
    public IReadOnlyItemData ChestArmor => GetEquipment(EquipmentType.ChestArmor);
    public IReadOnlyItemData LegArmor => GetEquipment(EquipmentType.LegArmor);
    public bool IsLeftHandEquipped
    {
      get
      {
        var lefthand = LeftHand;
        // True when the left-hand result is anything other than the left bare-hand item, including
        // a TwoHand item that fills the left hand. It is also true when that result's own type is
        // TwoHand.
        return (lefthand.Id != leftBareHand_.Id || lefthand.EquipmentParam.EquipmentType == EquipmentType.TwoHand);
      }
    }
    public bool HasEquipped(int itemId) => ItemIds.Contains(itemId);

    public List<int> CopyItemIds() => new List<int>(ItemIds);

    /// <summary>
    /// itemBox_ is set first because updateEquipmentParameter resolves every standard slot through
    /// it.
    /// </summary>
    public void Init(IReadOnlyItemBox itemBox)
    { 
      itemBox_ = itemBox;
      updateEquipmentParameter();
      equipEventHandler_ = (_) => { };
      unequipEventHandler_ = (_) => { };
    }

    /// <summary>
    /// Clearing first makes the given ids replace any merged or earlier ones.
    /// </summary>
    public void InitOnCreated(List<int> equipItemIds)
    {
      ItemIds.Clear();
      Equip(equipItemIds);
    }

    /// <summary>
    /// Every id is placed before any event fires, so unequip events for all displaced ids come
    /// before the equip events, and Param is recomputed once.
    /// </summary>
    public void Equip(List<int> equipItemIds)
    {
      var unequippedItemIds = new List<int>();
      foreach (var item in equipItemIds)
      {
        unequippedItemIds.AddRange(EquipFromItemIds(ItemIds, item));
      }
      foreach (var item in unequippedItemIds)
      {
        var unequipItem = itemBox_.GetItemById(item);
        unequipEventHandler_(unequipItem);
      }

      foreach (var item in equipItemIds)
      {
        var equipItem = itemBox_.GetItemById(item);
        equipEventHandler_(equipItem);
      }

      Dirty = DirtyFlag.ApplyDirty();
      updateEquipmentParameter();
    }

    /// <summary>
    /// Example: with a TwoHand item equipped, equipping a LeftHand item removes the TwoHand item,
    /// since it answers a LeftHand lookup. The TwoHand item gets an unequip event and the new item
    /// an equip event. Weapon then falls back to the right bare-hand item, which also gets an equip
    /// event.
    /// </summary>
    public void Equip(int equipItemId)
    {
      var current = Weapon;

      var itemIds = EquipFromItemIds(ItemIds, equipItemId);
      foreach (var item in itemIds)
      {
        var unequipItem = itemBox_.GetItemById(item);
        unequipEventHandler_(unequipItem);
      }

      var equipItem = itemBox_.GetItemById(equipItemId);
      equipEventHandler_(equipItem);

      if (current.Id != Weapon.Id)
      {
        equipEventHandler_(Weapon);
      }

      Dirty = DirtyFlag.ApplyDirty();
      updateEquipmentParameter();
    }

    /// <summary>
    /// Each type removes at most its first match, and a TwoHand item matches either hand, so
    /// unequipping RightHand frees both hands. The removed ids are returned in the order they were
    /// removed.
    /// </summary>
    public List<int> Unequip(params EquipmentType[] equipmentTypes)
    {
      var unequippedItemIds = UnequipFromItemIds(ItemIds, equipmentTypes);
      foreach (var item in unequippedItemIds)
      {
        var unequipItem = itemBox_.GetItemById(item);
        unequipEventHandler_(unequipItem);
      }

      Dirty = DirtyFlag.ApplyDirty();
      updateEquipmentParameter();
      return unequippedItemIds;
    }

    private void updateEquipmentParameter()
    {
      var equipmentItems = GetStandardEquipmentItems(ItemIds);
      
      Param.UpdateParam(equipmentItems);
    }

    public bool TryGetEquipment(EquipmentType equipmentType, out IReadOnlyItemData item)
    {
      return tryGetEquipment(ItemIds, equipmentType, out item);
    }

    public IReadOnlyItemData GetEquipment(EquipmentType equipmentType)
    {
      return getEquipment(ItemIds, equipmentType);
    }

    /// <summary>
    /// このクラスの使用を前提としない
    /// </summary>
    public List<int> EquipFromItemIds(List<int> itemIds, int equipItemId)
    {
      // Edits only the list passed in, which may be a copy from CopyItemIds, and fires no events.
      // A TwoHand item clears both hands; any other item clears its own type, and a hand item also
      // clears a TwoHand item. Removal comes before the append, so re-equipping an equipped helm
      // returns its own id and moves it to the end.
      var item = itemBox_.GetItemById(equipItemId);
      List<int> tmp;
      switch (item.EquipmentParam.EquipmentType)
      {
        case EquipmentType.TwoHand:
          tmp = UnequipFromItemIds(itemIds, EquipmentType.RightHand, EquipmentType.LeftHand);
          break;
        default:
          tmp = UnequipFromItemIds(itemIds, item.EquipmentParam.EquipmentType);
          break;
      }
      itemIds.Add(equipItemId);
      return tmp;
    }

    /// <summary>
    /// このクラスの使用を前提としない
    /// </summary>
    public List<int> UnequipFromItemIds(List<int> itemIds, params EquipmentType[] equipmentTypes)
    {
      // Types with no match are skipped, so the result may be shorter than equipmentTypes or
      // empty.
      var result = new List<int>();
      foreach (var type in equipmentTypes)
      {
        IReadOnlyItemData item;
        if (!tryGetEquipment(itemIds, type, out item)) continue;
        itemIds.Remove(item.Id);
        result.Add(item.Id);
      }
      return result;
    }

    private bool tryGetEquipment(List<int> itemIds, EquipmentType equipmentType, out IReadOnlyItemData item)
    {
      // The first hit in list order wins. That is an item of exactly the requested type, or a
      // TwoHand item for a RightHand or LeftHand request, so an earlier TwoHand item beats a later
      // RightHand item. Each id's item is dereferenced, so every id needs an item in the box.
      foreach (var itemId in itemIds)
      {
        item = itemBox_.GetItemById(itemId);

        if (item.EquipmentParam.EquipmentType == equipmentType)
        {
          return true;
        }

        switch (equipmentType)
        {
          case EquipmentType.RightHand:
          case EquipmentType.LeftHand:

            if (item.EquipmentParam.EquipmentType != EquipmentType.TwoHand)
              continue;

            return true;
        }
      }

      item = null;
      return false;
    }

    private IReadOnlyItemData getEquipment(List<int> itemIds, EquipmentType equipmentType)
    {
      if (tryGetEquipment(itemIds, equipmentType, out var item))
        return item;
      
      // Only the six standard types have fallbacks; any other type, TwoHand included, throws when
      // nothing matches.
      switch (equipmentType)
      {
        case EquipmentType.RightHand:
          return rightBareHand_;
        case EquipmentType.LeftHand:
          return leftBareHand_;
        case EquipmentType.Helm:
          return helm_;
        case EquipmentType.Gauntlet:
          return gauntlet_;
        case EquipmentType.ChestArmor:
          return chestArmor_;
        case EquipmentType.LegArmor:
          return legArmor_;
      }

      throw new Exception(string.Format("EquipmentType not supported. EquipmentType: {0}", equipmentType));
    }

    public IEnumerable<IReadOnlyItemData> GetStandardEquipmentItems(List<int> itemIds)
    {
      var result = new List<IReadOnlyItemData>();
      // Deduplicates by EquipmentType, not by id: with a TwoHand item equipped, RightHand and
      // LeftHand both resolve to it, and it is added only once.
      foreach (var item in StandardEquipments.Select(type => getEquipment(itemIds, type)))
      {
        if (result.Any(d => d.EquipmentParam.EquipmentType == item.EquipmentParam.EquipmentType))
          continue;

        result.Add(item);
      }
      return result;
    }

    /// <summary>
    /// Builds a separate EquipmentParameter from any id list, such as a copy changed by
    /// EquipFromItemIds, leaving Param as it is.
    /// </summary>
    public EquipmentParameter CreateStandardEquipmentParam(List<int> itemIds)
    {
      var items = GetStandardEquipmentItems(itemIds);
      return new EquipmentParameter(items);
    }

    /// <summary>
    /// Needs no item box: a TwoHand template matches either hand, and any other template must match
    /// equipmentType exactly.
    /// </summary>
    public static bool MatchEquipmentType(EquipmentType equipmentType, int equipItemTemplateId)
    {
      var param = G.FindEquipmentParamById(equipItemTemplateId);
      switch (param.EquipmentType)
      {
        case EquipmentType.TwoHand:
          return equipmentType == EquipmentType.RightHand || equipmentType == EquipmentType.LeftHand;
        default:
          return param.EquipmentType == equipmentType;
      }
    }
  }
}
