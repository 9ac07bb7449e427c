/*
 * Holds one equipment master record (attack, defense, elemental stack and resistance numbers,
 * health, guard angle, combat action ids, a skill item id, model, motion and effect names and two
 * floats) and converts it to and from protocol buffer wire format. ParseFrom builds an instance
 * with CreateInstance and fills it through MergeFrom, which dispatches on each raw tag. WriteTo
 * and CalcSerializedSize walk the same fields 1 to 30 in the same order and skip any that hold
 * their zero or empty value, so the two must stay in step. The members after the serialization
 * code derive values for game code: a weapon check, a float with a global fallback, a skill lookup
 * and a stat accessor keyed by BaseParamType.
 */
using Google.ProtocolBuffers;
using System.IO;
using System;
using System.Collections.Generic;
using Game;
using pb = global::Google.ProtocolBuffers;
namespace Master {
  public sealed class EquipmentParam : Google.ProtocolBuffers.Message  {  
    /// <summary>
    /// Builds a new instance and runs the Finish hook, which is empty in this class; every
    /// ParseFrom overload starts from this factory rather than CreateEmpty.
    /// </summary>
    public static EquipmentParam CreateInstance() {
        EquipmentParam result = new EquipmentParam();
        result.Finish();
        return result;
    }

    /// <summary>
    /// Returns a new instance without calling Finish.
    /// </summary>
    public static EquipmentParam CreateEmpty() {
      return new EquipmentParam();
    }
    /// <summary>
    /// One instance shared by every caller; its fields are public and writable, so any change made
    /// through DefaultInstance is seen by all code that reads it.
    /// </summary>
    private static readonly EquipmentParam defaultInstance = new EquipmentParam();
    public static EquipmentParam DefaultInstance {
      get { return defaultInstance; }
    }
  
    public override void Init() {
    }

    public override void Finish() {
    }

    // Fields //
    public int Id = 0;
    public Game.EquipmentType EquipmentType = Game.EquipmentType.NoEquipmentType;
    public int StandardAttack = 0;
    public int MagicAttack = 0;
    public int FireAttack = 0;
    public int FrostAttack = 0;
    public int LightningAttack = 0;
    public int StandardDefense = 0;
    public int MagicDefense = 0;
    public int FireDefense = 0;
    public int FrostDefense = 0;
    public int LightningDefense = 0;
    public int FireStackValue = 0;
    public int FrostStackValue = 0;
    public int LightningStackValue = 0;
    public int PoisonStackValue = 0;
    public int FireStackResistance = 0;
    public int FrostStackResistance = 0;
    public int LightningStackResistance = 0;
    public int PoisonStackResistance = 0;
    public int Health = 0;
    public int GuardableAngle = 0;
    /// <summary>
    /// Repeated field 23; MergeFrom adds to this list and never clears it, so merging two payloads
    /// into one instance concatenates their ids.
    /// </summary>
    public List<string> CombatActionIds = new List<string>();
    public int SkillItemTemplateId = 0;
    public string Model = "";
    public string MotionName = "";
    public string NormalIdleName = "";
    public string BlockedEffect = "";
    public float BlockedEffectScale = 0F;
    /// <summary>
    /// 0F is the unset value: WriteTo omits it, and AutoRotateCorrectionDistanceOrDefault treats it
    /// and any negative value as absent.
    /// </summary>
    public float AutoRotateCorrectionDistance = 0F;


