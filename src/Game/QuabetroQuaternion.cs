/*
 * Holds a quaternion as four public float fields and converts it to and from the protocol buffer
 * wire format, with fields 1 to 4 carrying X, Y, Z and W as 32-bit floats. ParseFrom creates an
 * instance and fills it through MergeFrom. AngleAxis builds a rotation from degrees and an axis,
 * and the * operators apply a quaternion to a vector. WriteTo and CalcSerializedSize follow the
 * same rule: a zero component is left out, and parsing restores it as 0F.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
using System;

namespace Game
{
  #region Messages

  public sealed class QuabetroQuaternion : pb::Message, IReadOnlyQuabetroQuaternion
  {

    #region Static

    private static readonly QuabetroQuaternion defaultInstance = new QuabetroQuaternion();

    #endregion

    /// <summary>
    /// Differs from CreateEmpty only by the call to Finish, which does nothing here, so both return
    /// an all-zero quaternion.
    /// </summary>
    public static QuabetroQuaternion CreateInstance()
    {
      QuabetroQuaternion result = new QuabetroQuaternion();
      result.Finish();
      return result;
    }

    public static QuabetroQuaternion CreateEmpty()
    {
      return new QuabetroQuaternion();
    }

    public static QuabetroQuaternion DefaultInstance
    {
      get { return defaultInstance; }
    }

    #region Construction

    public QuabetroQuaternion()
    {
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }
    #endregion



    /// <summary>
    /// Starts from an all-zero instance and merges the input into it, so any component missing from
    /// the data stays 0F.
    /// </summary>
    public static QuabetroQuaternion ParseFrom(byte[] data)
    {
      QuabetroQuaternion result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static QuabetroQuaternion ParseFrom(global::System.IO.Stream input)
    {
      QuabetroQuaternion result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static QuabetroQuaternion ParseFrom(pb::CodedInputStream input)
    {
      QuabetroQuaternion result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region MergeFrom

    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;

      // Each tag is field number * 8 + wire type, so 13, 21, 29 and 37 are fields 1 to 4 with wire
      // type 5, a fixed 4-byte float. A field seen twice keeps its last value, and unknown fields
      // are skipped.
      while (input.ReadTag(ref tag))
      {
        switch (tag)
        {
          case 0:
            {
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
          default:
            {
              if (pb::WireFormat.IsEndGroupTag(tag))
              {
                return;
              }
              input.SkipField();
              break;
            }
          case 13:
            {
              input.ReadFloat(ref X);
              break;
            }
          case 21:
            {
              input.ReadFloat(ref Y);
              break;
            }
          case 29:
            {
              input.ReadFloat(ref Z);
              break;
            }
          case 37:
            {
              input.ReadFloat(ref W);
              break;
            }
        }
      }
    }

    #region Properties

    public float X = 0F;

    public float Y = 0F;

    public float Z = 0F;

    public float W = 0F;

    float IReadOnlyQuabetroQuaternion.X { get => X; }

    float IReadOnlyQuabetroQuaternion.Y { get => Y; }

    float IReadOnlyQuabetroQuaternion.Z { get => Z; }

    float IReadOnlyQuabetroQuaternion.W { get => W; }



    #endregion
    #endregion
    #region State

    public QuabetroQuaternion(float x, float y, float z, float w)
    {
      X = x;
      Y = y;
      Z = z;
      W = w;
    }

    public QuabetroQuaternion(QuabetroQuaternion quaternion)
    {
      X = quaternion.X;
      Y = quaternion.Y;
      Z = quaternion.Z;
      W = quaternion.W;
    }

    /// <summary>
    /// For (1,2,3,4) this yields "(1,2,3,4)"; each component is formatted by float.ToString.
    /// </summary>
    public string ShowValue() => $"({X.ToString()},{Y.ToString()},{Z.ToString()},{W.ToString()})";

    /// <summary>
    /// Takes the angle in degrees and returns (axis * sin(a/2), cos(a/2)) from the normalized axis;
    /// 90 degrees about (0,0,2) gives roughly (0,0,0.7071,0.7071).
    /// </summary>
    public static QuabetroQuaternion AngleAxis(float angle, IReadOnlyQuabetroVector3 axis)
    {
      QuabetroVector3 nAxis = axis.Normalized;
      double angle2Rad = angle * Math.PI / 180;

      var x = (float)(nAxis.X * Math.Sin(angle2Rad / 2));
      var y = (float)(nAxis.Y * Math.Sin(angle2Rad / 2));
      var z = (float)(nAxis.Z * Math.Sin(angle2Rad / 2));
      var w = (float)(Math.Cos(angle2Rad / 2));

      return new QuabetroQuaternion(x,y,z,w);
    }

    public static QuabetroVector3 operator *(QuabetroQuaternion quaternion, QuabetroVector3 vector3) => multi(quaternion, vector3);

    public static QuabetroVector3 operator *(QuabetroQuaternion quaternion, IReadOnlyQuabetroVector3 vector3) => multi(quaternion, vector3);

    /// <summary>
    /// Computes q * (v, 0) * conjugate(q): the first four lines form the Hamilton product with v as
    /// a pure quaternion, the last three multiply by (-X,-Y,-Z,W) and keep the vector part. Lengths
    /// are kept only for a unit q; otherwise they scale by its squared norm. Example: q =
    /// (0,0,0.7071,0.7071) and v = (1,0,0) give x = y = 0.7071, z = w = 0, then (0,1,0).
    /// </summary>
    private static QuabetroVector3 multi(QuabetroQuaternion quaternion, IReadOnlyQuabetroVector3 vector3)
    {
      var x = quaternion.W *vector3.X  + quaternion.Y * vector3.Z - quaternion.Z * vector3.Y;
      var y = quaternion.W * vector3.Y  + quaternion.Z * vector3.X  -quaternion.X * vector3.Z;
      var z = quaternion.W * vector3.Z  + quaternion.X * vector3.Y - quaternion.Y * vector3.X;
      var w = -quaternion.X  * vector3.X - quaternion.Y * vector3.Y - quaternion.Z * vector3.Z;

      var newX = x * quaternion.W + w * -quaternion.X + y * -quaternion.Z - z * -quaternion.Y;
      var newY = y * quaternion.W + w * -quaternion.Y + z * -quaternion.X - x * -quaternion.Z;
      var newZ = z * quaternion.W + w * -quaternion.Z + x * -quaternion.Y - y * -quaternion.X;

      return new QuabetroVector3(newX, newY, newZ);
    }
    #region Builders

    #endregion
    #region Serialization

    /// <summary>
    /// Writes fields in order 1 to 4 and omits zero components, so the identity (0,0,0,1) encodes
    /// as field 4 alone.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      if (X != 0F)
      {
        output.WriteFloat(1, X);
      }
      if (Y != 0F)
      {
        output.WriteFloat(2, Y);
      }
      if (Z != 0F)
      {
        output.WriteFloat(3, Z);
      }
      if (W != 0F)
      {
        output.WriteFloat(4, W);
      }
    }

    #endregion



    #region CachedSize

    public override int SerializedSize
    {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must mirror WriteTo's conditions; each non-zero component costs a one-byte tag plus four
    /// bytes, so all four set take 20 bytes.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;

      if (X != 0F)
      {
        size += pb::CodedOutputStream.ComputeFloatSize(1, X);
      }
      if (Y != 0F)
      {
        size += pb::CodedOutputStream.ComputeFloatSize(2, Y);
      }
      if (Z != 0F)
      {
        size += pb::CodedOutputStream.ComputeFloatSize(3, Z);
      }
      if (W != 0F)
      {
        size += pb::CodedOutputStream.ComputeFloatSize(4, W);
      }

      return size;
    }
    #endregion
    #endregion
  }

  #endregion
}

#endregion Designer generated code
