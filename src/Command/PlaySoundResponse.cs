/*
 * Carries a sound name, a play type, a frame delay and an avatar key, and converts them to and
 * from protocol buffer wire format as fields 1 to 4. ParseFrom creates a default instance, and
 * MergeFrom reads tags into the public fields, keeping the last value when a field repeats and
 * skipping unknown fields. WriteTo writes, and CalcSerializedSize counts, only the fields that
 * differ from their defaults.
 */
using Google.ProtocolBuffers;
namespace Command {
  public sealed class PlaySoundResponse : Google.ProtocolBuffers.Message {

    public string SoundName = "";
    /// <summary>
    /// Bgm is 0, so a message holding Bgm carries no field 2, and decoders fall back to Bgm.
    /// </summary>
    public PlaySoundResponse.Types.PlayType PlayType = PlaySoundResponse.Types.PlayType.Bgm;
    /// <summary>
    /// A negative delay is legal on the wire, but it encodes as a ten-byte varint plus its tag,
    /// eleven bytes in all.
    /// </summary>
    public int DelayFrame = 0;
    public string AvatarKey = "";

    public PlaySoundResponse() {
    }

    public static PlaySoundResponse CreateInstance() {
      PlaySoundResponse result = new PlaySoundResponse();
      result.Finish();
      return result;
    }

    public static PlaySoundResponse CreateEmpty() {
      return new PlaySoundResponse();
    }

    /// <summary>
    /// Returns one instance shared by every caller. Its public fields are writable, so a change
    /// made through it is seen by all users of DefaultInstance.
    /// </summary>
    public static PlaySoundResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }
    
    public static PlaySoundResponse ParseFrom(byte[] data) {
      PlaySoundResponse result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static PlaySoundResponse ParseFrom(System.IO.Stream input) {
      PlaySoundResponse result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static PlaySoundResponse ParseFrom(CodedInputStream input) {
      PlaySoundResponse result = CreateInstance();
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
          case 10: {
            // Tag 10 is field 1 with the length-delimited wire type (1 << 3 | 2).
            input.ReadString(ref SoundName);
            break;
          }
          case 16: {
            input.ReadEnum<PlaySoundResponse.Types.PlayType>(ref PlayType);
            break;
          }
          case 24: {
            input.ReadInt32(ref DelayFrame);
            break;
          }
          case 34: {
            input.ReadString(ref AvatarKey);
            break;
          }
        }
      }
    }

    public override void WriteTo(CodedOutputStream output) {
      // An empty SoundName writes no field 1. The reader then keeps its own empty default, so an
      // empty name and a missing one cannot be told apart on the wire.
      if(SoundName != "") {
        output.WriteString(1, SoundName);
      }
      if(PlayType != PlaySoundResponse.Types.PlayType.Bgm) {
        output.WriteEnum(2, (int) PlayType, PlayType);
      }
      if(DelayFrame != 0) {
        output.WriteInt32(3, DelayFrame);
      }
      if(AvatarKey != "") {
        output.WriteString(4, AvatarKey);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if(SoundName != "") {
        size += CodedOutputStream.ComputeStringSize(1, SoundName);
      }
      if(PlayType != PlaySoundResponse.Types.PlayType.Bgm) {
        size += CodedOutputStream.ComputeEnumSize(2, (int) PlayType);
      }
      if(DelayFrame != 0) {
        size += CodedOutputStream.ComputeInt32Size(3, DelayFrame);
      }
      if(AvatarKey != "") {
        size += CodedOutputStream.ComputeStringSize(4, AvatarKey);
      }
      return size;
    }

    private static readonly PlaySoundResponse defaultInstance = new PlaySoundResponse();
    public static class Types {
      public enum PlayType {
        Bgm = 0,
        Se = 1,
        Voice = 2,
      }
    }
  }
}