    /// <summary>
    /// Fields absent from the data keep their initializer values, because the instance comes from
    /// CreateInstance and Finish changes nothing here.
    /// </summary>
    public static EquipmentParam ParseFrom(byte[] data) {
      EquipmentParam result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static EquipmentParam ParseFrom(Stream input) {
      EquipmentParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static EquipmentParam ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      EquipmentParam result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Reads tags until ReadTag reports the end of input. Each tag is the field number shifted left
    /// three bits ORed with the wire type: field 3 as a varint is 3 &lt;&lt; 3 | 0 = 24, and field
    /// 25 as a length-delimited string is 25 &lt;&lt; 3 | 2 = 202. A scalar seen twice ends up
    /// holding the later value.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
      uint tag; int field_number;
      while (input.ReadTag(out tag)) {
        switch(tag) {
          // Tag 0 carries field number 0, which the wire format never allows, so the whole parse
          // fails with InvalidTag.
          case 0: {  
            throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          }
          // Catches every tag not listed below; C# matches cases by value, so its position in the
          // switch does not matter. An end-group tag ends this message's parse; otherwise the
          // field is skipped, so fields this class does not know do not stop parsing.
          default: {
            if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) { return; }
            if (input.SkipField()) {
              continue;
            }
            {
              input.SkipLastField();
            }
            break;
          }
          case 8: {
						input.ReadInt32(ref Id);
						break;
          }
          case 16: {
						input.ReadEnum<Game.EquipmentType>(ref EquipmentType);
						break;
          }
          case 24: {
						input.ReadInt32(ref StandardAttack);
						break;
          }
          case 32: {
						input.ReadInt32(ref MagicAttack);
						break;
          }
          case 40: {
						input.ReadInt32(ref FireAttack);
						break;
          }
          case 48: {
						input.ReadInt32(ref FrostAttack);
						break;
          }
          case 56: {
						input.ReadInt32(ref LightningAttack);
						break;
          }
          case 64: {
						input.ReadInt32(ref StandardDefense);
						break;
          }
          case 72: {
						input.ReadInt32(ref MagicDefense);
						break;
          }
          case 80: {
						input.ReadInt32(ref FireDefense);
						break;
          }
          case 88: {
						input.ReadInt32(ref FrostDefense);
						break;
          }
          case 96: {
						input.ReadInt32(ref LightningDefense);
						break;
          }
          case 104: {
						input.ReadInt32(ref FireStackValue);
						break;
          }
          case 112: {
						input.ReadInt32(ref FrostStackValue);
						break;
          }
          case 120: {
						input.ReadInt32(ref LightningStackValue);
						break;
          }
          case 128: {
						input.ReadInt32(ref PoisonStackValue);
						break;
          }
          case 136: {
						input.ReadInt32(ref FireStackResistance);
						break;
          }
          case 144: {
						input.ReadInt32(ref FrostStackResistance);
						break;
          }
          case 152: {
						input.ReadInt32(ref LightningStackResistance);
						break;
          }
          case 160: {
						input.ReadInt32(ref PoisonStackResistance);
						break;
          }
          case 168: {
						input.ReadInt32(ref Health);
						break;
          }
          case 176: {
						input.ReadInt32(ref GuardableAngle);
						break;
          }
          // Tag 186 is field 23 with wire type 2, so each occurrence carries one string. If the
          // list was set to null, it is recreated before the string is appended.
          case 186: {
						if(CombatActionIds == null) CombatActionIds = new List<string>();
						input.ReadStringArray(tag, CombatActionIds);
						break;
          }
          case 192: {
						input.ReadInt32(ref SkillItemTemplateId);
						break;
          }
          case 202: {
          	input.ReadString(ref Model);
						break;
          }
          case 210: {
          	input.ReadString(ref MotionName);
						break;
          }
          case 218: {
          	input.ReadString(ref NormalIdleName);
						break;
          }
          case 226: {
          	input.ReadString(ref BlockedEffect);
						break;
          }
          // Fields 29 and 30 are 32-bit floats with wire type 5 (fixed32), hence 29 << 3 | 5 = 237
          // here and 245 below.
          case 237: {
						input.ReadFloat(ref BlockedEffectScale);
						break;
          }
          case 245: {
						input.ReadFloat(ref AutoRotateCorrectionDistance);
						break;
          }
        }
      }
    }
    
