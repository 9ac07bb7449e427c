/*
 * Carries a scope description made of a type, a sort order and a string, and maps them to protocol
 * buffer fields 1 and 2 (enum varints) and 3 (a length-delimited string). ParseFrom fills a fresh
 * instance through MergeFrom. WriteTo and CalcSerializedSize apply the same omission rules, so the
 * computed size matches the bytes written. The explicit interface members give read-only access to
 * the three fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Game {
  #region Messages

  public sealed class ScopeParam : pb::Message, IReadOnlyScopeParam {
    #region Static

    private static readonly ScopeParam defaultInstance = new ScopeParam();

    #endregion

    public static ScopeParam CreateInstance() {
      ScopeParam result = new ScopeParam();
      result.Finish();
      return result;
    }

    public static ScopeParam CreateEmpty() {
      return new ScopeParam();
    }

    public static ScopeParam DefaultInstance {
      get { return defaultInstance; }
    }

    #region Construction

    public override void Init() {
    }

    public override void Finish() {
    }
    #endregion



    public static ScopeParam ParseFrom(byte[] data) {
      ScopeParam result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    public static ScopeParam ParseFrom(global::System.IO.Stream input) {
      ScopeParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public static ScopeParam ParseFrom(pb::CodedInputStream input) {
      ScopeParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #region MergeFrom

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;

      // Tags are field number * 8 + wire type: 8 and 16 are fields 1 and 2 as varints, and 26 is
      // field 3, length-delimited. A repeated field keeps the last value read. Unknown fields are
      // skipped, and an end-group tag ends the merge early.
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
        case 8: {
          input.ReadEnum<global::Game.ScopeType>(ref Type);
          break;
        }
        case 16: {
          input.ReadEnum<global::Game.ScopeSortType>(ref Sort);
          break;
        }
        case 26: {
          input.ReadString(ref Ptn);
          break;
        }
      }
      }
    }

    #region Properties

    public global::Game.ScopeType Type = ScopeType.NoneScopeType;


    public global::Game.ScopeSortType Sort = ScopeSortType.NoneScopeSortType;


    /// <summary>
    /// Starts as an empty string, which WriteTo treats as absent.
    /// </summary>
    public string Ptn = "";


    global::Game.ScopeType IReadOnlyScopeParam.Type { get => Type; }

    global::Game.ScopeSortType IReadOnlyScopeParam.Sort { get => Sort; }

    string IReadOnlyScopeParam.Ptn { get => Ptn; }



    #endregion
    #endregion
    #region State
    #region Builders

    #endregion
    #region Serialization

    /// <summary>
    /// Each enum is written only when its numeric value is nonzero, and Ptn only when non-empty.
    /// Parsing the output leaves the omitted fields at their initializers.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if ((uint) Type != 0U) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if ((uint) Sort != 0U) {
        output.WriteEnum(2, (int) Sort, Sort);
      }
      if (Ptn != "") {
        output.WriteString(3, Ptn);
      }
    }

    #endregion



    #region CachedSize

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Must follow WriteTo's conditions. A nonzero enum below 128 adds two bytes, and Ptn adds a
    /// tag byte, a length varint and its UTF-8 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if ((uint) Type != 0U) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if ((uint) Sort != 0U) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) Sort);
      }
      if (Ptn != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Ptn);
      }
      
      return size;
    }
    #endregion
    #endregion
  }

  #endregion
}

#endregion Designer generated code
