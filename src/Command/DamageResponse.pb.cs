/*
 * Holds one damage event as a protocol-buffer message: two figure ids, a damage amount and rate,
 * two nested positions, three flags and two enums. ParseFrom creates a fresh instance and passes
 * the input to MergeFrom, which reads tags until the stream ends or an end-group tag appears.
 * WriteTo and CalcSerializedSize test the same default conditions in the same field order, so the
 * computed size matches the bytes written. A field at its default value is left out of the output,
 * and a reader that does not find it keeps its own default.
 */
using pb = global::Google.ProtocolBuffers;

namespace Command {
  #region Messages
  public sealed class DamageResponse : pb::Message {
    public DamageResponse() {
    }
    
    /// <summary>
    /// DefaultInstance returns this one shared object, and its fields are public and writable, so
    /// any change made through it is seen by every caller of DefaultInstance.
    /// </summary>
    private static readonly DamageResponse defaultInstance = new DamageResponse();
    /// <summary>
    /// Finish does nothing here, so CreateInstance and CreateEmpty both give a new object with
    /// every field at its declared default.
    /// </summary>
    public static DamageResponse CreateInstance() { DamageResponse obj = new DamageResponse(); obj.Finish(); return obj; }
    
    public static DamageResponse CreateEmpty() { return new DamageResponse(); }
    
    public static DamageResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static DamageResponse ParseFrom(byte[] data) {
      DamageResponse obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static DamageResponse ParseFrom(global::System.IO.Stream input) {
      DamageResponse obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static DamageResponse ParseFrom(pb::CodedInputStream input) {
      DamageResponse obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    /// <summary>
    /// Each tag packs the field number and wire type as (field &lt;&lt; 3) | type. For example, 37
    /// is (4 &lt;&lt; 3) | 5, which is field 4 as a fixed 32-bit float, and 42 is (5 &lt;&lt; 3) |
    /// 2, which is field 5 as a length-prefixed message. A field that is missing from the input
    /// keeps the value the object already had, so merging into a used object overlays it rather
    /// than resetting it.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
      switch(tag) {
          case 0: {
            // Tag 0 would mean field number 0, which no field uses, so it is rejected as corrupt
            // input.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            // An end-group tag ends this message when it is read inside an enclosing group. Any
            // other unknown tag is skipped, so input that carries extra fields can still be read.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 8: {
            input.ReadInt32(ref FigureId);
            break;
          }
          case 16: {
            input.ReadInt32(ref OwnerFigureId);
            break;
          }
          case 24: {
            input.ReadInt32(ref Damage);
            break;
          }
          case 37: {
            input.ReadFloat(ref HitDamageRate);
            break;
          }
          case 42: {
            // Reads into the existing HurtPosition object rather than assigning a new one, so the
            // field must not be null when parsing.
            input.ReadMessage(HurtPosition);
            break;
          }
          case 50: {
            input.ReadMessage(HitPosition);
            break;
          }
          case 56: {
            input.ReadBool(ref MultipleHits);
            break;
          }
          case 64: {
            input.ReadEnum(ref DamageType);
            break;
          }
          case 72: {
            input.ReadEnum(ref DamageRep);
            break;
          }
          case 80: {
            input.ReadBool(ref IsDeathMoment);
            break;
          }
          case 88: {
            input.ReadBool(ref IsDyingMoment);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Field numbers here must match the tag cases in MergeFrom. Zero, false and the first enum
    /// member are skipped, so a Damage of 0 produces no bytes for field 3.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (FigureId != 0) {
        output.WriteInt32(1, FigureId);
      }
      if (OwnerFigureId != 0) {
        output.WriteInt32(2, OwnerFigureId);
      }
      if (Damage != 0) {
        output.WriteInt32(3, Damage);
      }
      if (HitDamageRate != 0F) {
        output.WriteFloat(4, HitDamageRate);
      }
      // The nested positions are written whenever the reference is non-null. Both start as new
      // objects, so a fresh message still emits fields 5 and 6 even when their own contents are
      // all defaults.
      if (HurtPosition != null) {
        output.WriteMessage(5, HurtPosition);
      }
      if (HitPosition != null) {
        output.WriteMessage(6, HitPosition);
      }
      if (MultipleHits != false) {
        output.WriteBool(7, MultipleHits);
      }
      // AttackDamage is value 0 and the default, so it never appears on the wire. A receiver that
      // reads no field 8 falls back to AttackDamage.
      if (DamageType != global::Command.DamageResponse.Types.DamageType.AttackDamage) {
        output.WriteEnum(8, (int) DamageType, DamageType);
      }
      if (DamageRep != global::Command.DamageResponse.Types.DamageRepType.NoneDamageRep) {
        output.WriteEnum(9, (int) DamageRep, DamageRep);
      }
      if (IsDeathMoment != false) {
        output.WriteBool(10, IsDeathMoment);
      }
      if (IsDyingMoment != false) {
        output.WriteBool(11, IsDyingMoment);
      }
    }
    
    /// <summary>
    /// Recomputed on every read by walking all fields; nothing is cached.
    /// </summary>
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    private int CalcSerializedSize() {
      int size = 0;
      if (FigureId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, FigureId);
      }
      if (OwnerFigureId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(2, OwnerFigureId);
      }
      if (Damage != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Damage);
      }
      if (HitDamageRate != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, HitDamageRate);
      }
      if (HurtPosition != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(5, HurtPosition);
      }
      if (HitPosition != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(6, HitPosition);
      }
      if (MultipleHits != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(7, MultipleHits);
      }
      if (DamageType != global::Command.DamageResponse.Types.DamageType.AttackDamage) {
        size += pb::CodedOutputStream.ComputeEnumSize(8, (int) DamageType);
      }
      if (DamageRep != global::Command.DamageResponse.Types.DamageRepType.NoneDamageRep) {
        size += pb::CodedOutputStream.ComputeEnumSize(9, (int) DamageRep);
      }
      if (IsDeathMoment != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(10, IsDeathMoment);
      }
      if (IsDyingMoment != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(11, IsDyingMoment);
      }
      return size;
    }
    #endregion
    
