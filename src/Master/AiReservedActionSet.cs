/*
 * Defines a protocol-buffer message holding an identifier, a set key, a name and nine numbered
 * slots. Each slot pairs a skill-id string with a list of ReservedActionOption messages. The
 * ParseFrom overloads build a fresh instance through CreateInstance and hand it to MergeFrom,
 * which dispatches on each wire tag and builds nested options through
 * ReservedActionOption.CreateInstance. WriteTo emits fields 1 to 21 in ascending order, and
 * CalcSerializedSize repeats the same per-field choices so that SerializedSize describes the same
 * fields WriteTo writes. Slot n stores its skill id in field 2n+2 and its options in field 2n+3.
 */
namespace Master {
  /// <summary>
  /// Every field is public and starts at "" or an empty list, which are exactly the values WriteTo
  /// and CalcSerializedSize treat as absent, so a new instance reports a SerializedSize of 0.
  /// </summary>
  public sealed class AiReservedActionSet : Google.ProtocolBuffers.Message {
    public string Id = "";
    public string SetKey = "";
    public string Name = "";
    public string ActionSkillId1 = "";
    /// <summary>
    /// Callers can replace or null these public lists, which is why MergeFrom recreates a null list
    /// before appending and WriteTo and CalcSerializedSize skip a null one.
    /// </summary>
    public System.Collections.Generic.List<ReservedActionOption> Option1 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId2 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option2 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId3 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option3 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId4 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option4 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId5 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option5 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId6 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option6 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId7 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option7 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId8 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option8 = new System.Collections.Generic.List<ReservedActionOption>();
    public string ActionSkillId9 = "";
    public System.Collections.Generic.List<ReservedActionOption> Option9 = new System.Collections.Generic.List<ReservedActionOption>();
    /// <summary>
    /// Built once when the type is first used and returned by DefaultInstance to every caller;
    /// since its fields are public and mutable, a change made through it is seen by all of them.
    /// </summary>
    private static readonly AiReservedActionSet defaultInstance = new AiReservedActionSet();

    public AiReservedActionSet()
    {
    }

    /// <summary>
    /// Finish is empty, so this currently yields the same state as CreateEmpty; every ParseFrom
    /// overload goes through this method, so any setup placed in Finish also reaches parsed
    /// instances.
    /// </summary>
    public static AiReservedActionSet CreateInstance() {
      var result = new AiReservedActionSet();
      result.Finish();
      return result;
    }

    public static AiReservedActionSet CreateEmpty()
    {
      return new AiReservedActionSet();
    }

    public static AiReservedActionSet DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }

