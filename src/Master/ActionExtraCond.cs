/*
 * Carries one extra condition for ActionCondCode: a condition kind and a string Key. MergeFrom
 * reads them, WriteTo writes them, and CalcSerializedSize reports matching sizes. Both fields are
 * skipped on output when they hold their defaults, NoneCondType and the empty string.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006

using pb = Google.ProtocolBuffers;
using scg = System.Collections.Generic;
using System;
using System.IO;


namespace Master
{
  public sealed class ActionExtraCond : pb::Message {
    private static readonly ActionExtraCond defaultInstance = new ActionExtraCond();
    public static class Types {
      public enum CondType {
        NoneCondType = 0,
        IfFalling = 1,
        IfPartyPlanInProgress = 2,
        IfCanMoving = 3,
        IfStatus = 4,
        IfNotStatus = 5,
        IfInteraction = 6,
        IfAfterAvoidance = 7,
        IfNotAfterAvoidance = 8,
        IfActionSkill = 9,
        IfAlive = 10,
      }

    }

    /// <summary>
    /// NoneCondType is 0, so an instance left at it with an empty Key serializes to zero bytes.
    /// </summary>
    public Types.CondType Type = Types.CondType.NoneCondType;
    public string Key = "";
    public ActionExtraCond() {}

    public static ActionExtraCond CreateInstance() {
      ActionExtraCond result = new ActionExtraCond();
      result.Finish();
      return result;
    }

    public static ActionExtraCond CreateEmpty() { return new ActionExtraCond(); }

    public static ActionExtraCond DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static ActionExtraCond ParseFrom(byte[] data) {
      ActionExtraCond result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ActionExtraCond ParseFrom(Stream input) {
      ActionExtraCond result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ActionExtraCond ParseFrom(pb::CodedInputStream input) {
      ActionExtraCond result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tag 8 is field 1 as a varint enum and 18 is field 2 as a length-delimited string. Tag 0 is
      // never valid. An end-group tag stops reading so the enclosing reader can continue.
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
          case 18: {
            // A repeated field 2 overwrites Key, so the last value read wins.
            input.ReadString(ref Key);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != Types.CondType.NoneCondType) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (Key != "") {
        output.WriteString(2, Key);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Type != Types.CondType.NoneCondType) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      // Example: Key "abc" costs 1 tag byte, 1 length byte and 3 bytes of UTF-8, so 5. Type
      // IfAlive (10) adds 2 more.
      if (Key != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Key);
      }
      return size;
    }

  }

}
