/*
 * Describes one item in the master data as a protocol-buffer message, with helpers that answer
 * questions about the item through Game.G lookups. ParseFrom creates an instance and MergeFrom
 * fills the fields. WriteTo and CalcSerializedSize emit the fields in ascending field-number order
 * and omit strings equal to "", zero numbers, an ItemType whose numeric value is 0, a false
 * IsReplenished and null lists. The helpers read the public fields at call time, so changing Id,
 * ItemType, Rarity or PackedItemIds changes their answers.
 */
using System.Linq;
using pb = global::Google.ProtocolBuffers;

namespace Master
{
  public sealed class ItemTemplate : pb::Message {
    #region id
    public int Id = 0;
    #endregion

    #region name
    public string Name = "";
    #endregion

    #region itemType
    public Game.ItemType ItemType = Game.ItemType.NoItemType;
    #endregion

    #region defaultMaxCount
    public int DefaultMaxCount = 0;
    #endregion

    #region useConsumeCount
    public int UseConsumeCount = 0;
    #endregion

    #region actionSkillIdOnUse
    public string ActionSkillIdOnUse = "";
    #endregion

    #region actionSkillIdOnGet
    public string ActionSkillIdOnGet = "";
    #endregion

    #region packedItemIds
    /// <summary>
    /// Field 11 on the wire; PackItems turns these ids into templates.
    /// </summary>
    public System.Collections.Generic.List<int> PackedItemIds = new System.Collections.Generic.List<int>();
    #endregion

    #region passive
    public string Passive = "";
    #endregion

    #region desc
    public string Desc = "";
    #endregion

    #region icon
    public string Icon = "";
    #endregion

    #region purchasePrice
    public int PurchasePrice = 0;
    #endregion

    #region salePrice
    public int SalePrice = 0;
    #endregion

    #region dropSe
    public string DropSe = "";
    #endregion

    #region rarity
    public int Rarity = 0;
    #endregion

    #region changeParams
    /// <summary>
    /// Field 19; each element is written as its own length-delimited nested message.
    /// </summary>
    public System.Collections.Generic.List<ItemChangeParam> ChangeParams = new System.Collections.Generic.List<ItemChangeParam>();
    #endregion

    #region sort
    public int Sort = 0;
    #endregion

    #region isReplenished
    public bool IsReplenished = false;
    #endregion
    
    #region ParseFrom byte[]
    public static ItemTemplate ParseFrom(byte[] data) {
      ItemTemplate result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    #endregion
    #region ParseFrom System.IO.Stream
    public static ItemTemplate ParseFrom(global::System.IO.Stream input) {
      ItemTemplate result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region ParseFrom pb::CodedInputStream
    public static ItemTemplate ParseFrom(pb::CodedInputStream input) {
      ItemTemplate result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region Construction
    public static ItemTemplate CreateInstance() {
      ItemTemplate result = new ItemTemplate();
      result.Finish();
      return result;
    }

    public static ItemTemplate CreateEmpty() {
      return new ItemTemplate();
    }

    private static readonly ItemTemplate defaultInstance = new ItemTemplate();

    public static ItemTemplate DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    #endregion

    #region Initialize and Finish
    public override void Init() {
    }
    
    public override void Finish() {
    }

    #endregion

    #region MergeFrom (pb::CodedInputStream)

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Field numbers 6, 9 and 10 have no case, so their entries reach default and are skipped.
      // Tag 128 is field 16 as a varint; from field 16 upward each tag takes two bytes.
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 8: {
            input.ReadInt32(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref Name);
            break;
          }
          case 24: {
            input.ReadEnum<Game.ItemType>(ref ItemType);
            break;
          }
          case 32: {
            input.ReadInt32(ref DefaultMaxCount);
            break;
          }
          case 40: {
            input.ReadInt32(ref UseConsumeCount);
            break;
          }
          case 58: {
            input.ReadString(ref ActionSkillIdOnUse);
            break;
          }
          case 66: {
            input.ReadString(ref ActionSkillIdOnGet);
            break;
          }
          case 88:
          case 90: {
            if (PackedItemIds == null) PackedItemIds = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, PackedItemIds);
            break;
          }
          case 98: {
            input.ReadString(ref Passive);
            break;
          }
          case 106: {
            input.ReadString(ref Desc);
            break;
          }
          case 114: {
            input.ReadString(ref Icon);
            break;
          }
          case 120: {
            input.ReadInt32(ref PurchasePrice);
            break;
          }
          case 128: {
            input.ReadInt32(ref SalePrice);
            break;
          }
          case 138: {
            input.ReadString(ref DropSe);
            break;
          }
          case 144: {
            input.ReadInt32(ref Rarity);
            break;
          }
          case 154: {
            if (ChangeParams == null) ChangeParams = new System.Collections.Generic.List<ItemChangeParam>();
            // Each length-delimited entry is decoded into a new object from
            // ItemChangeParam.CreateInstance and added to ChangeParams.
            input.ReadMessageArray<ItemChangeParam>(tag, ChangeParams, ItemChangeParam.CreateInstance);
            break;
          }
          case 160: {
            input.ReadInt32(ref Sort);
            break;
          }
          case 168: {
            input.ReadBool(ref IsReplenished);
            break;
          }
        }
      }
    }

