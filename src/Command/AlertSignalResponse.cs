/*
 * Carries an alert kind, a position, a float Range and a figure id, and encodes them to or decodes
 * them from protocol buffer wire format as fields 1 to 4. The static ParseFrom overloads create a
 * default instance and pass the input to MergeFrom. WriteTo and CalcSerializedSize test the same
 * fields in the same order, so the computed size equals the bytes written. Position starts as an
 * empty object and is decoded in place.
 */
using Google.ProtocolBuffers;
using System;
using Game;

namespace Command {
  public sealed class AlertSignalResponse : Google.ProtocolBuffers.Message {

    public AlertSignalResponse.Types.AlertType Type = AlertSignalResponse.Types.AlertType.Debug;
    /// <summary>
    /// This field is not null after construction, so WriteTo emits field 2 even when Position was
    /// never changed. The scalar fields, by contrast, are dropped while they hold their defaults.
    /// </summary>
    public QuabetroVector3 Position = new QuabetroVector3();
    public float Range = 0f;
    public int FigureId = 0;

    public AlertSignalResponse() {
    }

    public static AlertSignalResponse CreateInstance() {
      AlertSignalResponse result = new AlertSignalResponse();
      result.Finish();
      return result;
    }

    public static AlertSignalResponse CreateEmpty() {
      return new AlertSignalResponse();
    }

    public static AlertSignalResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static AlertSignalResponse ParseFrom(byte[] data) {
      AlertSignalResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static AlertSignalResponse ParseFrom(System.IO.Stream input) {
      AlertSignalResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static AlertSignalResponse ParseFrom(CodedInputStream input) {
      AlertSignalResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(CodedInputStream input) {
      uint tag = 0;
      int field_number;
      while(input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            throw InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 8: {
            input.ReadEnum<AlertSignalResponse.Types.AlertType>(ref Type);
            break;
          }
          case 18: {
            // Tag 18 is field 2 with the length-delimited wire type (2 << 3 | 2). The bytes are
            // read into the existing Position object rather than a new one.
            input.ReadMessage(Position);
            break;
          }
          // Tag 29 is field 3 with the fixed 32-bit wire type (3 << 3 | 5), so Range always takes
          // four bytes after its tag.
          case 29: {
            input.ReadFloat(ref Range);
            break;
          }
          case 32: {
            input.ReadInt32(ref FigureId);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      if(Type != AlertSignalResponse.Types.AlertType.Debug) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if(Position != null) {
        output.WriteMessage(2, Position);
      }
      // Negative zero compares equal to 0f and is not sent; NaN compares unequal to 0f and is
      // sent.
      if(Range != 0f) {
        output.WriteFloat(3, Range);
      }
      if(FigureId != 0) {
        output.WriteInt32(4, FigureId);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(Type != AlertSignalResponse.Types.AlertType.Debug) {
        size += CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if(Position != null) {
        size += CodedOutputStream.ComputeMessageSize(2, Position);
      }
      if(Range != 0f) {
        size += CodedOutputStream.ComputeFloatSize(3, Range);
      }
      if(FigureId != 0) {
        size += CodedOutputStream.ComputeInt32Size(4, FigureId);
      }
      return size;
    }
    
    private static readonly AlertSignalResponse defaultInstance = new AlertSignalResponse();
    public static class Types {
      public enum AlertType {
        Debug = 0,
        Infight = 1,
        SkillEvent = 2,
      }
    }
  }
}
