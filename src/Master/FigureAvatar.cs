/*
 * Holds an avatar's display and effect settings as a protocol buffer message: model and action
 * model names, icon, scales, a damaged effect, DeathSe, an execution short event, an emoticon
 * offset and a flag about the hurt box on death. Instances come from CreateInstance, and ParseFrom
 * fills one through MergeFrom, which dispatches on tag. WriteTo and CalcSerializedSize list the
 * same twelve fields in field-number order. Both omit any field at its default of 0, 0F, empty
 * string or false, which keeps SerializedSize equal to the written length.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class FigureAvatar : pb::Message {

    public static FigureAvatar CreateInstance() {
      FigureAvatar result = new FigureAvatar();
      result.Finish();
      return result;
    }

    public static FigureAvatar CreateEmpty() { return new FigureAvatar(); }

    public static FigureAvatar DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Shared by all DefaultInstance callers and never passed through Finish.
    /// </summary>
    private static readonly FigureAvatar defaultInstance = new FigureAvatar();
    
    public override void Init() {
    }

    public int Id = 0;

    public string AvatarKey = "";

    public string ActionModel = "";

    public string Model = "";

    public float ModelScale = 0F;

    public string Icon = "";

    public string DamagedEffect = "";

    public float DamagedEffectScale = 0F;

    public string DeathSe = "";

    public string ExecutionShortEvent = "";

    public float EmoticonOffset = 0F;

    /// <summary>
    /// Defaults to false; only a true value is written by WriteTo.
    /// </summary>
    public bool NoChangeToGhostHurtBoxOnDeath = false;

    public override void Finish() {
    }

    public static FigureAvatar ParseFrom(byte[] data) {
      FigureAvatar result = FigureAvatar.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static FigureAvatar ParseFrom(global::System.IO.Stream input) {
      FigureAvatar result = FigureAvatar.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static FigureAvatar ParseFrom(pb::CodedInputStream input) {
      FigureAvatar result = FigureAvatar.CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tag values are the field number times eight plus the wire type: 8 is field 1 as a varint,
    /// 45, 69 and 93 are fields 5, 8 and 11 as 32-bit floats, and 96 is field 12 as a varint bool.
    /// Case order in the switch does not matter. Tag 0 throws, an end-group tag returns and other
    /// unknown tags are skipped. Fields absent from the input keep their current values, so merging
    /// into an existing instance only overwrites what the input carries.
    /// </summary>
    override public void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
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
            input.ReadInt32(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref AvatarKey);
            break;
          }
          case 26: {
            input.ReadString(ref ActionModel);
            break;
          }
          case 34: {
            input.ReadString(ref Model);
            break;
          }
          case 45: {
            input.ReadFloat(ref ModelScale);
            break;
          }
          case 50: {
            input.ReadString(ref Icon);
            break;
          }
          case 58: {
            input.ReadString(ref DamagedEffect);
            break;
          }
          case 69: {
            input.ReadFloat(ref DamagedEffectScale);
            break;
          }
          case 74: {
            input.ReadString(ref DeathSe);
            break;
          }
          case 82: {
            input.ReadString(ref ExecutionShortEvent);
            break;
          }
          case 93: {
            input.ReadFloat(ref EmoticonOffset);
            break;
          }
          case 96: {
            input.ReadBool(ref NoChangeToGhostHurtBoxOnDeath);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (AvatarKey != "") {
        output.WriteString(2, AvatarKey);
      }
      if (ActionModel != "") {
        output.WriteString(3, ActionModel);
      }
      if (Model != "") {
        output.WriteString(4, Model);
      }
      // The 0F test also matches -0F, so a negative zero scale is dropped, while NaN is not equal
      // to 0F and is kept.
      if (ModelScale != 0F) {
        output.WriteFloat(5, ModelScale);
      }
      if (Icon != "") {
        output.WriteString(6, Icon);
      }
      if (DamagedEffect != "") {
        output.WriteString(7, DamagedEffect);
      }
      if (DamagedEffectScale != 0F) {
        output.WriteFloat(8, DamagedEffectScale);
      }
      if (DeathSe != "") {
        output.WriteString(9, DeathSe);
      }
      if (ExecutionShortEvent != "") {
        output.WriteString(10, ExecutionShortEvent);
      }
      if (EmoticonOffset != 0F) {
        output.WriteFloat(11, EmoticonOffset);
      }
      // A false flag is the default and takes no bytes; a true one costs one tag byte and one
      // value byte.
      if (NoChangeToGhostHurtBoxOnDeath == true) {
        output.WriteBool(12, NoChangeToGhostHurtBoxOnDeath);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    /// <summary>
    /// Each Compute call counts the tag and the encoded value, so a float field adds its one tag
    /// byte plus four bytes for the fixed 32-bit value.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;

      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (AvatarKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, AvatarKey);
      }
      if (ActionModel != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, ActionModel);
      }
      if (Model != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Model);
      }
      if (ModelScale != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(5, ModelScale);
      }
      if (Icon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, Icon);
      }
      if (DamagedEffect != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, DamagedEffect);
      }
      if (DamagedEffectScale != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(8, DamagedEffectScale);
      }
      if (DeathSe != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, DeathSe);
      }
      if (ExecutionShortEvent != "") {
        size += pb::CodedOutputStream.ComputeStringSize(10, ExecutionShortEvent);
      }
      if (EmoticonOffset != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(11, EmoticonOffset);
      }
      if (NoChangeToGhostHurtBoxOnDeath == true) {
        size += pb::CodedOutputStream.ComputeBoolSize(12, NoChangeToGhostHurtBoxOnDeath);
      }
      
      return size;
    }
    
  }

}