    /// <summary>
    /// Writes fields in ascending number order and omits every int equal to 0, float equal to 0F
    /// and string equal to "", so a reader sees those as absent and keeps the same initializers.
    /// Any field added here needs a matching case in MergeFrom and a matching term in
    /// CalcSerializedSize.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      // The enum is compared by its numeric value, so whichever member has value 0 is never
      // written.
      if ((uint) EquipmentType != 0) {
        output.WriteEnum(2, (int) EquipmentType, EquipmentType);
      }
      if (StandardAttack != 0) {
        output.WriteInt32(3, StandardAttack);
      }
      if (MagicAttack != 0) {
        output.WriteInt32(4, MagicAttack);
      }
      if (FireAttack != 0) {
        output.WriteInt32(5, FireAttack);
      }
      if (FrostAttack != 0) {
        output.WriteInt32(6, FrostAttack);
      }
      if (LightningAttack != 0) {
        output.WriteInt32(7, LightningAttack);
      }
      if (StandardDefense != 0) {
        output.WriteInt32(8, StandardDefense);
      }
      if (MagicDefense != 0) {
        output.WriteInt32(9, MagicDefense);
      }
      if (FireDefense != 0) {
        output.WriteInt32(10, FireDefense);
      }
      if (FrostDefense != 0) {
        output.WriteInt32(11, FrostDefense);
      }
      if (LightningDefense != 0) {
        output.WriteInt32(12, LightningDefense);
      }
      if (FireStackValue != 0) {
        output.WriteInt32(13, FireStackValue);
      }
      if (FrostStackValue != 0) {
        output.WriteInt32(14, FrostStackValue);
      }
      if (LightningStackValue != 0) {
        output.WriteInt32(15, LightningStackValue);
      }
      if (PoisonStackValue != 0) {
        output.WriteInt32(16, PoisonStackValue);
      }
      if (FireStackResistance != 0) {
        output.WriteInt32(17, FireStackResistance);
      }
      if (FrostStackResistance != 0) {
        output.WriteInt32(18, FrostStackResistance);
      }
      if (LightningStackResistance != 0) {
        output.WriteInt32(19, LightningStackResistance);
      }
      if (PoisonStackResistance != 0) {
        output.WriteInt32(20, PoisonStackResistance);
      }

