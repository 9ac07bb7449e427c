/*
 * Protocol-buffer record of two ingredient ids and three dish ids, all stored as int32. ParseFrom
 * creates an instance and fills it through MergeFrom. WriteTo and CalcSerializedSize emit only
 * non-zero fields, in field order 1 to 5, so 0 also serves as "not set".
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  #region Messages
  public sealed class DishRecipe : pb::Message {
    public DishRecipe() {
    }
    
    private static readonly DishRecipe defaultInstance = new DishRecipe();
    /// <summary>
    /// Finish is empty, so this and CreateEmpty give the same fresh all-zero record.
    /// </summary>
    public static DishRecipe CreateInstance() { DishRecipe obj = new DishRecipe(); obj.Finish(); return obj; }
    
    public static DishRecipe CreateEmpty() { return new DishRecipe(); }
    
    public static DishRecipe DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static DishRecipe ParseFrom(byte[] data) {
      DishRecipe obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static DishRecipe ParseFrom(global::System.IO.Stream input) {
      DishRecipe obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static DishRecipe ParseFrom(pb::CodedInputStream input) {
      DishRecipe obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Each case is field n as a varint with tag n &lt;&lt; 3: 8, 16, 24, 32 and 40 for fields 1 to
    /// 5. If a tag appears again, its value overwrites the earlier one. Unknown fields are skipped,
    /// tag 0 throws, and an end-group tag stops reading.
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
            input.ReadInt32(ref MainIngredientId);
            break;
          }
          case 16: {
            input.ReadInt32(ref SubIngredientId);
            break;
          }
          case 24: {
            input.ReadInt32(ref Dish_1);
            break;
          }
          case 32: {
            input.ReadInt32(ref Dish_2);
            break;
          }
          case 40: {
            input.ReadInt32(ref Dish_3);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// A recipe with only MainIngredientId set writes one field. An all-zero recipe writes nothing
    /// and gives an empty byte sequence.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (MainIngredientId != 0) {
        output.WriteInt32(1, MainIngredientId);
      }
      if (SubIngredientId != 0) {
        output.WriteInt32(2, SubIngredientId);
      }
      if (Dish_1 != 0) {
        output.WriteInt32(3, Dish_1);
      }
      if (Dish_2 != 0) {
        output.WriteInt32(4, Dish_2);
      }
      if (Dish_3 != 0) {
        output.WriteInt32(5, Dish_3);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// Each non-zero field adds one tag byte plus its varint length. For example, MainIngredientId
    /// 5 costs 2 bytes, while any negative int32 takes 10 value bytes as a varint.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (MainIngredientId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, MainIngredientId);
      }
      if (SubIngredientId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, SubIngredientId);
      }
      if (Dish_1 != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Dish_1);
      }
      if (Dish_2 != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Dish_2);
      }
      if (Dish_3 != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, Dish_3);
      }
      return size;
    }
    #endregion
    
    /// <summary>
    /// Zero means absent on the wire, so an id of 0 cannot be told apart from an unset one.
    /// </summary>
    public int MainIngredientId = 0;
    public int SubIngredientId = 0;
    public int Dish_1 = 0;
    public int Dish_2 = 0;
    public int Dish_3 = 0;
  }
  
  #endregion
  
}