    /// <summary>ダメージを受けていたらtrueを返す。</summary>
    public bool Damaged { get => Damage > 0; }
    
    #region Nested types
    public static class Types {
      /// <summary>
      /// The numbers are the values sent on the wire. NoneDamageRep (0) is the default and is
      /// omitted by WriteTo.
      /// </summary>
      public enum DamageRepType {
        NoneDamageRep = 0,
        Damaged = 1,
        Blocked = 2,
        Lastdamage = 3,
        Stamina = 4,
      }
      
      /// <summary>
      /// AttackDamage (0) is both the field default and the value WriteTo omits.
      /// </summary>
      public enum DamageType {
        AttackDamage = 0,
        RateDamage = 1,
      }
      
    }
    #endregion
    
    /// <summary>
    /// The fields are public and are filled directly by MergeFrom through ref reads.
    /// </summary>
    public int FigureId = 0;
    public int OwnerFigureId = 0;
    public int Damage = 0;
    /// <summary>
    /// WriteTo compares this with 0F exactly. -0.0 compares equal to 0F, so it is not written
    /// either.
    /// </summary>
    public float HitDamageRate = 0F;
    /// <summary>
    /// Each message gets its own position objects, which gives ReadMessage a target to merge into.
    /// </summary>
    public global::Game.QuabetroVector3 HurtPosition = new global::Game.QuabetroVector3();
    public global::Game.QuabetroVector3 HitPosition = new global::Game.QuabetroVector3();
    public bool MultipleHits = false;
    public DamageResponse.Types.DamageType DamageType = global::Command.DamageResponse.Types.DamageType.AttackDamage;
    public DamageResponse.Types.DamageRepType DamageRep = global::Command.DamageResponse.Types.DamageRepType.NoneDamageRep;
    public bool IsDeathMoment = false;
    public bool IsDyingMoment = false;
  }
  
  #endregion
  
}
