/*
 * Stores an RGBA color as four float fields numbered 1 to 4 in a protocol-buffer message, and
 * ToUnity turns it into a UnityEngine.Color.
 */
namespace Game {
  using UnityEngine;

  public sealed class QuabetroColor : Google.ProtocolBuffers.Message, IReadOnlyQuabetroColor
  {
    /// <summary>
    /// All components start at 0, so a new instance is transparent black.
    /// </summary>
    public float R = 0f;
    public float G = 0f;
    public float B = 0f;
    public float A = 0f;

    static readonly QuabetroColor defaultInstance = new QuabetroColor();

    public QuabetroColor() {
    }

    public static QuabetroColor CreateInstance() {
      var instance = new QuabetroColor();
      instance.Finish();
      return instance;
    }

    public static QuabetroColor CreateEmpty() {
      return new QuabetroColor();
    }

    public static QuabetroColor DefaultInstance => defaultInstance;

    public override void Init() {
    }

    public override void Finish() {
    }

    public static QuabetroColor ParseFrom(byte[] data) {
      var instance = CreateInstance();
      instance.MergeFrom(data);
      return instance;
    }

    public static QuabetroColor ParseFrom(System.IO.Stream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    public static QuabetroColor ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      var instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    /// <summary>
    /// Tags 13, 21, 29 and 37 are fields 1 to 4 with wire type 5, the fixed 32-bit form used for
    /// floats. The same field numbers under any other wire type fall through to the default branch
    /// and are skipped.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          default:
            if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          case 13:
            input.ReadFloat(ref R);
            break;
          case 21:
            input.ReadFloat(ref G);
            break;
          case 29:
            input.ReadFloat(ref B);
            break;
          case 37:
            input.ReadFloat(ref A);
            break;
        }
      }
    }

    /// <summary>
    /// A component equal to 0f is not written. -0f compares equal to 0f, so it is dropped as well
    /// and reads back as +0f.
    /// </summary>
    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
      if (R != 0f) {
        output.WriteFloat(1, R);
      }
      if (G != 0f) {
        output.WriteFloat(2, G);
      }
      if (B != 0f) {
        output.WriteFloat(3, B);
      }
      if (A != 0f) {
        output.WriteFloat(4, A);
      }
    }

    public override int SerializedSize => CalcSerializedSize();

    int CalcSerializedSize() {
      var size = 0;
      if (R != 0f) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(1, R);
      }
      if (G != 0f) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(2, G);
      }
      if (B != 0f) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(3, B);
      }
      if (A != 0f) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize(4, A);
      }
      return size;
    }

    #region IReadOnlyQuabetroColor
    float IReadOnlyQuabetroColor.R => R;
    float IReadOnlyQuabetroColor.G => G;
    float IReadOnlyQuabetroColor.B => B;
    float IReadOnlyQuabetroColor.A => A;
    /// <summary>
    /// Builds a new Color from the four fields on each call, with no clamping here.
    /// </summary>
    public Color ToUnity() => new Color(R, G, B, A);
    #endregion
  }
}