      if (Health != 0) {
        output.WriteInt32(21, Health);
      }
      if (GuardableAngle != 0) {
        output.WriteInt32(22, GuardableAngle);
      }
      // Each string becomes its own field-23 entry, as the per-element sizing in
      // CalcSerializedSize shows; an empty list writes nothing, and only a null list skips the
      // call.
      if(CombatActionIds != null) {
      	output.WriteStringArray(23, CombatActionIds);
      }
      if (SkillItemTemplateId != 0) {
        output.WriteInt32(24, SkillItemTemplateId);
      }
      if (Model != "") {
        output.WriteString(25, Model);
      }
      if (MotionName != "") {
        output.WriteString(26, MotionName);
      }
      if (NormalIdleName != "") {
        output.WriteString(27, NormalIdleName);
      }
      if (BlockedEffect != "") {
        output.WriteString(28, BlockedEffect);
      }
      // -0F compares equal to 0F and is omitted, while NaN compares unequal and is written.
      if (BlockedEffectScale != 0F) {
        output.WriteFloat(29, BlockedEffectScale);
      }
      if (AutoRotateCorrectionDistance != 0F) {
        output.WriteFloat(30, AutoRotateCorrectionDistance);
      }

    }
    /// <summary>
    /// Recomputed on every read and never cached, so it always reflects the current field values.
    /// </summary>
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Mirrors WriteTo check for check. Each term is the tag size plus the encoded value: Id = 5
    /// costs 1 tag byte and 1 varint byte, 2 in total, while a negative int such as -1 takes 10
    /// varint bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if ((uint) EquipmentType != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) EquipmentType);
      }
      if (StandardAttack != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, StandardAttack);
      }
      if (MagicAttack != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, MagicAttack);
      }
      if (FireAttack != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, FireAttack);
      }
      if (FrostAttack != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, FrostAttack);
      }
      if (LightningAttack != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(7, LightningAttack);
      }
      if (StandardDefense != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(8, StandardDefense);
      }
      if (MagicDefense != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(9, MagicDefense);
      }
      if (FireDefense != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(10, FireDefense);
      }
      if (FrostDefense != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(11, FrostDefense);
      }
      if (LightningDefense != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(12, LightningDefense);
      }
      if (FireStackValue != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(13, FireStackValue);
      }
      if (FrostStackValue != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(14, FrostStackValue);
      }
      if (LightningStackValue != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(15, LightningStackValue);
      }
      if (PoisonStackValue != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(16, PoisonStackValue);
      }
      if (FireStackResistance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(17, FireStackResistance);
      }
      if (FrostStackResistance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(18, FrostStackResistance);
      }
      if (LightningStackResistance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(19, LightningStackResistance);
      }
      if (PoisonStackResistance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(20, PoisonStackResistance);
      }

      if (Health != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(21, Health);
      }
      if (GuardableAngle != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(22, GuardableAngle);
      }
      // Each string costs its own tag, a length prefix and its UTF-8 bytes; an empty list adds 0.
      if(CombatActionIds != null) {
        foreach (string element in CombatActionIds) {
          size += pb::CodedOutputStream.ComputeStringSize(23, element);
        }
      }
      if (SkillItemTemplateId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(24, SkillItemTemplateId);
      }
      if (Model != "") {
        size += pb::CodedOutputStream.ComputeStringSize(25, Model);
      }
      if (MotionName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(26, MotionName);
      }
      if (NormalIdleName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(27, NormalIdleName);
      }
      if (BlockedEffect != "") {
        size += pb::CodedOutputStream.ComputeStringSize(28, BlockedEffect);
      }
      if (BlockedEffectScale != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(29, BlockedEffectScale);
      }
      if (AutoRotateCorrectionDistance != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(30, AutoRotateCorrectionDistance);
      }

      return size;
    }
  
    /// <summary>
    /// True only for RightHand and TwoHand; every other EquipmentType gives false.
    /// </summary>
    public bool IsWeapon => EquipmentType == EquipmentType.RightHand || EquipmentType == EquipmentType.TwoHand;
    /// <summary>
    /// Uses this record's distance only when it is greater than 0. For example, 1.5F yields 1.5F,
    /// while 0F or -2F yields G.ActionConfig.AutoRotateCorrectionDistance.
    /// </summary>
    public float AutoRotateCorrectionDistanceOrDefault => AutoRotateCorrectionDistance > 0 ? AutoRotateCorrectionDistance : G.ActionConfig.AutoRotateCorrectionDistance;
    /// <summary>
    /// Runs the lookup with SkillItemTemplateId on every access; the result is not stored.
    /// </summary>
    public ItemTemplate WeaponSkill => G.FindItemById(SkillItemTemplateId, true);

    /// <summary>
    /// Maps a stat kind to the matching int field, and any BaseParamType without an arm below
    /// throws. Id, GuardableAngle and SkillItemTemplateId have no arm, so a new stat kind needs
    /// both a field and an arm in this switch.
    /// </summary>
    public int GetParam(BaseParamType paramType)
    {
      return paramType switch
      {
        BaseParamType.Health => Health,
        BaseParamType.StandardAttack => StandardAttack,
        BaseParamType.MagicAttack => MagicAttack,
        BaseParamType.FireAttack => FireAttack,
        BaseParamType.FrostAttack => FrostAttack,
        BaseParamType.LightningAttack => LightningAttack,
        BaseParamType.StandardDefense => StandardDefense,
        BaseParamType.MagicDefense => MagicDefense,
        BaseParamType.FireDefense => FireDefense,
        BaseParamType.FrostDefense => FrostDefense,
        BaseParamType.LightningDefense => LightningDefense,
        BaseParamType.FireStackValue => FireStackValue,
        BaseParamType.FrostStackValue => FrostStackValue,
        BaseParamType.LightningStackValue => LightningStackValue,
        BaseParamType.PoisonStackValue => PoisonStackValue,
        BaseParamType.FireStackResistance => FireStackResistance,
        BaseParamType.FrostStackResistance => FrostStackResistance,
        BaseParamType.LightningStackResistance => LightningStackResistance,
        BaseParamType.PoisonStackResistance => PoisonStackResistance,
        _ => throw new Exception($"Not Found EquipmentParam BaseParamType. BaseParamType: {paramType}")
      };
    }    
  }
}
