/*
 * Holds a list of numbered skill slots and a current-slot Index as a protobuf message, and lets
 * callers equip, unequip and cycle through skills. Slots are found by their own Index value or by
 * slot type, taking the first match in list order. Each slot resolves its item through the item
 * box handed to it by Init or when the slot is created. Equip and unequip calls raise the
 * change-equip event and mark Dirty. Moves of Index raise the change-index event with the skills
 * before and after the move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;

namespace Game {
  public sealed class SkillSlot : pb::Message, IReadOnlySkillSlot, ISlot<IReadOnlySkillSlotData>, IReadOnlySlot<IReadOnlySkillSlotData> {
    public delegate void ChangeEquipItemHandler(IReadOnlyItemData item);
    public delegate void ChangeIndexHandler(IReadOnlyItemData nextItem, IReadOnlyItemData prevItem);

    private static readonly SkillSlot defaultInstance = new SkillSlot();

    /// <summary>
    /// No-op defaults let the events fire without null checks; Init resets both, discarding earlier
    /// registrations.
    /// </summary>
    private ChangeEquipItemHandler changeEquipItemEvent_ = (_) => { };
    private ChangeIndexHandler changeIndexEvent_ = (_, _) => { };

    //非Serialize変数
    private IReadOnlyItemBox itemBox_;
    public DirtyFlag Dirty;

    public int Index = 0;
    public List<SkillSlotData> SlotData = new List<SkillSlotData>();

    public SkillSlot() {
    }

    public static SkillSlot CreateInstance() {
      var instance = new SkillSlot();
      instance.Finish();
      return instance;
    }

    public static SkillSlot CreateEmpty() {
      return new SkillSlot();
    }

    public static SkillSlot DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static SkillSlot ParseFrom(byte[] data) {
      var instance = CreateInstance();
      instance.MergeFrom(data);
      return instance;
    }

    public static SkillSlot ParseFrom(Stream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    public static SkillSlot ParseFrom(pb::CodedInputStream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    /// <summary>
    /// Tag 8 is field 1 (Index) as a varint, and tag 18 is field 2, one length-delimited
    /// SkillSlotData per tag; slots are appended, so merging keeps existing ones.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 8:
            input.ReadInt32(ref Index);
            break;
          case 18:
            if (SlotData == null) SlotData = new List<SkillSlotData>();
            input.ReadMessageArray<SkillSlotData>(tag, SlotData, SkillSlotData.CreateInstance);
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

    /// <summary>
    /// Index 0 is left out of the output, and it reads back as the default 0.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Index != 0) {
        output.WriteInt32(1, Index);
      }
      if (SlotData != null) {
        output.WriteMessageArray<SkillSlotData>(2, SlotData);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Index != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Index);
      }
      if (SlotData != null) {
        foreach (var slot in SlotData) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, slot);
        }
      }
      return size;
    }


    //IReadOnlySkillSlot
    int IReadOnlySkillSlot.Index { get => Index; }
    /// <summary>
    /// Builds a new list on every read, so changes to it do not reach SlotData.
    /// </summary>
    List<IReadOnlySkillSlotData> IReadOnlySkillSlot.SlotData { get => SlotData.Select(x => x as IReadOnlySkillSlotData).ToList(); }
    public IReadOnlyItemData AttackSkill
    {
      get
      {
        // Takes the first slot whose current item counts for the slot type, and otherwise falls
        // back to the item box's NoneItem; the other two skill properties work the same way.
        IReadOnlyItemData item;
        if (TryGetEquipItem(SkillSlotData.Types.SlotType.Attack, out item))
          return item;

        return itemBox_.NoneItem;
      }
    }

    public IReadOnlyItemData SupportSkill
    {
      get
      {
        IReadOnlyItemData item;
        if (TryGetEquipItem(SkillSlotData.Types.SlotType.Support, out item))
          return item;

        return itemBox_.NoneItem;
      }
    }

    public IReadOnlyItemData PassiveSkill
    {
      get
      {
        IReadOnlyItemData item;
        if (TryGetEquipItem(SkillSlotData.Types.SlotType.Passive, out item))
          return item;

        return itemBox_.NoneItem;
      }
    }

    //IReadOnlySkillSlot
    public IReadOnlyItemData CurrentSkill => Current.Item;
    /// <summary>
    /// Index is matched against each slot's own Index, not its list position, and the lookup throws
    /// ArgumentOutOfRangeException when no slot carries that number.
    /// </summary>
    public IReadOnlySkillSlotData Current => Get(Index);
    public IEnumerable<IReadOnlySkillSlotData> Items => SlotData;

    //IReadOnlySlot
    int IReadOnlySlot<IReadOnlySkillSlotData>.Index => Index;

    public void Init(IReadOnlyItemBox itemBox)
    {
      // Slots must be given the item box before their Item is read; this loop does that for slots
      // loaded by MergeFrom.
      itemBox_ = itemBox;
      foreach (var slot in SlotData)
      {
        slot.Init(itemBox);
      }

      changeEquipItemEvent_ = (_) => { };
      changeIndexEvent_ = (_, _) => { };
    }

    /// <summary>
    /// Replaces the slots with ones numbered 0 to count-1, all holding NoneItem. No unequip events
    /// fire, and Index is kept, so Current throws if Index is no longer a valid slot number.
    /// </summary>
    public void CreateSlot(int count)
    {
      SlotData.Clear();
      for (var i = 0; i < count; i++)
      {
        var slot = new SkillSlotData(i, itemBox_.NoneItem.Id, SkillSlotData.Types.SlotType.Any);
        slot.Init(itemBox_);
        SlotData.Add(slot);
      }
    }

    /// <summary>
    /// Each slot is numbered by SlotData.Count at the time it is added, so the numbers run 0, 1, 2
    /// in argument order.
    /// </summary>
    public void CreateSlot(params SkillSlotData.Types.SlotType[] slotTypes)
    {
      SlotData.Clear();
      foreach (var slotType in slotTypes)
      {
        var slot = new SkillSlotData(SlotData.Count, itemBox_.NoneItem.Id, slotType);
        slot.Init(itemBox_);
        SlotData.Add(slot);
      }
    }

    /// <summary>
    /// Numbers continue from the current count: with three slots, AddSlot(2) adds slots 3 and 4 of
    /// type Any.
    /// </summary>
    public void AddSlot(int count)
    {
      var startIndex = 0;
      if (SlotData.Count > 0)
      {
        startIndex = SlotData.Count;
      }

      for (var i = 0; i < count; i++)
      {
        var slot = new SkillSlotData(startIndex + i, itemBox_.NoneItem.Id, SkillSlotData.Types.SlotType.Any);
        slot.Init(itemBox_);
        SlotData.Add(slot);
      }
    }

    public void RegisterChangeEquipItemEvent(ChangeEquipItemHandler handler) => Utill.RegisterUniqueEvent(ref changeEquipItemEvent_, handler);

    public void RegisterChangeIndexEvent(ChangeIndexHandler handler) => Utill.RegisterUniqueEvent(ref changeIndexEvent_, handler);

    public IReadOnlyItemData GetItem(int index)
    {
      var slotData = getSlotData(index);
      return slotData.Item;
    }

    public bool TryGetEquipItem(SkillSlotData.Types.SlotType slotType, out IReadOnlyItemData item)
    {
      foreach (var slotData in SlotData)
      {
        if (!slotData.ContainsCurrentEquipItemSlotType(slotType)) continue;
        item = slotData.Item;
        return true;
      }

      item = null;
      return false;
    }

    public bool HasEquipped(int itemId)
    {
      foreach (var slotData in SlotData)
      {
        if (slotData.ItemId == itemId)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Throws when no slot has this number; the event receives the slot's item after equipping.
    /// </summary>
    public void Equip(int index, int itemId)
    {
      var slotData = getSlotData(index);

      slotData.Equip(itemId);
      changeEquipItemEvent_(slotData.Item);
      Dirty = DirtyFlag.ApplyDirty();
    }

    public void Equip(SkillSlotData.Types.SlotType slotType, int itemId)
    {
      // Uses the first slot whose types include slotType through ContainsSlotType, not the
      // current-item check that TryGetEquipItem uses, and throws KeyNotFoundException when no slot
      // has that type.
      var slotData = getSlotData(slotType);

      slotData.Equip(itemId);
      changeEquipItemEvent_(slotData.Item);
      Dirty = DirtyFlag.ApplyDirty();
    }

    public bool Unequip(SkillSlotData.Types.SlotType slotType)
    {
      var slotData = getSlotData(slotType);

      // Returns false without an event when the slot holds nothing.
      if (slotData.Equipped)
      {
        unequip(slotData);
        return true;
      }
      return false;
    }

    public bool Unequip(int index)
    {
      var slotData = getSlotData(index);

      if (slotData.Equipped)
      {
        unequip(slotData);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Unlike the slot-based overloads, this does not check Equipped; the first slot holding itemId
    /// is cleared.
    /// </summary>
    public bool UnequipByItemId(int itemId)
    {
      if (tryGetByItemId(itemId, out var slotData))
      {
        unequip(slotData);
        return true;
      }
      return false;
    }

    private void unequip(SkillSlotData slotData)
    {
      // The item is read before Unequip so that the event reports the item that was removed.
      var item = slotData.Item;
      slotData.Unequip();
      changeEquipItemEvent_(item);
      Dirty = DirtyFlag.ApplyDirty();
    }

    private SkillSlotData getSlotData(int index)
    {
      foreach (var slotData in SlotData)
      {
        if (slotData.Index == index)
        {
          return slotData;
        }
      }

      throw new ArgumentOutOfRangeException(string.Format("Exceeded maximum number of skill slots. Index: {0}", index));
    }

    public IReadOnlySkillSlotData Get(int index)
    {
      return getSlotData(index);
    }

    private SkillSlotData getSlotData(SkillSlotData.Types.SlotType slotType)
    {
      foreach (var slotData in SlotData)
      {
        if (slotData.ContainsSlotType(slotType))
        {
          return slotData;
        }
      }

      throw new KeyNotFoundException(string.Format("Specified SlotType not found. SlotType: {0}", slotType));
    }

    public IReadOnlySkillSlotData Get(SkillSlotData.Types.SlotType slotType)
    {
      return getSlotData(slotType);
    }

    private bool tryGetByItemId(int itemId, out SkillSlotData slotData)
    {
      foreach (var data in SlotData)
      {
        if (data.ItemId == itemId)
        {
          slotData = data;
          return true;
        }
      }

      slotData = null;
      return false;
    }

    public bool TryGetByItemId(int itemId, out IReadOnlySkillSlotData slotData)
    {
      if (tryGetByItemId(itemId, out var foundSlot))
      {
        slotData = foundSlot;
        return true;
      }

      slotData = null;
      return false;
    }


    public void Next()
    {
      // The change-index event fires even when Index is unchanged, as happens with a single slot.
      var prev = CurrentSkill;
      Index = getNextPrevIndex(1);
      var next = CurrentSkill;
      changeIndexEvent_(next, prev);
    }

    public void Prev()
    {
      var prev = CurrentSkill;
      Index = getNextPrevIndex(-1);
      var next = CurrentSkill;
      changeIndexEvent_(next, prev);
    }

    /// <summary>
    /// indexに直接数値を入れる
    /// </summary>
    /// <param name="index"></param>
    public void SetIndex(int index)
    {
      var prev = CurrentSkill;
      // Out-of-range values are clamped: with four slots, SetIndex(9) gives 3 and SetIndex(-2)
      // gives 0.
      Index = Math.Clamp(index, 0, SlotData.Count - 1);
      var next = CurrentSkill;
      changeIndexEvent_(next, prev);
    }

    /// <summary>
    /// マウスホイールやコントローラーなどの-1:1の値を使ってIndexを更新する
    /// </summary>
    /// <param name="value"></param>
    public void NextOrPrev(int value)
    {
      var prev = CurrentSkill;
      Index = getNextPrevIndex(value);
      var next = CurrentSkill;
      changeIndexEvent_(next, prev);
    }

    /// <summary>
    /// マウスホイールやコントローラーなどの-1:1の値を使ってスキルを取得する
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public IReadOnlySkillSlotData GetNextPrevItem(int value)
    {
      // Reads by list position rather than by slot number; the two agree while slots are numbered
      // by position, as CreateSlot and AddSlot number them. Index itself is not changed.
      var index = getNextPrevIndex(value);
      return SlotData[index];
    }

    /// <summary>
    /// マウスホイールやコントローラーなどの-1:1の値を使ってIndexを生成する
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private int getNextPrevIndex(int value)
    {
      // Wraps only one step, with no modulo: past the end goes to 0, and below 0 goes to the last
      // slot. With four slots, Index 3 and value 1 give 0, Index 0 and value -1 give 3, and Index
      // 1 and value 5 also give 0.
      if (SlotData.Count == 1) return 0;
      var nextIndex = Index + value;
      if (nextIndex >= SlotData.Count)
        return 0;
      
      if (nextIndex < 0)
        return SlotData.Count - 1;
      
      return nextIndex;
    }
  }
}
