/*
 * Defines a skill event record and its nested extra-damage entries as protocol-buffer messages
 * that read from and write to the wire format. Parsing builds an instance, then MergeFrom reads
 * tagged fields until the input ends. WriteTo and CalcSerializedSize must follow the same rules
 * for which fields are present, so that the computed size matches the bytes written. A field
 * holding its declared default is left off the wire. Reading it back gives the default again, so
 * zero and absent look the same. The OrDefault helpers and the ExtraDamages lookup sit on top of
 * the decoded fields for callers.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using System.Linq;
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Game {
  #region Messages

  /// <summary>
  /// Message class with public mutable fields. The IReadOnlySkillEventCode members are implemented
  /// explicitly, so callers holding only the interface get getters and no setters.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class SkillEventCode : pb::Message, IReadOnlySkillEventCode {
    public SkillEventCode() { }
    /// <summary>
    /// One shared instance, returned by every DefaultInstance call; because its fields are public,
    /// a write through it is seen by every other user of DefaultInstance.
    /// </summary>
    private static readonly SkillEventCode defaultInstance = new SkillEventCode();

    public static SkillEventCode DefaultInstance {
      get { return defaultInstance; }
    }

    public static class Types {
      /// <summary>
      /// The zero member is the default, so WriteTo never emits it and a message without field 13
      /// decodes to it.
      /// </summary>
      public enum HitbackPattern {
        NoneHitbackPattern = 0,
        AttackerOpposite = 1,
        AttackerForward = 2,
      }

      public interface IReadOnlyExtraDamageParam {
        SkillElement Type { get; }
        int Attack { get; }
        float Pow { get; }
      }

      /// <summary>
      /// One extra-damage entry carried in the repeated field 27 of the outer message; it is
      /// encoded by the same default-skipping rules as its parent.
      /// </summary>
      public sealed class ExtraDamageParam : pb::Message, IReadOnlyExtraDamageParam {
        public ExtraDamageParam() { }
        private static readonly ExtraDamageParam defaultInstance = new ExtraDamageParam();

        public static ExtraDamageParam DefaultInstance {
          get { return defaultInstance; }
        }

            /// <summary>
            /// These initial values are the defaults that WriteTo leaves out, so SkillElement.All
            /// as Type is never written for this entry.
            /// </summary>
            public SkillElement Type = SkillElement.All;
            public int Attack = 0;
            public float Pow = 0F;

        public static ExtraDamageParam CreateInstance() {
          ExtraDamageParam instance = new ExtraDamageParam();
          instance.Finish();
          return instance;
        }
        public static ExtraDamageParam CreateEmpty() { return new ExtraDamageParam(); }

        public override void Init() {
        }
        public override void Finish() {
        }

        /// <summary>
        /// Each overload starts from CreateInstance and merges the input into it, so any field
        /// missing from the data keeps its initial value.
        /// </summary>
        public static ExtraDamageParam ParseFrom(byte[] data) {
          ExtraDamageParam instance = CreateInstance();
          instance.MergeFrom(data);
          return instance;
        }
        public static ExtraDamageParam ParseFrom(global::System.IO.Stream input) {
          ExtraDamageParam instance = CreateInstance();
          instance.MergeFrom(input);
          return instance;
        }
        public static ExtraDamageParam ParseFrom(pb::CodedInputStream input) {
          ExtraDamageParam instance = CreateInstance();
          instance.MergeFrom(input);
          return instance;
        }

        /// <summary>
        /// Each case value is the field number shifted left three bits, ORed with the wire type: 8
        /// is field 1 as a varint, 16 is field 2 as a varint, and 29 is (3 &lt;&lt; 3) | 5, field 3
        /// as a 32-bit float.
        /// </summary>
        public override void MergeFrom(pb::CodedInputStream input) {
          uint tag = 0;
          while (input.ReadTag(ref tag)) {
            switch (tag) {
              case 0:
                throw pb::InvalidProtocolBufferException.InvalidTag();
              case 8:
                input.ReadEnum<SkillElement>(ref Type);
                break;
              case 16:
                input.ReadInt32(ref Attack);
                break;
              case 29:
                input.ReadFloat(ref Pow);
                break;
              default:
                if (pb::WireFormat.IsEndGroupTag(tag)) {
                  return;
                }
                input.SkipField();
                break;
            }
          }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
          // The guard conditions here and in CalcSerializedSize must stay identical, or the
          // reported size will differ from the bytes written.
          if (Type != SkillElement.All) {
            output.WriteEnum(1, (int) Type, Type);
          }
          if (Attack != 0) output.WriteInt32(2, Attack);
          // A float equal to 0F is not written; -0F compares equal to 0F, so a negative zero is
          // dropped as well.
          if (Pow != 0F) output.WriteFloat(3, Pow);
        }

        public override int SerializedSize {
          get { return CalcSerializedSize(); }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if (Type != SkillElement.All) {
            size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
          }
          if (Attack != 0) size += pb::CodedOutputStream.ComputeInt32Size(2, Attack);
          if (Pow != 0F) size += pb::CodedOutputStream.ComputeFloatSize(3, Pow);
          return size;
        }

        SkillElement IReadOnlyExtraDamageParam.Type {
          get => Type;
        }
        int IReadOnlyExtraDamageParam.Attack {
          get => Attack;
        }
        float IReadOnlyExtraDamageParam.Pow {
          get => Pow;
        }
      }
    }
    
    /// <summary>
    /// Lazily built lookup behind ExtraDamages; it stays null until first read and is never
    /// rebuilt.
    /// </summary>
    private System.Collections.Generic.Dictionary<SkillElement, Types.ExtraDamageParam> extraDamages_;
    public SkillEventType Type = SkillEventType.NoneSkillEventType;
    public int ActiveF = 0;
    public int StartF = 0;
    public float Pow = 0F;
    public float Dist = 0F;
    public float Range = 0F;
    public System.Collections.Generic.List<float> Deg = new System.Collections.Generic.List<float>();
    public float Height = 0F;
    public Directions Dir = Directions.Center;
    public CurveType Curve = CurveType.Straight;
    public System.Collections.Generic.List<string> Status = new System.Collections.Generic.List<string>();
    public HitbackLevel Hblv = HitbackLevel.NoneHitbackLevel;
    public Types.HitbackPattern Hbpt = Types.HitbackPattern.NoneHitbackPattern;
    public string Key = "";
    public int Id = 0;
    public string SkillId = "";
    public BaseParamType BaseParam = BaseParamType.NoneBaseParamType;
    public ScopeParam Scope = new ScopeParam();
    public int Amount = 0;
    public BoolParam Force = BoolParam.NoneBoolParam;
    public Ease Ease = Ease.NoneEase;
    public PointGaugeType GaugeType = PointGaugeType.NoneGaugeType;
    public BoolParam Active = BoolParam.NoneBoolParam;
    public float Size = 0F;
    public SkillElement DmgElem = SkillElement.All;
    public BoolParam Show = BoolParam.NoneBoolParam;
    public System.Collections.Generic.List<Types.ExtraDamageParam> ExDmg = new System.Collections.Generic.List<Types.ExtraDamageParam>();
    public int ResDelayF = 0;
    public SkillEventAttribute Attr = SkillEventAttribute.NoneSkillEventAttributeType;
    public ItemShortcutData.Types.ShortcutType Shortcut = ItemShortcutData.Types.ShortcutType.Main;
    public ItemType ItemType = ItemType.NoItemType;
    /// <summary>
    /// A single static entry shared by all instances, distinct from
    /// ExtraDamageParam.DefaultInstance.
    /// </summary>
    public static Types.ExtraDamageParam EmptyExtraDamageParam = new Types.ExtraDamageParam();

    /// <summary>
    /// Finish is empty here, so this currently gives the same result as CreateEmpty; the parse
    /// paths use this one.
    /// </summary>
    public static SkillEventCode CreateInstance() {
      SkillEventCode instance = new SkillEventCode();
      instance.Finish();
      return instance;
    }

    public override void Init() {
    }
    public override void Finish() {
    }

    public static SkillEventCode ParseFrom(byte[] data) {
      SkillEventCode instance = CreateInstance();
      instance.MergeFrom(data);
      return instance;
    }
    public static SkillEventCode ParseFrom(global::System.IO.Stream input) {
      SkillEventCode instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }
    public static SkillEventCode ParseFrom(pb::CodedInputStream input) {
      SkillEventCode instance = CreateInstance();
      instance.MergeFrom(input);
      return instance;
    }

    /// <summary>
    /// Scalar cases overwrite the current value, and list cases add to the existing list. Merging
    /// into an instance that already holds data therefore accumulates Deg, Status and ExDmg
    /// entries. A tag of 0 is invalid and throws.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch (tag) {
          case 0:
            throw pb::InvalidProtocolBufferException.InvalidTag();
          case 8:
            input.ReadEnum<SkillEventType>(ref Type);
            break;
          case 16:
            input.ReadInt32(ref ActiveF);
            break;
          case 24:
            input.ReadInt32(ref StartF);
            break;
          case 37:
            input.ReadFloat(ref Pow);
            break;
          case 45:
            input.ReadFloat(ref Dist);
            break;
          case 53:
            input.ReadFloat(ref Range);
            break;
          // Field 7 accepts two encodings: tag 58 is wire type 2, a packed length-delimited block,
          // and tag 61 is wire type 5, a single float. Both feed the same list.
          case 58:
          case 61:
            if (Deg == null) Deg = new scg::List<float>();
            input.ReadFloatArray(tag, Deg);
            break;
          case 69:
            input.ReadFloat(ref Height);
            break;
          case 72:
            input.ReadEnum<Directions>(ref Dir);
            break;
          case 80:
            input.ReadEnum<CurveType>(ref Curve);
            break;
          case 90:
            if (Status == null) Status = new scg::List<string>();
            input.ReadStringArray(tag, Status);
            break;
          case 96:
            input.ReadEnum<HitbackLevel>(ref Hblv);
            break;
          case 104:
            input.ReadEnum<Types.HitbackPattern>(ref Hbpt);
            break;
          case 114:
            input.ReadString(ref Key);
            break;
          case 120:
            input.ReadInt32(ref Id);
            break;
          // Field numbers from 16 upward need a two-byte key: 130 is (16 << 3) | 2, a
          // length-delimited string.
          case 130:
            input.ReadString(ref SkillId);
            break;
          case 136:
            input.ReadEnum<BaseParamType>(ref BaseParam);
            break;
          // The sub-message is merged into the existing Scope object, not replaced. This relies on
          // Scope being non-null, which its initializer provides.
          case 146:
            input.ReadMessage(Scope);
            break;
          case 152:
            input.ReadInt32(ref Amount);
            break;
          case 160:
            input.ReadEnum<BoolParam>(ref Force);
            break;
          case 168:
            input.ReadEnum<Ease>(ref this.Ease);
            break;
          case 176:
            input.ReadEnum<PointGaugeType>(ref GaugeType);
            break;
          case 184:
            input.ReadEnum<BoolParam>(ref Active);
            break;
          case 197:
            input.ReadFloat(ref Size);
            break;
          case 200:
            input.ReadEnum<SkillElement>(ref DmgElem);
            break;
          case 208:
            input.ReadEnum<BoolParam>(ref Show);
            break;
          // Each occurrence of tag 218 (field 27, length-delimited) adds one entry built by
          // ExtraDamageParam.CreateInstance.
          case 218:
            if (ExDmg == null) ExDmg = new scg::List<Types.ExtraDamageParam>();
            input.ReadMessageArray<Types.ExtraDamageParam>(tag, ExDmg, Types.ExtraDamageParam.CreateInstance);
            break;
          case 224:
            input.ReadInt32(ref ResDelayF);
            break;
          case 232:
            input.ReadEnum<SkillEventAttribute>(ref Attr);
            break;
          case 240:
            input.ReadEnum<ItemShortcutData.Types.ShortcutType>(ref Shortcut);
            break;
          case 248:
            input.ReadEnum<ItemType>(ref this.ItemType);
            break;
          // An end-group tag stops reading and returns to the caller. Any other unknown tag is
          // skipped, so fields this class does not know are dropped rather than kept.
          default:
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
        }
      }
    }
    
    /// <summary>
    /// Fields are written in ascending field-number order. Scalars and enums at their defaults are
    /// skipped, while the lists and Scope are written whenever they are non-null.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != SkillEventType.NoneSkillEventType) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (ActiveF != 0) output.WriteInt32(2, ActiveF);
      if (StartF != 0) output.WriteInt32(3, StartF);
      if (Pow != 0F) output.WriteFloat(4, Pow);
      if (Dist != 0F) output.WriteFloat(5, Dist);
      if (Range != 0F) output.WriteFloat(6, Range);
      // An empty list gives a non-null Deg, so the guard passes. The size formula then adds
      // nothing for zero elements.
      if (Deg != null) output.WriteFloatArray(7, Deg);
      if (Height != 0F) output.WriteFloat(8, Height);
      if (Dir != Directions.Center) {
        output.WriteEnum(9, (int) Dir, Dir);
      }
      if (Curve != CurveType.Straight) {
        output.WriteEnum(10, (int) Curve, Curve);
      }
      if (Status != null) output.WriteStringArray(11, Status);
      if (Hblv != HitbackLevel.NoneHitbackLevel) {
        output.WriteEnum(12, (int) Hblv, Hblv);
      }
      if (Hbpt != Types.HitbackPattern.NoneHitbackPattern) {
        output.WriteEnum(13, (int) Hbpt, Hbpt);
      }
      if (Key != "") output.WriteString(14, Key);
      if (Id != 0) output.WriteInt32(15, Id);
      if (SkillId != "") output.WriteString(16, SkillId);
      if (BaseParam != BaseParamType.NoneBaseParamType) {
        output.WriteEnum(17, (int) BaseParam, BaseParam);
      }
      // Scope starts as a new ScopeParam, so field 18 is emitted even when every field inside it
      // is at its default.
      if (Scope != null) {
        output.WriteMessage(18, Scope);
      }
      if (Amount != 0) output.WriteInt32(19, Amount);
      if (Force != BoolParam.NoneBoolParam) {
        output.WriteEnum(20, (int) Force, Force);
      }
      if (Ease != Ease.NoneEase) {
        output.WriteEnum(21, (int) Ease, Ease);
      }
      if (GaugeType != PointGaugeType.NoneGaugeType) {
        output.WriteEnum(22, (int) GaugeType, GaugeType);
      }
      if (Active != BoolParam.NoneBoolParam) {
        output.WriteEnum(23, (int) Active, Active);
      }
      if (Size != 0F) output.WriteFloat(24, Size);
      if (DmgElem != SkillElement.All) {
        output.WriteEnum(25, (int) DmgElem, DmgElem);
      }
      if (Show != BoolParam.NoneBoolParam) {
        output.WriteEnum(26, (int) Show, Show);
      }
      if (ExDmg != null) output.WriteMessageArray(27, ExDmg);
      if (ResDelayF != 0) output.WriteInt32(28, ResDelayF);
      if (Attr != SkillEventAttribute.NoneSkillEventAttributeType) {
        output.WriteEnum(29, (int) Attr, Attr);
      }
      if (Shortcut != ItemShortcutData.Types.ShortcutType.Main) {
        output.WriteEnum(30, (int) Shortcut, Shortcut);
      }
      if (ItemType != ItemType.NoItemType) {
        output.WriteEnum(31, (int) ItemType, ItemType);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    /// <summary>
    /// Mirrors WriteTo branch for branch, and SerializedSize recomputes this on every access.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Type != SkillEventType.NoneSkillEventType) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if (ActiveF != 0) size += pb::CodedOutputStream.ComputeInt32Size(2, ActiveF);
      if (StartF != 0) size += pb::CodedOutputStream.ComputeInt32Size(3, StartF);
      if (Pow != 0F) size += pb::CodedOutputStream.ComputeFloatSize(4, Pow);
      if (Dist != 0F) size += pb::CodedOutputStream.ComputeFloatSize(5, Dist);
      if (Range != 0F) size += pb::CodedOutputStream.ComputeFloatSize(6, Range);
      // Counts one tag byte plus four float bytes per element, the unpacked form; for three angles
      // that is 3 + 12 = 15 bytes.
      if (Deg != null) { size += 1 * Deg.Count + 4 * Deg.Count; }
      if (Height != 0F) size += pb::CodedOutputStream.ComputeFloatSize(8, Height);
      if (Dir != Directions.Center) {
        size += pb::CodedOutputStream.ComputeEnumSize(9, (int) Dir);
      }
      if (Curve != CurveType.Straight) {
        size += pb::CodedOutputStream.ComputeEnumSize(10, (int) Curve);
      }
      // Each string costs its length prefix plus its UTF-8 bytes, and one byte is added per
      // element for the tag, because field 11's key 90 fits in one byte.
      if (Status != null) {
        int dataSize = 0;
        foreach (string element in Status) {
          dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
        }
        size += dataSize;
        size += 1 * Status.Count;
      }
      if (Hblv != HitbackLevel.NoneHitbackLevel) {
        size += pb::CodedOutputStream.ComputeEnumSize(12, (int) Hblv);
      }
      if (Hbpt != Types.HitbackPattern.NoneHitbackPattern) {
        size += pb::CodedOutputStream.ComputeEnumSize(13, (int) Hbpt);
      }
      if (Key != "") size += pb::CodedOutputStream.ComputeStringSize(14, Key);
      if (Id != 0) size += pb::CodedOutputStream.ComputeInt32Size(15, Id);
      if (SkillId != "") size += pb::CodedOutputStream.ComputeStringSize(16, SkillId);
      if (BaseParam != BaseParamType.NoneBaseParamType) {
        size += pb::CodedOutputStream.ComputeEnumSize(17, (int) BaseParam);
      }
      if (Scope != null) {
        size += pb::CodedOutputStream.ComputeMessageSize(18, Scope);
      }
      if (Amount != 0) size += pb::CodedOutputStream.ComputeInt32Size(19, Amount);
      if (Force != BoolParam.NoneBoolParam) {
        size += pb::CodedOutputStream.ComputeEnumSize(20, (int) Force);
      }
      if (Ease != Ease.NoneEase) {
        size += pb::CodedOutputStream.ComputeEnumSize(21, (int) Ease);
      }
      if (GaugeType != PointGaugeType.NoneGaugeType) {
        size += pb::CodedOutputStream.ComputeEnumSize(22, (int) GaugeType);
      }
      if (Active != BoolParam.NoneBoolParam) {
        size += pb::CodedOutputStream.ComputeEnumSize(23, (int) Active);
      }
      if (Size != 0F) size += pb::CodedOutputStream.ComputeFloatSize(24, Size);
      if (DmgElem != SkillElement.All) {
        size += pb::CodedOutputStream.ComputeEnumSize(25, (int) DmgElem);
      }
      if (Show != BoolParam.NoneBoolParam) {
        size += pb::CodedOutputStream.ComputeEnumSize(26, (int) Show);
      }
      // Each entry is sized on its own with its tag and length prefix, since field 27 is written
      // as one sub-message per element.
      if (ExDmg != null) {
        foreach (Types.ExtraDamageParam element in ExDmg) {
          size += pb::CodedOutputStream.ComputeMessageSize(27, element);
        }
      }
      if (ResDelayF != 0) size += pb::CodedOutputStream.ComputeInt32Size(28, ResDelayF);
      if (Attr != SkillEventAttribute.NoneSkillEventAttributeType) {
        size += pb::CodedOutputStream.ComputeEnumSize(29, (int) Attr);
      }
      if (Shortcut != ItemShortcutData.Types.ShortcutType.Main) {
        size += pb::CodedOutputStream.ComputeEnumSize(30, (int) Shortcut);
      }
      if (ItemType != ItemType.NoItemType) {
        size += pb::CodedOutputStream.ComputeEnumSize(31, (int) ItemType);
      }
      return size;
    }
    public static SkillEventCode CreateEmpty() { return new SkillEventCode(); }
SkillEventType IReadOnlySkillEventCode.Type {
      get => Type;
    }
    int IReadOnlySkillEventCode.ActiveF {
      get => ActiveF;
    }
    int IReadOnlySkillEventCode.StartF {
      get => StartF;
    }
    float IReadOnlySkillEventCode.Pow {
      get => Pow;
    }
    float IReadOnlySkillEventCode.Dist {
      get => Dist;
    }
    float IReadOnlySkillEventCode.Range {
      get => Range;
    }
    scg::List<float> IReadOnlySkillEventCode.Deg {
      get => Deg;
    }
    float IReadOnlySkillEventCode.Height {
      get => Height;
    }
    Directions IReadOnlySkillEventCode.Dir {
      get => Dir;
    }
    CurveType IReadOnlySkillEventCode.Curve {
      get => Curve;
    }
    scg::List<string> IReadOnlySkillEventCode.Status {
      get => Status;
    }
    HitbackLevel IReadOnlySkillEventCode.Hblv {
      get => Hblv;
    }
    Types.HitbackPattern IReadOnlySkillEventCode.Hbpt {
      get => Hbpt;
    }
    string IReadOnlySkillEventCode.Key {
      get => Key;
    }
    int IReadOnlySkillEventCode.Id {
      get => Id;
    }
    string IReadOnlySkillEventCode.SkillId {
      get => SkillId;
    }
    BaseParamType IReadOnlySkillEventCode.BaseParam {
      get => BaseParam;
    }
    IReadOnlyScopeParam IReadOnlySkillEventCode.Scope {
      get => Scope;
    }
    int IReadOnlySkillEventCode.Amount {
      get => Amount;
    }
    BoolParam IReadOnlySkillEventCode.Force {
      get => Force;
    }
    Ease IReadOnlySkillEventCode.Ease => Ease;
    PointGaugeType IReadOnlySkillEventCode.GaugeType {
      get => GaugeType;
    }
    BoolParam IReadOnlySkillEventCode.Active {
      get => Active;
    }
    float IReadOnlySkillEventCode.Size {
      get => Size;
    }
    SkillElement IReadOnlySkillEventCode.DmgElem {
      get => DmgElem;
    }
    BoolParam IReadOnlySkillEventCode.Show {
      get => Show;
    }
    /// <summary>
    /// Builds a new list on every access, so changes to the returned list do not reach ExDmg.
    /// </summary>
    scg::List<Types.IReadOnlyExtraDamageParam> IReadOnlySkillEventCode.ExDmg {
      get =>ExDmg.Select(x => (Types.IReadOnlyExtraDamageParam)x).ToList();
    }
    int IReadOnlySkillEventCode.ResDelayF {
      get => ResDelayF;
    }
    SkillEventAttribute IReadOnlySkillEventCode.Attr {
      get => Attr;
    }
    ItemShortcutData.Types.ShortcutType IReadOnlySkillEventCode.Shortcut {
      get => Shortcut;
    }
    ItemType IReadOnlySkillEventCode.ItemType => ItemType;

    /// <summary>
    /// Built once from ExDmg on first access and keyed by each entry's Type. If two entries share a
    /// Type, the later one wins. ExDmg changes made after the first access, including those from a
    /// later MergeFrom, are not reflected.
    /// </summary>
    public scg::Dictionary<SkillElement, Types.ExtraDamageParam> ExtraDamages {
      get {
        if (extraDamages_ == null) {
          extraDamages_ = new scg::Dictionary<SkillElement, Types.ExtraDamageParam>();
          foreach (Types.ExtraDamageParam param in ExDmg) {
            extraDamages_[param.Type] = param;
          }
        }
        return extraDamages_;
      }
    }

    /// <summary>
    /// Zero is treated as unset, since zero is never written to the wire. With Pow at 0 the call
    /// returns the argument, 1f by default, and with Pow at 2.5 it returns 2.5.
    /// </summary>
    public float PowOrDefault(float value = 1f) => Pow == 0F ? value : Pow;
    public int AmountOrDefault(int value = 1) => Amount == 0 ? value : Amount;
    /// <summary>
    /// Center plays the part of zero here, because Center is the value WriteTo skips for Dir.
    /// </summary>
    public Directions DirOrDefault(Directions value = Directions.Center) => Dir == Directions.Center ? value : Dir;
    public float SizeOrDefault(float value = 1f) => Size == 0F ? value : Size;
    /// <summary>
    /// Bitwise test that is true when Attr and the argument share any set bit. For example, Attr
    /// 0b0101 with argument 0b0100 gives true, and with 0b0010 gives false.
    /// </summary>
    public bool ContainsAttr(SkillEventAttribute attribute) => (Attr & attribute) != 0;
    /// <summary>
    /// False for both an empty SkillId and a null one.
    /// </summary>
    public bool IsValidSkillId {
      get => !string.IsNullOrEmpty(SkillId);
    }
}
#endregion

}

#endregion Designer generated code
