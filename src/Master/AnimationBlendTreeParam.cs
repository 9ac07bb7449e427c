/*
 * Holds a string and two floats as a protocol-buffer message and converts them to and from the
 * wire format. Each ParseFrom overload builds an instance through CreateInstance and feeds its
 * input to MergeFrom, which sets the public fields tag by tag. WriteTo and CalcSerializedSize walk
 * the same three fields in field-number order and leave out any field still equal to "" or 0F, so
 * an all-default message is zero bytes long.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master
{
  public sealed class AnimationBlendTreeParam : pb::Message {
    #region blendTreeString
    public string BlendTreeString = "";
    #endregion

    #region floatXValue
    public float FloatXValue = 0F;
    #endregion

    #region floatYValue
    public float FloatYValue = 0F;
    #endregion
    
    #region ParseFrom byte[]
    public static AnimationBlendTreeParam ParseFrom(byte[] data) {
      AnimationBlendTreeParam result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    #endregion
    #region ParseFrom System.IO.Stream
    public static AnimationBlendTreeParam ParseFrom(global::System.IO.Stream input) {
      AnimationBlendTreeParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region ParseFrom pb::CodedInputStream
    public static AnimationBlendTreeParam ParseFrom(pb::CodedInputStream input) {
      AnimationBlendTreeParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region Construction
    public static AnimationBlendTreeParam CreateInstance() {
      AnimationBlendTreeParam result = new AnimationBlendTreeParam();
      result.Finish();
      return result;
    }

    public static AnimationBlendTreeParam CreateEmpty() {
      return new AnimationBlendTreeParam();
    }

    private static readonly AnimationBlendTreeParam defaultInstance = new AnimationBlendTreeParam();

    public static AnimationBlendTreeParam DefaultInstance {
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
      // Each tag is (field number << 3) | wire type: 10 is field 1 as a length-delimited string,
      // and 21 and 29 are fields 2 and 3 as fixed 32-bit floats. A field read twice is
      // overwritten, so the last occurrence wins.
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0: {
            // Tag 0 would mean field number 0, which the wire format never uses, so the input is
            // rejected.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            // An end-group tag ends this message and returns control to the enclosing reader.
            // Every other unrecognized tag is skipped and dropped, so WriteTo will not reproduce
            // it.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 10: {
            input.ReadString(ref BlendTreeString);
            break;
          }
          case 21: {
            input.ReadFloat(ref FloatXValue);
            break;
          }
          case 29: {
            input.ReadFloat(ref FloatYValue);
            break;
          }
        }
      }
    }

    #endregion
  
    #region WriteTo pb_imp::CodedOutputStream
    public override void WriteTo(pb::CodedOutputStream output) {
      if (BlendTreeString != "") {
        output.WriteString(1, BlendTreeString);
      }
      // -0F compares equal to 0F, so it is not written and reads back as 0F; NaN compares unequal
      // and is written.
      if (FloatXValue != 0F) {
        output.WriteFloat(2, FloatXValue);
      }
      if (FloatYValue != 0F) {
        output.WriteFloat(3, FloatYValue);
      }
    }

    #endregion

    #region Size
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (BlendTreeString != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, BlendTreeString);
      }
      if (FloatXValue != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(2, FloatXValue);
      }
      if (FloatYValue != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, FloatYValue);
      }
      return size;
    }

    #endregion
  }
}
