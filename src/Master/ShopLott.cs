/*
 * Holds an id, a name and two integer lists, ShopIds and ShopProbs, as a protocol-buffer message.
 * ParseFrom builds an instance and MergeFrom appends decoded values to the lists. WriteTo and
 * CalcSerializedSize write Id and Name only when they differ from their defaults and write each
 * list whenever it is non-null. Nothing in this type checks that the two lists have the same
 * length or pairs their entries.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master
{
  public sealed class ShopLott : pb::Message {
    #region id
    public int Id = 0;
    #endregion

    #region name
    public string Name = "";
    #endregion

    #region shopIds
    public System.Collections.Generic.List<int> ShopIds = new System.Collections.Generic.List<int>();
    #endregion

    #region shopProbs
    public System.Collections.Generic.List<int> ShopProbs = new System.Collections.Generic.List<int>();
    #endregion
    
    #region ParseFrom byte[]
    public static ShopLott ParseFrom(byte[] data) {
      ShopLott result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    #endregion
    #region ParseFrom System.IO.Stream
    public static ShopLott ParseFrom(global::System.IO.Stream input) {
      ShopLott result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region ParseFrom pb::CodedInputStream
    public static ShopLott ParseFrom(pb::CodedInputStream input) {
      ShopLott result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region Construction
    public static ShopLott CreateInstance() {
      ShopLott result = new ShopLott();
      result.Finish();
      return result;
    }

    public static ShopLott CreateEmpty() {
      return new ShopLott();
    }

    /// <summary>
    /// One static instance is returned by every DefaultInstance call; mutating its lists or fields
    /// affects every holder.
    /// </summary>
    private static readonly ShopLott defaultInstance = new ShopLott();

    public static ShopLott DefaultInstance {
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
          // Tag 24 is field 3 sent as separate varints, and tag 26 is the same field as one packed
          // length-delimited block; ReadInt32Array accepts both under one case. Field 4 works the
          // same way with tags 32 and 34.
          case 24:
          case 26: {
            if (ShopIds == null) ShopIds = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ShopIds);
            break;
          }
          case 32:
          case 34: {
            // The list is rebuilt if a caller nulled it; otherwise new values are added after
            // existing ones, so a second merge lengthens the list.
            if (ShopProbs == null) ShopProbs = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, ShopProbs);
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
      // An empty but non-null list still reaches WriteInt32Array, while a null list is skipped
      // outright.
      if (ShopIds != null) {
        output.WriteInt32Array(3, ShopIds);
      }
      if (ShopProbs != null) {
        output.WriteInt32Array(4, ShopProbs);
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
      if (ShopIds != null) {
        // Example: ShopIds [1, 200] adds (1 + 1) + (1 + 2) = 5 bytes, which is one tag byte each
        // plus a one-byte and a two-byte varint.
        foreach (int element in ShopIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, element);
        }
      }
      if (ShopProbs != null) {
        foreach (int element in ShopProbs) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      return size;
    }

    #endregion
  }
}
