/*
 * Wraps a two-float vector as a protocol buffer message, with conversions from and to Unity's
 * Vector2. ParseFrom starts from a new instance, and MergeFrom reads X and Y by tag, skipping
 * fields it does not know. WriteTo and CalcSerializedSize are the output side. Holders of the
 * class type can change X and Y directly, while the read-only interface gives only getters.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using System;

namespace Game
{
  #region Messages

  /// <summary>
  /// Two floats (fields 1 and 2), e.g. a stick or camera velocity; a zero component is not written
  /// and reads back as 0. Up and Zero build a new instance on each access.
  /// </summary>
  public sealed class QuabetroVector2 : pb::Message, IReadOnlyQuabetroVector2
  {

    #region Static

    /// <summary>
    /// The same object for every DefaultInstance caller; nothing stops a write to its public
    /// fields, which all callers would then see.
    /// </summary>
    private static readonly QuabetroVector2 defaultInstance = new QuabetroVector2();

    #endregion

    public static QuabetroVector2 CreateInstance()
    {
      QuabetroVector2 result = new QuabetroVector2();
      // Finish is empty, so CreateInstance and CreateEmpty both give a (0, 0) vector.
      result.Finish();
      return result;
    }

    public static QuabetroVector2 CreateEmpty()
    {
      return new QuabetroVector2();
    }

    public static QuabetroVector2 DefaultInstance
    {
      get { return defaultInstance; }
    }

    #region Construction

    public QuabetroVector2()
    {
    }

    public override void Init()
    {
    }

    public override void Finish()
    {
    }
    #endregion

    public static QuabetroVector2 ParseFrom(byte[] data)
    {
      QuabetroVector2 result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static QuabetroVector2 ParseFrom(global::System.IO.Stream input)
    {
      QuabetroVector2 result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static QuabetroVector2 ParseFrom(pb::CodedInputStream input)
    {
      QuabetroVector2 result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region MergeFrom

    public override void MergeFrom(pb::CodedInputStream input)
    {
      uint tag = 0;

      // ReadTag gives false once the input is used up, which ends the loop. A field that appears
      // twice keeps its last value, since ReadFloat writes straight into the field.
      while (input.ReadTag(ref tag))
      {
        switch (tag)
        {
          case 0:
            {
              // Tag 0 is never valid in the wire format, so the data is rejected with an
              // exception.
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
          default:
            {
              // An end-group tag ends this message when it is read inside a group. Any other
              // unknown tag is skipped, so data with extra fields still parses.
              if (pb::WireFormat.IsEndGroupTag(tag))
              {
                return;
              }
              input.SkipField();
              break;
            }
          // Tags 13 and 21 are fields 1 and 2 with wire type 5 (fixed 32-bit float).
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
        }
      }
    }

    #region Properties

    /// <summary>
    /// Fields, not properties, so MergeFrom can pass them by ref.
    /// </summary>
    public float X = 0F;

    public float Y = 0F;

    float IReadOnlyQuabetroVector2.X { get => X; }

    float IReadOnlyQuabetroVector2.Y { get => Y; }

    #endregion
    #endregion
    #region State

    public QuabetroVector2(float x, float y)
    {
      X = x;
      Y = y;
    }

    public QuabetroVector2(UnityEngine.Vector2 vector) : this(vector.x, vector.y)
    {
    }

    public static QuabetroVector2 Zero => new QuabetroVector2();
    public static QuabetroVector2 Up => new QuabetroVector2(0, 1);

    public void Set(float x, float y)
    {
      X = x;
      Y = y;
    }

    public UnityEngine.Vector2 ToUnity() => new UnityEngine.Vector2(X, Y);

    /// <summary>
    /// Exact test, so a leftover such as 1e-7 is not zero.
    /// </summary>
    public bool IsZero => X == 0 && Y == 0;

    /// <summary>
    /// Compares the components exactly, so only (0, 0) equals Zero.
    /// </summary>
    public bool Equals(QuabetroVector2 v) => v != null && X == v.X && Y == v.Y;

    /// <summary>
    /// Both operators build a new vector and leave their operands unchanged; a null operand throws
    /// when its X is read.
    /// </summary>
    public static QuabetroVector2 operator -(QuabetroVector2 a, QuabetroVector2 b) => new QuabetroVector2(a.X - b.X, a.Y - b.Y);

    public static QuabetroVector2 operator *(QuabetroVector2 a, float b) => new QuabetroVector2(a.X * b, a.Y * b);

    #endregion
    #region Serialization

    public override void WriteTo(pb::CodedOutputStream output)
    {
      // A component equal to 0F is skipped. -0F compares equal to 0F, so it is skipped too and
      // reads back as +0.
      if (X != 0F)
      {
        output.WriteFloat(1, X);
      }
      if (Y != 0F)
      {
        output.WriteFloat(2, Y);
      }
    }

    #endregion

    #region CachedSize

    public override int SerializedSize
    {
      // Computed anew on each read; nothing is stored.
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
        // A present float costs one tag byte plus four data bytes, so (1, 2) gives 10 and (1, 0)
        // gives 5.
        size += pb::CodedOutputStream.ComputeFloatSize(1, X);
      }
      if (Y != 0F)
      {
        size += pb::CodedOutputStream.ComputeFloatSize(2, Y);
      }

      return size;
    }
    #endregion
  }

  #endregion
}

#endregion Designer generated code
