/*
 * Describes a frame-timing condition as a protobuf message: a frame type, a list of
 * ActionExtraCond sub-conditions, three integer frame values and an OnGround flag, plus three
 * ready-made presets. ParseFrom builds an instance with CreateInstance and fills it through
 * MergeFrom, which decodes tags one at a time. WriteTo emits only the fields that differ from
 * their defaults. CalcSerializedSize must add up exactly the same fields, so that SerializedSize
 * agrees with the bytes WriteTo writes. Nested conditions are read and sized through
 * ActionExtraCond's own methods.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006

using pb = Google.ProtocolBuffers;
using scg = System.Collections.Generic;
using System;
using System.IO;


namespace Master
{
  public sealed class ActionCondCode : pb::Message {
    private static readonly ActionCondCode defaultInstance = new ActionCondCode();
    /// <summary>
    /// The presets are shared public static instances with public fields, so a change made to one
    /// is seen by every caller that uses it. IfCanActionByNpc sets only the frame type and leaves
    /// Option empty.
    /// </summary>
    public static ActionCondCode IfCanActionByNpc = new ActionCondCode {
      Type = ActionCondCode.Types.FrameType.ActionRecovery,
    };
    public static ActionCondCode IfCanAction = new ActionCondCode {
      Type = ActionCondCode.Types.FrameType.Action,
      Option = new scg::List<ActionExtraCond> {
        new ActionExtraCond {
        Type = ActionExtraCond.Types.CondType.IfAlive
        },
      },
    };
    /// <summary>
    /// Matches IfCanAction except that OnGround is False. Because that differs from NoneBoolParam,
    /// WriteTo emits it as field 6.
    /// </summary>
    public static ActionCondCode IfCanInteraction = new ActionCondCode {
      Type = ActionCondCode.Types.FrameType.Action,
      OnGround = Game.BoolParam.False,
      Option = new scg::List<ActionExtraCond> {
        new ActionExtraCond {
        Type = ActionExtraCond.Types.CondType.IfAlive
        },
      },
    };
    public static class Types {
      public enum FrameType {
        Action = 0,
        Inaction = 1,
        ActionRecovery = 2,
        NextActionStart = 3,
        HitbackMove = 4,
        Any = 5,
        JustAfterAction = 6,
      }

    }

    /// <summary>
    /// Action is enum value 0 and the default, so it is never written. A reader that finds no field
    /// 1 keeps whatever Type the instance already holds.
    /// </summary>
    public Types.FrameType Type = Types.FrameType.Action;
    public scg::List<ActionExtraCond> Option = new scg::List<ActionExtraCond>();
    public int F = 0;
    public int IncF = 0;
    public int DecF = 0;
    public Game.BoolParam OnGround = Game.BoolParam.NoneBoolParam;
    public ActionCondCode() {}

    public static ActionCondCode CreateInstance() {
      ActionCondCode result = new ActionCondCode();
      result.Finish();
      return result;
    }

    public static ActionCondCode CreateEmpty() { return new ActionCondCode(); }

    public static ActionCondCode DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static ActionCondCode ParseFrom(byte[] data) {
      ActionCondCode result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ActionCondCode ParseFrom(Stream input) {
      ActionCondCode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ActionCondCode ParseFrom(pb::CodedInputStream input) {
      ActionCondCode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // A tag is the field number times 8 plus the wire type. So 8 is field 1 as a varint, 18 is
      // field 2 length-delimited, and 24, 32, 40 and 48 are fields 3 to 6 as varints. The loop
      // ends when ReadTag reports no more input. C# matches cases by value, so the early default
      // branch takes only tags not listed.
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
            // The public list may have been set to null, so it is recreated before reading. The
            // list object is passed in rather than replaced, so entries already in it are not
            // cleared by this step.
            if (Option == null) Option = new scg::List<ActionExtraCond>();
            input.ReadMessageArray(tag, Option, ActionExtraCond.CreateInstance);
            break;
          }
          case 24: {
            input.ReadInt32(ref F);
            break;
          }
          case 32: {
            input.ReadInt32(ref IncF);
            break;
          }
          case 40: {
            input.ReadInt32(ref DecF);
            break;
          }
          case 48: {
            input.ReadEnum(ref OnGround);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != Types.FrameType.Action) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (Option != null) {
        output.WriteMessageArray(2, Option);
      }
      if (F != 0) {
        output.WriteInt32(3, F);
      }
      if (IncF != 0) {
        output.WriteInt32(4, IncF);
      }
      if (DecF != 0) {
        output.WriteInt32(5, DecF);
      }
      if (OnGround != Game.BoolParam.NoneBoolParam) {
        output.WriteEnum(6, (int) OnGround, OnGround);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Example: Type ActionRecovery (2) and F 5, with everything else at its default, gives 2 bytes
    /// for field 1 plus 2 for field 3, so 4. An empty Option list adds nothing.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Type != Types.FrameType.Action) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if (Option != null) {
        foreach (ActionExtraCond i in Option) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, i);
        }
      }
      if (F != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, F);
      }
      if (IncF != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, IncF);
      }
      if (DecF != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, DecF);
      }
      if (OnGround != Game.BoolParam.NoneBoolParam) {
        size += pb::CodedOutputStream.ComputeEnumSize(6, (int) OnGround);
      }
      return size;
    }

  }

}
