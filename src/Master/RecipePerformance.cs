/*
 * Represents a recipe performance as a protobuf message: an Id and an ordered list of
 * PerformanceCode steps. Each step holds a PerformanceType, a Frame and several integer and string
 * parameters. Parsing goes through CreateInstance and MergeFrom, which hands each field-2 entry to
 * PerformanceCode's own reader. WriteTo and CalcSerializedSize apply the same default-skipping
 * rules, so SerializedSize equals the written length.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006

using pb = Google.ProtocolBuffers;
using scg = System.Collections.Generic;
using System;
using System.IO;


namespace Master
{
  public sealed class RecipePerformance : pb::Message {
    private static readonly RecipePerformance defaultInstance = new RecipePerformance();
    public int Id = 0;
    /// <summary>
    /// Steps are written in list order and read back in the order they appear, so the sequence
    /// survives a round trip.
    /// </summary>
    public scg::List<Types.PerformanceCode> Performance = new scg::List<Types.PerformanceCode>();
    public RecipePerformance() {}

    public static RecipePerformance CreateInstance() {
      RecipePerformance result = new RecipePerformance();
      result.Finish();
      return result;
    }

    public static RecipePerformance CreateEmpty() { return new RecipePerformance(); }

    public static RecipePerformance DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static RecipePerformance ParseFrom(byte[] data) {
      RecipePerformance result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static RecipePerformance ParseFrom(Stream input) {
      RecipePerformance result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static RecipePerformance ParseFrom(pb::CodedInputStream input) {
      RecipePerformance result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tag 8 is field 1 as a varint and tag 18 is field 2 as a length-delimited nested message.
      // Unknown tags are skipped, tag 0 throws, and an end-group tag returns early.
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
          case 18: {
            // The list is recreated if a caller set it to null. It is then filled in place rather
            // than replaced.
            if (Performance == null) Performance = new scg::List<Types.PerformanceCode>();
            input.ReadMessageArray(tag, Performance, Types.PerformanceCode.CreateInstance);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Performance != null) {
        output.WriteMessageArray(2, Performance);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      // Each step adds its tag, length prefix and body. For example, one step with Type Chat and
      // Frame 30 has a 4-byte body, so 6 bytes in all. With Id 7 the whole message is 2 + 6 = 8
      // bytes.
      if (Performance != null) {
        foreach (Types.PerformanceCode i in Performance) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, i);
        }
      }
      return size;
    }

    public static class Types {
      /// <summary>
      /// Emote is 0 and the default for PerformanceCode.Type, so an Emote step writes no field 1.
      /// </summary>
      public enum PerformanceType {
        Emote = 0,
        Chat = 1,
        GetItem = 2,
        PreferenceValueEmote = 3,
        PreferenceValueChat = 4,
        ShowAbilityUp = 5,
        ShowSkillUp = 6,
      }

      public sealed class PerformanceCode : pb::Message {
        private static readonly PerformanceCode defaultInstance = new PerformanceCode();
        /// <summary>
        /// Every field here is optional on the wire. A step left at all defaults, an Emote at frame
        /// 0 with an empty Key, serializes to an empty body.
        /// </summary>
        public PerformanceType Type = PerformanceType.Emote;
        public int Frame = 0;
        public int Id = 0;
        public string Key = "";
        public int Index = 0;
        public int MemberIndex = 0;
        public PerformanceCode() {}

        /// <summary>
        /// CreateInstance calls the empty Finish, so it returns the same fresh defaults as
        /// CreateEmpty. It is the factory RecipePerformance passes to ReadMessageArray.
        /// </summary>
        public static PerformanceCode CreateInstance() {
          PerformanceCode result = new PerformanceCode();
          result.Finish();
          return result;
        }

        public static PerformanceCode CreateEmpty() { return new PerformanceCode(); }

        public static PerformanceCode DefaultInstance {
          get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static PerformanceCode ParseFrom(byte[] data) {
          PerformanceCode result = CreateInstance();
          result.MergeFrom(data);
          return result;
        }

        public static PerformanceCode ParseFrom(Stream input) {
          PerformanceCode result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        public static PerformanceCode ParseFrom(pb::CodedInputStream input) {
          PerformanceCode result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }

        /// <summary>
        /// Tags 8, 16, 24, 40 and 48 are fields 1, 2, 3, 5 and 6 as varints. Tag 34 is field 4 as a
        /// length-delimited string. Field numbers follow declaration order, which WriteTo and
        /// CalcSerializedSize also use.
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
                input.ReadEnum(ref Type);
                break;
              }
              case 16: {
                input.ReadInt32(ref Frame);
                break;
              }
              case 24: {
                input.ReadInt32(ref Id);
                break;
              }
              case 34: {
                input.ReadString(ref Key);
                break;
              }
              case 40: {
                input.ReadInt32(ref Index);
                break;
              }
              case 48: {
                input.ReadInt32(ref MemberIndex);
                break;
              }
            }
          }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
          if (Type != PerformanceType.Emote) {
            output.WriteEnum(1, (int) Type, Type);
          }
          if (Frame != 0) {
            output.WriteInt32(2, Frame);
          }
          if (Id != 0) {
            output.WriteInt32(3, Id);
          }
          if (Key != "") {
            output.WriteString(4, Key);
          }
          if (Index != 0) {
            output.WriteInt32(5, Index);
          }
          if (MemberIndex != 0) {
            output.WriteInt32(6, MemberIndex);
          }
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        /// <summary>
        /// This must stay in step with WriteTo: the same six conditions, field numbers and value
        /// types. Otherwise the size reported through SerializedSize, and the size
        /// RecipePerformance counts for each step, will not match the bytes written.
        /// </summary>
        private int CalcSerializedSize() {
          int size = 0;
          if (Type != PerformanceType.Emote) {
            size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
          }
          if (Frame != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(2, Frame);
          }
          if (Id != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(3, Id);
          }
          if (Key != "") {
            size += pb::CodedOutputStream.ComputeStringSize(4, Key);
          }
          if (Index != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(5, Index);
          }
          if (MemberIndex != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(6, MemberIndex);
          }
          return size;
        }

      }

    }

  }

}
