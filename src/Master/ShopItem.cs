/*
 * Describes one shop entry as a protocol-buffer message with seven scalar fields, plus two helpers
 * that resolve its price and the item it is paid with. Parsing goes from ParseFrom to
 * CreateInstance to MergeFrom. WriteTo and CalcSerializedSize mirror each other field by field and
 * leave out zero integers and an empty Name. Because zeros are never written, a zero Price or
 * ExchangeItemId read from the wire is the default, and GetPrice and GetCostItemId treat it as a
 * cue to use their fallback.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master
{
  public sealed class ShopItem : pb::Message {
    #region id
    public int Id = 0;
    #endregion

    #region name
    public string Name = "";
    #endregion

    #region itemId
    public int ItemId = 0;
    #endregion

    #region itemUnitCount
    public int ItemUnitCount = 0;
    #endregion

    #region exchangeItemId
    public int ExchangeItemId = 0;
    #endregion

    #region price
    public int Price = 0;
    #endregion

    #region maxUnit
    public int MaxUnit = 0;
    #endregion
    
    #region ParseFrom byte[]
    public static ShopItem ParseFrom(byte[] data) {
      ShopItem result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    #endregion
    #region ParseFrom System.IO.Stream
    public static ShopItem ParseFrom(global::System.IO.Stream input) {
      ShopItem result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region ParseFrom pb::CodedInputStream
    public static ShopItem ParseFrom(pb::CodedInputStream input) {
      ShopItem result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region Construction
    public static ShopItem CreateInstance() {
      ShopItem result = new ShopItem();
      result.Finish();
      return result;
    }

    public static ShopItem CreateEmpty() {
      return new ShopItem();
    }

    /// <summary>
    /// Shared by every caller of DefaultInstance; its fields are public and writable, so changing
    /// them changes what all callers see.
    /// </summary>
    private static readonly ShopItem defaultInstance = new ShopItem();

    public static ShopItem DefaultInstance {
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
      // All fields except Name are varints, so the tags follow (field << 3) | wire type: 8, 18,
      // then 24 to 56 in steps of 8. If a tag repeats, its last value is kept.
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0: {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            // Unknown fields are read past and discarded, so a later WriteTo does not reproduce
            // them.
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
            input.ReadInt32(ref ItemId);
            break;
          }
          case 32: {
            input.ReadInt32(ref ItemUnitCount);
            break;
          }
          case 40: {
            input.ReadInt32(ref ExchangeItemId);
            break;
          }
          case 48: {
            input.ReadInt32(ref Price);
            break;
          }
          case 56: {
            input.ReadInt32(ref MaxUnit);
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
      if (ItemId != 0) {
        output.WriteInt32(3, ItemId);
      }
      if (ItemUnitCount != 0) {
        output.WriteInt32(4, ItemUnitCount);
      }
      if (ExchangeItemId != 0) {
        output.WriteInt32(5, ExchangeItemId);
      }
      if (Price != 0) {
        output.WriteInt32(6, Price);
      }
      if (MaxUnit != 0) {
        output.WriteInt32(7, MaxUnit);
      }
    }

    #endregion

    #region Size
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Checks the same conditions as WriteTo, so the two must change together. Example: Price 100
    /// costs a 1-byte tag plus a 1-byte varint, which is 2 bytes; Price 300 needs a 2-byte varint,
    /// which is 3 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (ItemId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, ItemId);
      }
      if (ItemUnitCount != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, ItemUnitCount);
      }
      if (ExchangeItemId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, ExchangeItemId);
      }
      if (Price != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, Price);
      }
      if (MaxUnit != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(7, MaxUnit);
      }
      return size;
    }

    #endregion

    #region Helpers
    /// <summary>
    /// A zero Price falls back to the PurchasePrice of the template for ItemId. For example, Price
    /// 0 with ItemId 12 returns template 12's PurchasePrice, while Price 50 returns 50. Any nonzero
    /// value, including a negative one, is returned as it is.
    /// </summary>
    public int GetPrice() {
      return Price == 0 ? Game.G.FindItemById(ItemId, true).PurchasePrice : Price;
    }

    /// <summary>
    /// ExchangeItemId 0 falls back to Game.KeyItem.GOLD_ITEM_TEMPLATE_ID; any other value is
    /// returned unchanged.
    /// </summary>
    public int GetCostItemId() {
      return ExchangeItemId == 0 ? Game.KeyItem.GOLD_ITEM_TEMPLATE_ID : ExchangeItemId;
    }
    #endregion
  }
}
