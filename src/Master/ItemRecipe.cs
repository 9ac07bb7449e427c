/*
 * Models a recipe record as a protobuf message with an id, the created item's id, a CreateType,
 * repeated DetailIngredient and AbilityChart sub-messages, two repeated int lists and a Priority.
 * ParseFrom starts from CreateInstance and hands the input to MergeFrom. MergeFrom dispatches on
 * each tag and passes nested messages to their own factories. WriteTo writes fields 1 to 8 in
 * order, skipping defaults and null lists. CalcSerializedSize repeats the same conditions, so a
 * new field must be added to all three methods under one number.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006

using pb = Google.ProtocolBuffers;
using scg = System.Collections.Generic;
using System.IO;


namespace Master
{
  public sealed class ItemRecipe : pb::Message {
    private static readonly ItemRecipe defaultInstance = new ItemRecipe();
    public int Id = 0;
    public int CreateItemId = 0;
    /// <summary>
    /// Item is 0 and the default, so only CampCooking is ever written as field 3.
    /// </summary>
    public Types.CreateType CreateType = Types.CreateType.Item;
    public scg::List<Types.DetailIngredient> DetailIngredient = new scg::List<Types.DetailIngredient>();
    public scg::List<Types.AbilityChart> AbilityChart = new scg::List<Types.AbilityChart>();
    /// <summary>
    /// Both lists are plain int lists, numbered 6 and 7 on the wire. Nothing here ties their
    /// lengths or order to each other.
    /// </summary>
    public scg::List<int> ProposerIds = new scg::List<int>();
    public scg::List<int> ProposerMessages = new scg::List<int>();
    public int Priority = 0;
    public ItemRecipe() {}

    /// <summary>
    /// CreateInstance and CreateEmpty differ only by the call to Finish. Finish is empty in this
    /// class, so both yield a fresh object with empty lists.
    /// </summary>
    public static ItemRecipe CreateInstance() {
      ItemRecipe result = new ItemRecipe();
      result.Finish();
      return result;
    }

    public static ItemRecipe CreateEmpty() { return new ItemRecipe(); }

    /// <summary>
    /// The default instance is built with new and shared by every caller. Its lists are mutable, so
    /// adding to them changes it for all callers.
    /// </summary>
    public static ItemRecipe DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    /// <summary>
    /// Each overload works on a fresh instance, so fields absent from the input keep their declared
    /// defaults and lists start empty.
    /// </summary>
    public static ItemRecipe ParseFrom(byte[] data) {
      ItemRecipe result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ItemRecipe ParseFrom(Stream input) {
      ItemRecipe result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ItemRecipe ParseFrom(pb::CodedInputStream input) {
      ItemRecipe result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tags 8, 16, 24 and 64 are fields 1, 2, 3 and 8 as varints. Tags 34 and 42 are fields 4 and
      // 5 as length-delimited messages. Tag 0 is rejected, an end-group tag ends this message, and
      // any other unknown tag is skipped.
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
            input.ReadInt32(ref CreateItemId);
            break;
          }
          case 24: {
            input.ReadEnum(ref CreateType);
            break;
          }
          case 34: {
            if (DetailIngredient == null) DetailIngredient = new scg::List<Types.DetailIngredient>();
            input.ReadMessageArray(tag, DetailIngredient, Types.DetailIngredient.CreateInstance);
            break;
          }
          case 42: {
            if (AbilityChart == null) AbilityChart = new scg::List<Types.AbilityChart>();
            input.ReadMessageArray(tag, AbilityChart, Types.AbilityChart.CreateInstance);
            break;
          }
          // Fields 6 and 7 each accept two wire forms. Tags 48 and 56 carry one varint per tag.
          // Tags 50 and 58 are the length-delimited form that packs several values behind one tag.
          // ReadInt32Array receives the tag so it can tell which form it has.
          case 48:
          case 50: {
            if (ProposerIds == null) ProposerIds = new scg::List<int>();
            input.ReadInt32Array(tag, ProposerIds);
            break;
          }
          case 56:
          case 58: {
            if (ProposerMessages == null) ProposerMessages = new scg::List<int>();
            input.ReadInt32Array(tag, ProposerMessages);
            break;
          }
          case 64: {
            input.ReadInt32(ref Priority);
            break;
          }
        }
      }
    }

    /// <summary>
    /// A null list is skipped. An empty list is still passed to the array writer.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (CreateItemId != 0) {
        output.WriteInt32(2, CreateItemId);
      }
      if (CreateType != Types.CreateType.Item) {
        output.WriteEnum(3, (int) CreateType, CreateType);
      }
      if (DetailIngredient != null) {
        output.WriteMessageArray(4, DetailIngredient);
      }
      if (AbilityChart != null) {
        output.WriteMessageArray(5, AbilityChart);
      }
      if (ProposerIds != null) {
        output.WriteInt32Array(6, ProposerIds);
      }
      if (ProposerMessages != null) {
        output.WriteInt32Array(7, ProposerMessages);
      }
      if (Priority != 0) {
        output.WriteInt32(8, Priority);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Each branch must use the same field number and condition as the matching write in WriteTo.
    /// Otherwise SerializedSize disagrees with the bytes actually written.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (CreateItemId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, CreateItemId);
      }
      if (CreateType != Types.CreateType.Item) {
        size += pb::CodedOutputStream.ComputeEnumSize(3, (int) CreateType);
      }
      // ComputeMessageSize covers the tag, a length prefix and the sub-message's own
      // SerializedSize. Changes to DetailIngredient or AbilityChart therefore feed through here.
      if (DetailIngredient != null) {
        foreach (Types.DetailIngredient i in DetailIngredient) {
          size += pb::CodedOutputStream.ComputeMessageSize(4, i);
        }
      }
      if (AbilityChart != null) {
        foreach (Types.AbilityChart i in AbilityChart) {
          size += pb::CodedOutputStream.ComputeMessageSize(5, i);
        }
      }
      // Each element counts its own field-6 or field-7 tag. For example, ProposerIds {3, 200}
      // gives 2 + 3 = 5 bytes, since 200 needs a two-byte varint. This matches only while
      // WriteInt32Array writes each value with its own tag.
      if (ProposerIds != null) {
        foreach (int i in ProposerIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, i);
        }
      }
      if (ProposerMessages != null) {
        foreach (int i in ProposerMessages) {
          size += pb::CodedOutputStream.ComputeInt32Size(7, i);
        }
      }
      if (Priority != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(8, Priority);
      }
      return size;
    }

    public static class Types {
      public enum CreateType {
        Item = 0,
        CampCooking = 1,
      }

      /// <summary>
      /// One ingredient line holds two strings: Name as field 1 and RequireDesc as field 2. Both
      /// are omitted when empty, so an all-empty entry still takes a field-4 slot in the parent but
      /// has no body bytes.
      /// </summary>
      public sealed class DetailIngredient : pb::Message {
        private static readonly DetailIngredient defaultInstance = new DetailIngredient();
        public string Name = "";
        public string RequireDesc = "";
        public DetailIngredient() {}

        public static DetailIngredient CreateInstance() {
          DetailIngredient result = new DetailIngredient();
          result.Finish();
          return result;
        }

        public static DetailIngredient CreateEmpty() { return new DetailIngredient(); }

        public static DetailIngredient DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static DetailIngredient ParseFrom(byte[] data) {
          DetailIngredient result = CreateInstance();
          result.MergeFrom(data);
          return result;
        }

        public static DetailIngredient ParseFrom(Stream input) {
          DetailIngredient result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        public static DetailIngredient ParseFrom(pb::CodedInputStream input) {
          DetailIngredient result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        public override void MergeFrom(pb::CodedInputStream input) {
          uint tag = 0;
          // Tag 10 is field 1 and tag 18 is field 2, both length-delimited strings. A later
          // occurrence of either overwrites the earlier value.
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
              case 10: {
                input.ReadString(ref Name);
                break;
              }
              case 18: {
                input.ReadString(ref RequireDesc);
                break;
              }
            }
          }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
          if (Name != "") {
            output.WriteString(1, Name);
          }
          if (RequireDesc != "") {
            output.WriteString(2, RequireDesc);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if (Name != "") {
            size += pb::CodedOutputStream.ComputeStringSize(1, Name);
          }
          if (RequireDesc != "") {
            size += pb::CodedOutputStream.ComputeStringSize(2, RequireDesc);
          }
          return size;
        }

      }

      /// <summary>
      /// An ability entry holds AbilityDesc as string field 1 and Value as varint field 2. Each is
      /// skipped when at its default.
      /// </summary>
      public sealed class AbilityChart : pb::Message {
        private static readonly AbilityChart defaultInstance = new AbilityChart();
        public string AbilityDesc = "";
        public int Value = 0;
        public AbilityChart() {}

        public static AbilityChart CreateInstance() {
          AbilityChart result = new AbilityChart();
          result.Finish();
          return result;
        }

        public static AbilityChart CreateEmpty() { return new AbilityChart(); }

        public static AbilityChart DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static AbilityChart ParseFrom(byte[] data) {
          AbilityChart result = CreateInstance();
          result.MergeFrom(data);
          return result;
        }

        public static AbilityChart ParseFrom(Stream input) {
          AbilityChart result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        public static AbilityChart ParseFrom(pb::CodedInputStream input) {
          AbilityChart result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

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
              // Tag 10 is field 1 as a length-delimited string; tag 16 is field 2 as a varint.
              case 10: {
                input.ReadString(ref AbilityDesc);
                break;
              }
              case 16: {
                input.ReadInt32(ref Value);
                break;
              }
            }
          }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
          if (AbilityDesc != "") {
            output.WriteString(1, AbilityDesc);
          }
          if (Value != 0) {
            output.WriteInt32(2, Value);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if (AbilityDesc != "") {
            size += pb::CodedOutputStream.ComputeStringSize(1, AbilityDesc);
          }
          // Example: AbilityDesc "ATK" and Value 30 give 1 + 1 + 3 = 5 bytes plus 2, so 7. As a
          // field-5 entry in ItemRecipe, a tag and a one-byte length bring it to 9.
          if (Value != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(2, Value);
          }
          return size;
        }

      }

    }

  }

}