    #endregion
  
    #region WriteTo pb_imp::CodedOutputStream
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if ((int) ItemType != 0) {
        output.WriteEnum(3, (int) ItemType, ItemType);
      }
      if (DefaultMaxCount != 0) {
        output.WriteInt32(4, DefaultMaxCount);
      }
      if (UseConsumeCount != 0) {
        output.WriteInt32(5, UseConsumeCount);
      }
      if (ActionSkillIdOnUse != "") {
        output.WriteString(7, ActionSkillIdOnUse);
      }
      if (ActionSkillIdOnGet != "") {
        output.WriteString(8, ActionSkillIdOnGet);
      }
      if (PackedItemIds != null) {
        output.WriteInt32Array(11, PackedItemIds);
      }
      if (Passive != "") {
        output.WriteString(12, Passive);
      }
      if (Desc != "") {
        output.WriteString(13, Desc);
      }
      if (Icon != "") {
        output.WriteString(14, Icon);
      }
      if (PurchasePrice != 0) {
        output.WriteInt32(15, PurchasePrice);
      }
      if (SalePrice != 0) {
        output.WriteInt32(16, SalePrice);
      }
      if (DropSe != "") {
        output.WriteString(17, DropSe);
      }
      if (Rarity != 0) {
        output.WriteInt32(18, Rarity);
      }
      if (ChangeParams != null) {
        output.WriteMessageArray<ItemChangeParam>(19, ChangeParams);
      }
      if (Sort != 0) {
        output.WriteInt32(20, Sort);
      }
      // Only true is written, so false and an absent field look the same after a round trip.
      if (IsReplenished) {
        output.WriteBool(21, IsReplenished);
      }
    }

    #endregion

    #region Size
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if ((int) ItemType != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(3, (int) ItemType);
      }
      if (DefaultMaxCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, DefaultMaxCount);
      }
      if (UseConsumeCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, UseConsumeCount);
      }
      if (ActionSkillIdOnUse != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, ActionSkillIdOnUse);
      }
      if (ActionSkillIdOnGet != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, ActionSkillIdOnGet);
      }
      if (PackedItemIds != null) {
        foreach (int element in PackedItemIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(11, element);
        }
      }
      if (Passive != "") {
        size += pb::CodedOutputStream.ComputeStringSize(12, Passive);
      }
      if (Desc != "") {
        size += pb::CodedOutputStream.ComputeStringSize(13, Desc);
      }
      if (Icon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(14, Icon);
      }
      if (PurchasePrice != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(15, PurchasePrice);
      }
      if (SalePrice != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(16, SalePrice);
      }
      if (DropSe != "") {
        size += pb::CodedOutputStream.ComputeStringSize(17, DropSe);
      }
      if (Rarity != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(18, Rarity);
      }
      // ComputeMessageSize counts the tag, the length prefix and the nested message's own
      // serialized size for each element.
      if (ChangeParams != null) {
        foreach (ItemChangeParam element in ChangeParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(19, element);
        }
      }
      if (Sort != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(20, Sort);
      }
      if (IsReplenished) {
        size += pb::CodedOutputStream.ComputeBoolSize(21, IsReplenished);
      }
      return size;
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Looks up the template with id 0, the id that IsNone reports as none.
    /// </summary>
    public static ItemTemplate NoneItem {
      get { return Game.G.FindItemById(0, true); }
    }

    /// <summary>
    /// Enum.ToObject does not check membership, so a rarity with no named member, such as 99,
    /// yields (RarityRank)99 rather than an exception. RarityToColor behaves the same way.
    /// </summary>
    public static Game.RarityRank RarityToRank(int rarity) {
      return (Game.RarityRank) System.Enum.ToObject(typeof(Game.RarityRank), rarity);
    }

    public static Game.RarityColor RarityToColor(int rarity) {
      return (Game.RarityColor) System.Enum.ToObject(typeof(Game.RarityColor), rarity);
    }

    public Game.RarityRank GetRarityRank() {
      return RarityToRank(Rarity);
    }

    public Game.RarityColor GetRarityColor() {
      return RarityToColor(Rarity);
    }

    /// <summary>
    /// Falls back to the inventory-wide default when DefaultMaxCount is 0 or negative:
    /// DefaultMaxCount 5 gives 5, while 0 gives Game.G.Inventory.DefaultItemMaxCount.
    /// </summary>
    public int MaxCount {
      get { return DefaultMaxCount > 0 ? DefaultMaxCount : Game.G.Inventory.DefaultItemMaxCount; }
    }

    public bool IsEquipmentItem {
      get { return Game.G.ExistsEquipmentParamById(Id); }
    }

    public bool IsNone {
      get { return Id == 0; }
    }

    public bool IsKeyIngredient {
      get { return ContainsItemType(Game.ItemType.KeyIngredient); }
    }

    public bool IsSubIngredient {
      get { return ContainsItemType(Game.ItemType.SubIngredient); }
    }

    public bool IsSeasoning {
      get { return ContainsItemType(Game.ItemType.Seasoning); }
    }

    /// <summary>
    /// True when ItemType is KeyIngredient, SubIngredient or Seasoning; because ItemType holds one
    /// value, at most one of the three checks can match.
    /// </summary>
    public bool IsIngredient {
      get { return IsKeyIngredient || IsSubIngredient || IsSeasoning; }
    }

    public EquipmentParam EquipmentParam {
      get { return Game.G.FindEquipmentParamById(Id, true); }
    }

    public System.Collections.Generic.List<SkillTreeNode> Nodes {
      get { return Game.G.FindSkillTreeNodeById(Id, true); }
    }

    /// <summary>
    /// Matches either AttackTech or SupportTech through the params form of ContainsItemType.
    /// </summary>
    public bool IsActiveSkillItem {
      get { return ContainsItemType(Game.ItemType.AttackTech, Game.ItemType.SupportTech); }
    }

    public bool IsPassiveItem {
      get { return ContainsItemType(Game.ItemType.PassiveItem); }
    }

    public bool IsAmuletItem {
      get { return ContainsItemType(Game.ItemType.Amulet); }
    }

    /// <summary>
    /// Both conditions must hold: ItemType must appear in the configured list, and Rarity must be
    /// at or above MinRarity. With MinRarity 3, a listed type at rarity 2 is not special.
    /// </summary>
    public bool IsSpecialItem {
      get { return Game.G.SpecialItemMessageConfig.ItemType.Contains(ItemType) && Rarity >= Game.G.SpecialItemMessageConfig.MinRarity; }
    }

    public Game.SkillSlotData.Types.SlotType SlotType {
      get { return Game.SkillSlotData.ItemTypeToSlotType(ItemType); }
    }

    /// <summary>
    /// Null and "" both count as having no skill.
    /// </summary>
    public bool ValidActionSkill {
      get { return !string.IsNullOrEmpty(ActionSkillIdOnUse); }
    }

    /// <summary>
    /// Performs the lookup with ActionSkillIdOnUse even when ValidActionSkill is false.
    /// </summary>
    public ActionSkillTemplate ActionSkill {
      get { return Game.G.FindActionSkillById(ActionSkillIdOnUse, true); }
    }

    /// <summary>
    /// Select is lazy, so each enumeration calls FindItemById again for every id. A null
    /// PackedItemIds makes Select throw ArgumentNullException when this getter runs.
    /// </summary>
    public System.Collections.Generic.IEnumerable<ItemTemplate> PackItems {
      get { return PackedItemIds.Select(id => Game.G.FindItemById(id, true)); }
    }

    /// <summary>
    /// Compares ItemType with each argument in order and stops at the first match; a call with no
    /// arguments returns false.
    /// </summary>
    public bool ContainsItemType(params Game.ItemType[] itemTypes) {
      for (int i = 0; i < itemTypes.Length; i++) {
        if (ItemType == itemTypes[i]) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Finds the exclusive-item entry keyed by this item's Id, then walks FigureTemplateIds while
    /// counting positions and returns the Available flag at the first matching position. Example:
    /// FigureTemplateIds [3, 7] and Available [true, false] with figureTemplateId 7 match at index
    /// 1 and return false. A missing entry or a missing id also returns false, so callers cannot
    /// tell these cases apart.
    /// </summary>
    public bool IsAvailableFigure(int figureTemplateId) {
      FigureExclusiveItem exclusiveItem;
      if (Game.G.TryGetFigureExclusiveItemById(Id, out exclusiveItem)) {
        int index = 0;
        foreach (int templateId in exclusiveItem.FigureTemplateIds) {
          if (figureTemplateId == templateId) {
            // Available needs an entry at the matched position; a shorter list makes this indexer
            // throw ArgumentOutOfRangeException.
            return exclusiveItem.Available[index];
          }
          index++;
        }
      }
      return false;
    }
    #endregion
  }
}
