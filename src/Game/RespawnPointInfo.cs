/*
 * Describes a respawn location as a position vector and a point type, and serializes them as
 * protocol buffer field 1 (an embedded message) and field 2 (an enum varint). ParseFrom merges
 * input into a fresh instance from CreateInstance. WriteTo and CalcSerializedSize share the same
 * rules for which fields are emitted. The explicit interface members expose both fields read-only.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Game {
  #region Messages

  public sealed class RespawnPointInfo : pb::Message, IReadOnlyRespawnPointInfo {
    public static class Types {
      /// <summary>
      /// These numbers are the wire values; StartPoint, being 0, is the default that WriteTo leaves
      /// out.
      /// </summary>
      public enum PointType {
        StartPoint = 0,
        Camp = 1,
        Faucet = 2,
      }

    }
    #region Static

    private static readonly RespawnPointInfo defaultInstance = new RespawnPointInfo();

    #endregion

    public static RespawnPointInfo CreateInstance() {
      RespawnPointInfo result = new RespawnPointInfo();
      result.Finish();
      return result;
    }

    public static RespawnPointInfo CreateEmpty() {
      return new RespawnPointInfo();
    }

    public static RespawnPointInfo DefaultInstance {
      get { return defaultInstance; }
    }

    #region Construction

    public override void Init() {
    }

    public override void Finish() {
    }
    #endregion



    /// <summary>
    /// The new instance already holds a Position object, so input without field 1 still yields a
    /// non-null position.
    /// </summary>
    public static RespawnPointInfo ParseFrom(byte[] data) {
      RespawnPointInfo result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static RespawnPointInfo ParseFrom(global::System.IO.Stream input) {
      RespawnPointInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static RespawnPointInfo ParseFrom(pb::CodedInputStream input) {
      RespawnPointInfo result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region MergeFrom

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;

      // Tag 10 is field 1 with wire type 2 (length-delimited) and tag 16 is field 2 as a varint.
      // ReadMessage is handed the existing Position object, so the data is merged into it rather
      // than replacing it, and repeated occurrences combine.
      while (input.ReadTag(ref tag)) {
      switch (tag) {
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
          input.ReadMessage(Position);
          break;
        }
        case 16: {
          input.ReadEnum<global::Game.RespawnPointInfo.Types.PointType>(ref PointType);
          break;
        }
      }
      }
    }

    #region Properties

    public QuabetroVector3 Position = new QuabetroVector3();

    public global::Game.RespawnPointInfo.Types.PointType PointType = global::Game.RespawnPointInfo.Types.PointType.StartPoint;



    #endregion
    #endregion
    #region State
    #region Builders

    #endregion
    #region Serialization

    public override void WriteTo(pb::CodedOutputStream output) {
      // Position starts non-null, so field 1 is written even for a default vector unless a caller
      // assigns null.
      if (Position != null) {
        output.WriteMessage(1, Position);
      }
      if ((uint) PointType != 0U) {
        output.WriteEnum(2, (int) PointType, PointType);
      }
    }

    #endregion



    #region CachedSize

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must match WriteTo's conditions. For example, PointType Camp adds a one-byte tag and a
    /// one-byte value.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Position != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(1, Position);
      }
      if ((uint) PointType != 0U) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) PointType);
      }
      
      return size;
    }
    #endregion
    #endregion

    #region MessageLite Members

    IReadOnlyQuabetroVector3 IReadOnlyRespawnPointInfo.Position { get => Position; }

    global::Game.RespawnPointInfo.Types.PointType IReadOnlyRespawnPointInfo.PointType { get => PointType; }
    #endregion
  }

  #endregion
}

#endregion Designer generated code