    /// <summary>
    /// Each overload parses into a brand-new instance, so the result never carries data from an
    /// earlier object; the byte-array and stream forms rely on the base Message MergeFrom overloads
    /// for those input types.
    /// </summary>
    public static AiReservedActionSet ParseFrom(byte[] data)
    {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static AiReservedActionSet ParseFrom(global::System.IO.Stream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static AiReservedActionSet ParseFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Reads tag after tag until ReadTag reports the end of input. A tag is the field number times
    /// 8 plus the wire type, so case 10 is field 1 with wire type 2 (length-delimited) and case 130
    /// is field 16 (16*8+2). A repeated string field is read into the same member each time, so the
    /// last value read wins, while option lists are appended to, so merging into a filled instance
    /// keeps its existing options.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input)
    {
      uint tag = 0;

      while (input.ReadTag(ref tag))
      {
        switch (tag)
        {
          // Zero is never a valid field key, so parsing stops with an exception instead of
          // treating it as data.
          case 0:
            {
              throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
            }
          // An end-group tag means this message was being read as a group and its end has been
          // reached, so control returns to the caller; any other unknown tag is skipped and its
          // bytes are not stored, so they are lost if the object is written back out.
          default:
            {
              if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
              {
                return;
              }
              input.SkipField();
              break;
            }
          case 10: {
            (input).ReadString(ref Id);
            break;
          }
          case 18: {
            (input).ReadString(ref SetKey);
            break;
          }
          case 26: {
            (input).ReadString(ref Name);
            break;
          }
          // Skill-id tags follow 16n+18 for slot n: slot 1 gives 34 and slot 9 gives 162.
          case 34: {
            (input).ReadString(ref ActionSkillId1);
            break;
          }
          // Option tags follow 16n+26 for slot n, so slot 1 is 42 (field 5) and slot 9 is 170;
          // ReadMessageArray builds each element with the lambda and adds it to the slot's list.
          case 42: {
            if (Option1 == null) Option1 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option1, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 50: {
            (input).ReadString(ref ActionSkillId2);
            break;
          }
          case 58: {
            if (Option2 == null) Option2 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option2, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 66: {
            (input).ReadString(ref ActionSkillId3);
            break;
          }
          case 74: {
            if (Option3 == null) Option3 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option3, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 82: {
            (input).ReadString(ref ActionSkillId4);
            break;
          }
          case 90: {
            if (Option4 == null) Option4 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option4, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 98: {
            (input).ReadString(ref ActionSkillId5);
            break;
          }
          case 106: {
            if (Option5 == null) Option5 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option5, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 114: {
            (input).ReadString(ref ActionSkillId6);
            break;
          }
          case 122: {
            if (Option6 == null) Option6 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option6, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          // From field 16 onward the tag value exceeds 127, so its varint key takes two bytes on
          // the wire; the switch still matches the decoded value.
          case 130: {
            (input).ReadString(ref ActionSkillId7);
            break;
          }
          case 138: {
            if (Option7 == null) Option7 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option7, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 146: {
            (input).ReadString(ref ActionSkillId8);
            break;
          }
          case 154: {
            if (Option8 == null) Option8 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option8, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
          case 162: {
            (input).ReadString(ref ActionSkillId9);
            break;
          }
          case 170: {
            if (Option9 == null) Option9 = new System.Collections.Generic.List<ReservedActionOption>();
            (input).ReadMessageArray(tag, Option9, () => Master.ReservedActionOption.CreateInstance());
            break;
          }
        }
      }
    }

    /// <summary>
    /// Emits fields in ascending number order and skips a string equal to "", so an empty string
    /// costs no bytes and still reads back as "" because that is the starting value. A list is
    /// passed on whenever it is not null.
    /// </summary>
    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (SetKey != "") {
        output.WriteString(2, SetKey);
      }
      if (Name != "") {
        output.WriteString(3, Name);
      }
      if (ActionSkillId1 != "") {
        output.WriteString(4, ActionSkillId1);
      }
      if (Option1 != null) {
        output.WriteMessageArray(5, Option1);
      }
      if (ActionSkillId2 != "") {
        output.WriteString(6, ActionSkillId2);
      }
      if (Option2 != null) {
        output.WriteMessageArray(7, Option2);
      }
      if (ActionSkillId3 != "") {
        output.WriteString(8, ActionSkillId3);
      }
      if (Option3 != null) {
        output.WriteMessageArray(9, Option3);
      }
      if (ActionSkillId4 != "") {
        output.WriteString(10, ActionSkillId4);
      }
      if (Option4 != null) {
        output.WriteMessageArray(11, Option4);
      }
      if (ActionSkillId5 != "") {
        output.WriteString(12, ActionSkillId5);
      }
      if (Option5 != null) {
        output.WriteMessageArray(13, Option5);
      }
      if (ActionSkillId6 != "") {
        output.WriteString(14, ActionSkillId6);
      }
      if (Option6 != null) {
        output.WriteMessageArray(15, Option6);
      }
      if (ActionSkillId7 != "") {
        output.WriteString(16, ActionSkillId7);
      }
      if (Option7 != null) {
        output.WriteMessageArray(17, Option7);
      }
      if (ActionSkillId8 != "") {
        output.WriteString(18, ActionSkillId8);
      }
      if (Option8 != null) {
        output.WriteMessageArray(19, Option8);
      }
      if (ActionSkillId9 != "") {
        output.WriteString(20, ActionSkillId9);
      }
      if (Option9 != null) {
        output.WriteMessageArray(21, Option9);
      }
    }

    /// <summary>
    /// Recomputed on every read with no caching, so each read walks all nine option lists again.
    /// </summary>
    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must make the same skip decisions as WriteTo, field for field, or the reported size will not
    /// match the bytes written. Example: Id = "abc" adds ComputeStringSize(1, "abc") = 1 tag byte +
    /// 1 length byte + 3 bytes of text = 5.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (SetKey != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(2, SetKey);
      }
      if (Name != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(3, Name);
      }
      if (ActionSkillId1 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(4, ActionSkillId1);
      }
      // Each option adds its own tag, a length prefix and its encoded body; a null or empty list
      // adds nothing.
      if (Option1 != null) {
        foreach (Master.ReservedActionOption element in Option1) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(5, element);
        }
      }
      if (ActionSkillId2 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(6, ActionSkillId2);
      }
      if (Option2 != null) {
        foreach (Master.ReservedActionOption element in Option2) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(7, element);
        }
      }
      if (ActionSkillId3 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(8, ActionSkillId3);
      }
      if (Option3 != null) {
        foreach (Master.ReservedActionOption element in Option3) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(9, element);
        }
      }
      if (ActionSkillId4 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(10, ActionSkillId4);
      }
      if (Option4 != null) {
        foreach (Master.ReservedActionOption element in Option4) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(11, element);
        }
      }
      if (ActionSkillId5 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(12, ActionSkillId5);
      }
      if (Option5 != null) {
        foreach (Master.ReservedActionOption element in Option5) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(13, element);
        }
      }
      if (ActionSkillId6 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(14, ActionSkillId6);
      }
      if (Option6 != null) {
        foreach (Master.ReservedActionOption element in Option6) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(15, element);
        }
      }
      if (ActionSkillId7 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(16, ActionSkillId7);
      }
      if (Option7 != null) {
        foreach (Master.ReservedActionOption element in Option7) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(17, element);
        }
      }
      if (ActionSkillId8 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(18, ActionSkillId8);
      }
      if (Option8 != null) {
        foreach (Master.ReservedActionOption element in Option8) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(19, element);
        }
      }
      if (ActionSkillId9 != "") {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize(20, ActionSkillId9);
      }
      if (Option9 != null) {
        foreach (Master.ReservedActionOption element in Option9) {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(21, element);
        }
      }
      return size;
    }
  }
}
