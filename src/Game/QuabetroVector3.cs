/*
 * Wraps a three-float vector as a protocol buffer message and adds the vector math game code
 * needs. Parsing goes through a new instance and MergeFrom; WriteTo and CalcSerializedSize handle
 * output. Add, Sub, Multi, Div and the operators built on them always return a new vector. Set and
 * Reset overwrite this one in place, so a vector shared between holders changes for all of them
 * only through those two or the public fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using System;

namespace Game
{
  #region Messages

  /// <summary>
  /// Position or direction stored as three floats (fields 1 to 3); a zero component is not written
  /// and reads back as 0. Up, Forward and Zero build a new instance on each access, so changing one
  /// never changes another.
  /// </summary>
  public sealed class QuabetroVector3 : pb::Message, IReadOnlyQuabetroVector3
  {

    #region Static

    /// <summary>
    /// One object returned to every DefaultInstance caller; as X, Y and Z are public, a write to it
    /// would be seen by all of them.
    /// </summary>
    private static readonly QuabetroVector3 defaultInstance = new QuabetroVector3();

    #endregion

    public static QuabetroVector3 CreateInstance()
    {
      QuabetroVector3 result = new QuabetroVector3();
      result.Finish();
      return result;
    }

    public static QuabetroVector3 CreateEmpty()
    {
      return new QuabetroVector3();
    }

    public static QuabetroVector3 DefaultInstance
    {
      get { return defaultInstance; }
    }

    #region Construction

    public QuabetroVector3()
    {
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }
    #endregion

    public static QuabetroVector3 ParseFrom(byte[] data)
    {
      QuabetroVector3 result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static QuabetroVector3 ParseFrom(global::System.IO.Stream input)
    {
      QuabetroVector3 result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static QuabetroVector3 ParseFrom(pb::CodedInputStream input)
    {
      QuabetroVector3 result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region MergeFrom

    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;

      // Ends when ReadTag reports no more input; a repeated field keeps the last value read.
      while (input.ReadTag(ref tag))
      {
        switch (tag)
        {
          case 0:
            {
              // Tag 0 cannot occur in valid data, so reading stops with an exception.
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
          default:
            {
              // Inside a group, an end-group tag closes this message. Other unknown tags are
              // skipped, so a message with added fields still parses here.
              if (pb::WireFormat.IsEndGroupTag(tag))
              {
                return;
              }
              input.SkipField();
              break;
            }
          // Tags 13, 21, 29 are fields 1 to 3 with wire type 5 (fixed 32-bit float).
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
        }
      }
    }

    #region Properties

    /// <summary>
    /// Public fields, so MergeFrom can pass them by ref and callers can write them directly.
    /// </summary>
    public float X = 0F;

    public float Y = 0F;

    public float Z = 0F;

    float IReadOnlyQuabetroVector3.X { get => X; }

    float IReadOnlyQuabetroVector3.Y { get => Y; }

    float IReadOnlyQuabetroVector3.Z { get => Z; }

    #endregion
    #endregion
    #region State

    public QuabetroVector3(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    public QuabetroVector3(UnityEngine.Vector3 vector) : this(vector.x, vector.y, vector.z)
    {
    }

    public static QuabetroVector3 Zero => new QuabetroVector3();
    public static QuabetroVector3 Up => new QuabetroVector3(0, 1, 0);
    public static QuabetroVector3 Forward => new QuabetroVector3(0, 0, 1);

    public void Set(float x, float y, float z)
    {
      X = x;
      Y = y;
      Z = z;
    }

    /// <summary>
    /// Copies the three values; later changes to v do not reach this vector.
    /// </summary>
    public void Set(IReadOnlyQuabetroVector3 v) => Set(v.X, v.Y, v.Z);

    public void Reset() => Set(0, 0, 0);

    /// <summary>
    /// A property, yet each read builds a new vector with the same values.
    /// </summary>
    public QuabetroVector3 Clone => new QuabetroVector3(X, Y, Z);

    /// <summary>
    /// This vector taken as forward, turned to the given direction (Direction.GetVector3ByRotateDirection).
    /// </summary>
    public QuabetroVector3 GetVector3ByRotateDirection(Directions direction) => Direction.GetVector3ByRotateDirection(this, direction);

    public UnityEngine.Vector3 ToUnity() => new UnityEngine.Vector3(X, Y, Z);

    /// <summary>
    /// Fills the caller's Vector3 through ref, changing the caller's variable without returning a
    /// struct.
    /// </summary>
    public void SetToUnity(ref UnityEngine.Vector3 target)
    {
      target.x = X;
      target.y = Y;
      target.z = Z;
    }

    /// <summary>
    /// No square root: (3, 4, 0) gives 25, and Magnitude gives 5.
    /// </summary>
    public float SqrMagnitude => X * X + Y * Y + Z * Z;

    public float Magnitude => (float)Math.Sqrt(SqrMagnitude);

    /// <summary>
    /// A zero vector has no direction and stays zero.
    /// </summary>
    public QuabetroVector3 Normalized
    {
      get
      {
        var magnitude = Magnitude;
        // Example: (0, 3, 4) has magnitude 5 and becomes (0, 0.6, 0.8). The check keeps a zero
        // vector from being divided by 0.
        return magnitude > 0 ? Div(this, magnitude) : Zero;
      }
    }

    /// <summary>
    /// Exact comparison: only all three components exactly 0 count.
    /// </summary>
    public bool IsZero => X == 0 && Y == 0 && Z == 0;

    /// <summary>
    /// Length of this minus pos: from (0, 0, 0) to (3, 4, 0) is 5.
    /// </summary>
    public float Distance(IReadOnlyQuabetroVector3 pos) => Sub(this, pos).Magnitude;

    /// <summary>
    /// Inclusive: a point exactly distance away counts as within. For non-NaN values,
    /// WithoutDistance gives the opposite of WithinDistance.
    /// </summary>
    public bool WithinDistance(IReadOnlyQuabetroVector3 pos, float distance) => Distance(pos) <= distance;

    public bool WithoutDistance(IReadOnlyQuabetroVector3 pos, float distance) => Distance(pos) > distance;

    /// <summary>
    /// Exact component comparison, e.g. the two sides of a rotation by 0 degrees.
    /// </summary>
    public bool Equal(IReadOnlyQuabetroVector3 v) => Equal(this, v);

    /// <summary>
    /// A null argument throws when its X is read.
    /// </summary>
    public static bool Equal(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

    public static QuabetroVector3 Add(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b) => new QuabetroVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static QuabetroVector3 Sub(IReadOnlyQuabetroVector3 a, IReadOnlyQuabetroVector3 b) => new QuabetroVector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static QuabetroVector3 Multi(IReadOnlyQuabetroVector3 a, float b) => new QuabetroVector3(a.X * b, a.Y * b, a.Z * b);
    /// <summary>
    /// The divisor is not checked: (1, 0, 0) / 0 gives (+Infinity, NaN, NaN).
    /// </summary>
    public static QuabetroVector3 Div(IReadOnlyQuabetroVector3 a, float b) => new QuabetroVector3(a.X / b, a.Y / b, a.Z / b);

    // Operators on the interface are not found for class operands, so the class declares its own.
    public static QuabetroVector3 operator +(QuabetroVector3 a, QuabetroVector3 b) => Add(a, b);
    public static QuabetroVector3 operator -(QuabetroVector3 a, QuabetroVector3 b) => Sub(a, b);
    public static QuabetroVector3 operator *(QuabetroVector3 a, float b) => Multi(a, b);
    /// <summary>
    /// Lets the scalar come first; 2 * v and v * 2 give the same vector.
    /// </summary>
    public static QuabetroVector3 operator *(float a, QuabetroVector3 b) => Multi(b, a);
    public static QuabetroVector3 operator /(QuabetroVector3 a, float b) => Div(a, b);

    #endregion
    #region Serialization

    public override void WriteTo(pb::CodedOutputStream output)
    {
      // A component equal to 0F, or -0F, is left out. So (0, 1, 0) writes only field 2, and
      // MergeFrom then leaves X and Z at 0.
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
    }

    #endregion

    #region CachedSize

    public override int SerializedSize
    {
      // Recomputed on each read.
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must skip the same fields as WriteTo so the computed size matches the bytes written.
    /// </summary>
    private int CalcSerializedSize()
    {
      int size = 0;

      if (X != 0F)
      {
        // Each written component costs one tag byte and four float bytes: (1, 0, 2) gives 10, and
        // (0, 0, 0) gives 0.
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

      return size;
    }
    #endregion
  }

  #endregion
}

#endregion Designer generated code
