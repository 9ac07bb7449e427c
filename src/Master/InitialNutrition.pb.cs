/*
 * Protocol-buffer record of an id and five int32 nutrient amounts. ParseFrom starts from a fresh
 * instance and fills it through MergeFrom. WriteTo and CalcSerializedSize emit only non-zero
 * fields in field order 1 to 6, so the size matches the bytes written and a missing field reads
 * back as zero.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  #region Messages
  public sealed class InitialNutrition : pb::Message {
    public InitialNutrition() {
    }
    
    private static readonly InitialNutrition defaultInstance = new InitialNutrition();
    /// <summary>
    /// Finish is empty, so this gives the same fresh all-zero record as CreateEmpty.
    /// </summary>
    public static InitialNutrition CreateInstance() { InitialNutrition obj = new InitialNutrition(); obj.Finish(); return obj; }
    
    public static InitialNutrition CreateEmpty() { return new InitialNutrition(); }
    
    public static InitialNutrition DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static InitialNutrition ParseFrom(byte[] data) {
      InitialNutrition obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static InitialNutrition ParseFrom(global::System.IO.Stream input) {
      InitialNutrition obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static InitialNutrition ParseFrom(pb::CodedInputStream input) {
      InitialNutrition obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Tags are field numbers shifted left three bits with varint type 0: 8, 16, 24, 32, 40 and 48
    /// for fields 1 to 6. For example, 32 &gt;&gt; 3 = 4, which is Fat. Later occurrences overwrite
    /// earlier ones. Unknown tags are skipped, 0 throws, and an end-group tag stops reading.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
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
          case 16: {
            input.ReadInt32(ref Carbohydrates);
            break;
          }
          case 24: {
            input.ReadInt32(ref Vitamin);
            break;
          }
          case 32: {
            input.ReadInt32(ref Fat);
            break;
          }
          case 40: {
            input.ReadInt32(ref Protein);
            break;
          }
          case 48: {
            input.ReadInt32(ref Mineral);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// An all-zero record writes no bytes, and parsing no bytes gives an all-zero record.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Carbohydrates != 0) {
        output.WriteInt32(2, Carbohydrates);
      }
      if (Vitamin != 0) {
        output.WriteInt32(3, Vitamin);
      }
      if (Fat != 0) {
        output.WriteInt32(4, Fat);
      }
      if (Protein != 0) {
        output.WriteInt32(5, Protein);
      }
      if (Mineral != 0) {
        output.WriteInt32(6, Mineral);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// For example, Carbohydrates 300 adds 1 tag byte plus a 2-byte varint, 3 bytes in all. A
    /// negative value takes 10 varint bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Carbohydrates != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, Carbohydrates);
      }
      if (Vitamin != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Vitamin);
      }
      if (Fat != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Fat);
      }
      if (Protein != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, Protein);
      }
      if (Mineral != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, Mineral);
      }
      return size;
    }
    #endregion
    
    /// <summary>
    /// Declared in the same order as field numbers 1 to 6 on the wire. A value of 0 is never
    /// written.
    /// </summary>
    public int Id = 0;
    public int Carbohydrates = 0;
    public int Vitamin = 0;
    public int Fat = 0;
    public int Protein = 0;
    public int Mineral = 0;
  }
  
  #endregion
  
}
