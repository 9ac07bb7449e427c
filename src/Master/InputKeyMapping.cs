/*
 * Defines five record types for input configuration and converts each to and from the protocol
 * buffer wire format. InputKeyMapping carries strings plus repeated InputOperationCode and
 * InputKeyMappingOption entries. It looks up its InputKeyBinding by BindingTypeId on each access
 * to derive a full name, a Unity Input System action type and a hold interaction string.
 * InputMapDefaultLayer and InputOperationCode each hold a list of layer strings. Every type parses
 * through ParseFrom, CreateInstance and MergeFrom, and each type's WriteTo and CalcSerializedSize
 * test the same conditions, so sizes match the bytes written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  #region Messages
  public sealed class InputKeyMapping : pb::Message {
    public InputKeyMapping() {
    }
    /// <summary>
    /// Returned by DefaultInstance to every caller; its public fields and lists are writable, so
    /// changing them changes what every caller sees.
    /// </summary>
    private static readonly InputKeyMapping defaultInstance = new InputKeyMapping();
    
    public string Id = "";
    public string ActionName = "";
    public string Layer = "";
    public string BindingTypeId = "";
    /// <summary>
    /// Repeated field 5: each InputOperationCode read is appended, so merging the same bytes twice
    /// into one object doubles the list.
    /// </summary>
    public List<InputOperationCode> Operation = new List<InputOperationCode>();
    public string ActionKey = "";
    public string CustomAction = "";
    /// <summary>
    /// Repeated field 8, filled the same way as Operation.
    /// </summary>
    public List<InputKeyMappingOption> Option = new List<InputKeyMappingOption>();
    
        /// <summary>
        /// Finish is empty, so this equals CreateEmpty; each ParseFrom starts from it, leaving
        /// absent fields at their initializers and both lists empty.
        /// </summary>
        public static InputKeyMapping CreateInstance() {
      InputKeyMapping result = new InputKeyMapping();
      result.Finish();
      return result;
    }
    
    public static InputKeyMapping CreateEmpty() {
      return new InputKeyMapping();
    }
    
    public static InputKeyMapping DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    /// <summary>
    /// The result holds only what the input carried on top of a fresh instance, so no entries from
    /// an earlier object can leak in.
    /// </summary>
    public static InputKeyMapping ParseFrom(byte[] data) {
        InputKeyMapping result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static InputKeyMapping ParseFrom(global::System.IO.Stream input) {
        InputKeyMapping result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static InputKeyMapping ParseFrom(pb::CodedInputStream input) {
        InputKeyMapping result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Tags are the field number times eight plus the wire type; every field here is
    /// length-delimited (type 2), giving 10, 18, 26 and so on up to 66 for fields 1 to 8. Tag 0 is
    /// rejected, an end-group tag stops this message, and other unknown tags are skipped with their
    /// data discarded.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref ActionName);
            break;
          }
          case 26: {
            input.ReadString(ref Layer);
            break;
          }
          case 34: {
            input.ReadString(ref BindingTypeId);
            break;
          }
          case 42: {
            // Recreates the list if a caller set it to null, so ReadMessageArray has a list to add
            // into.
            if (Operation == null) Operation = new List<InputOperationCode>();
            input.ReadMessageArray<InputOperationCode>(tag, Operation, InputOperationCode.CreateInstance);
            break;
          }
          case 50: {
            input.ReadString(ref ActionKey);
            break;
          }
          case 58: {
            input.ReadString(ref CustomAction);
            break;
          }
          case 66: {
            if (Option == null) Option = new List<InputKeyMappingOption>();
            input.ReadMessageArray<InputKeyMappingOption>(tag, Option, InputKeyMappingOption.CreateInstance);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Empty strings are skipped, while the lists are passed on whenever they are not null; an
    /// empty list adds no bytes, as its zero size in CalcSerializedSize shows.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (ActionName != "") {
        output.WriteString(2, ActionName);
      }
      if (Layer != "") {
        output.WriteString(3, Layer);
      }
      if (BindingTypeId != "") {
        output.WriteString(4, BindingTypeId);
      }
      // A list set to null is skipped, so it writes the same bytes as an empty list.
      if (Operation != null) {
        output.WriteMessageArray(5, Operation);
      }
      if (ActionKey != "") {
        output.WriteString(6, ActionKey);
      }
      if (CustomAction != "") {
        output.WriteString(7, CustomAction);
      }
      if (Option != null) {
        output.WriteMessageArray(8, Option);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Each list element adds ComputeMessageSize for its field, which covers the tag, the length
    /// prefix and the element's own size; every condition here must follow WriteTo.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (ActionName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, ActionName);
      }
      if (Layer != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Layer);
      }
      if (BindingTypeId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, BindingTypeId);
      }
      if (Operation != null) {
        foreach (InputOperationCode element in Operation) {
          size += pb::CodedOutputStream.ComputeMessageSize(5, element);
        }
      }
      if (ActionKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, ActionKey);
      }
      if (CustomAction != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, CustomAction);
      }
      if (Option != null) {
        foreach (InputKeyMappingOption element in Option) {
          size += pb::CodedOutputStream.ComputeMessageSize(8, element);
        }
      }
      return size;
    }
    
    /// <summary>
    /// With Layer "Field" and ActionName "Jump" this gives "Field/Jump"; it also labels the action
    /// type error message.
    /// </summary>
    public string Name => Layer + "/" + ActionName;
    /// <summary>
    /// Calls FindInputKeyBindingById on Game.G with BindingTypeId and true on every read; nothing
    /// is cached, so Path, UnityInputActionType and Interaction each repeat the lookup.
    /// </summary>
    public InputKeyBinding BindingType => Game.G.FindInputKeyBindingById(BindingTypeId, true);
    public string Path => BindingType.Path;
    public UnityEngine.InputSystem.InputActionType UnityInputActionType {
      get {
        UnityEngine.InputSystem.InputActionType activeType;
        // Enum.TryParse matches a member name such as "Button" case-sensitively, or a numeric
        // string; on failure it sets activeType to the enum's zero value, which is logged here and
        // then returned.
        if (!Enum.TryParse(BindingType.ActionType, out activeType)) {
          Logger.LogError($"Action: {Name} ({BindingType.ActionType}) is not found.",
                    "InputSystem");
        }
        return activeType;
      }
    }
    /// <summary>
    /// True only for a Button action with a positive PerformedThreshold; a threshold of 0 or less,
    /// or any other action type, gives no interaction.
    /// </summary>
    private bool useInteraction =>
      UnityInputActionType == UnityEngine.InputSystem.InputActionType.Button &&
      BindingType.PerformedThreshold > 0;
    /// <summary>
    /// With PerformedThreshold 0.5 this yields "hold(duration=0.5)"; InvariantCulture keeps the
    /// decimal point a dot under locales that would print 0,5. Without a hold it is string.Empty.
    /// </summary>
    public string Interaction => useInteraction ? $"hold(duration={BindingType.PerformedThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)})" : string.Empty;
    #endregion
    
  }
  
  public sealed class InputKeyMappingOption : pb::Message {
    public InputKeyMappingOption() {
    }
    private static readonly InputKeyMappingOption defaultInstance = new InputKeyMappingOption();
    
    /// <summary>
    /// Field 1 as an int32 varint: a negative Index is sign-extended and takes ten bytes on the
    /// wire, while 0 is not written at all.
    /// </summary>
    public int Index = 0;
    /// <summary>
    /// Main is the wire default: a Shortcut of Main is not written, and a reader leaves this
    /// initializer in place.
    /// </summary>
    public Game.ItemShortcutData.Types.ShortcutType Shortcut = Game.ItemShortcutData.Types.ShortcutType.Main;
    
        public static InputKeyMappingOption CreateInstance() {
      InputKeyMappingOption result = new InputKeyMappingOption();
      result.Finish();
      return result;
    }
    
    public static InputKeyMappingOption CreateEmpty() {
      return new InputKeyMappingOption();
    }
    
    public static InputKeyMappingOption DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    public static InputKeyMappingOption ParseFrom(byte[] data) {
        InputKeyMappingOption result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static InputKeyMappingOption ParseFrom(global::System.IO.Stream input) {
        InputKeyMappingOption result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static InputKeyMappingOption ParseFrom(pb::CodedInputStream input) {
        InputKeyMappingOption result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Tag 8 is field 1 and tag 16 is field 2, both varints; unknown tags are skipped as in the
    /// other types.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
            input.ReadInt32(ref Index);
            break;
          }
          case 16: {
            input.ReadEnum(ref Shortcut);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// An Index of 0 and a Shortcut of Main are both omitted, so a default option writes no bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Index != 0) {
        output.WriteInt32(1, Index);
      }
      if (Shortcut != Game.ItemShortcutData.Types.ShortcutType.Main) {
        output.WriteEnum(2, (int) Shortcut, Shortcut);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Follows WriteTo's conditions; an Index of 1 with Shortcut Main sizes to 2 bytes, tag plus
    /// value.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Index != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Index);
      }
      if (Shortcut != Game.ItemShortcutData.Types.ShortcutType.Main) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) Shortcut);
      }
      return size;
    }
    #endregion
    
  }
  
  public sealed class InputMapDefaultLayer : pb::Message {
    public InputMapDefaultLayer() {
    }
    private static readonly InputMapDefaultLayer defaultInstance = new InputMapDefaultLayer();
    
    public string Id = "";
    /// <summary>
    /// Repeated string field 2, one wire entry per element; empty strings in the list are still
    /// written and counted.
    /// </summary>
    public List<string> Layers = new List<string>();
    
        public static InputMapDefaultLayer CreateInstance() {
      InputMapDefaultLayer result = new InputMapDefaultLayer();
      result.Finish();
      return result;
    }
    
    public static InputMapDefaultLayer CreateEmpty() {
      return new InputMapDefaultLayer();
    }
    
    public static InputMapDefaultLayer DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    public static InputMapDefaultLayer ParseFrom(byte[] data) {
        InputMapDefaultLayer result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static InputMapDefaultLayer ParseFrom(global::System.IO.Stream input) {
        InputMapDefaultLayer result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static InputMapDefaultLayer ParseFrom(pb::CodedInputStream input) {
        InputMapDefaultLayer result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Tag 10 is Id; each tag 18 appends one layer to Layers, recreating the list first if it was
    /// set to null.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            if (Layers == null) Layers = new List<string>();
            // Appends each string read, so entries accumulate across merges and duplicates are
            // kept.
            input.ReadStringArray(tag, Layers);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Layers != null) {
        output.WriteStringArray(2, Layers);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Sums one tag, length and bytes entry per layer: layers "a" and "bc" give (1+1+1) + (1+1+2) =
    /// 7 bytes.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Layers != null) {
        foreach (string element in Layers) {
          size += pb::CodedOutputStream.ComputeStringSize(2, element);
        }
      }
      return size;
    }
    #endregion
    
  }
  
  public sealed class InputKeyBinding : pb::Message {
    public InputKeyBinding() {
    }
    private static readonly InputKeyBinding defaultInstance = new InputKeyBinding();
    
    public string Id = "";
    public string Path = "";
    /// <summary>
    /// Parsed by name into a Unity Input System action type in
    /// InputKeyMapping.UnityInputActionType; a value that matches no member is logged there.
    /// </summary>
    public string ActionType = "";
    /// <summary>
    /// Read by InputKeyMapping: a value above 0 on a Button action becomes a hold duration, and 0
    /// means no hold.
    /// </summary>
    public float PerformedThreshold = 0F;
    public string InputIconId = "";
    
        public static InputKeyBinding CreateInstance() {
      InputKeyBinding result = new InputKeyBinding();
      result.Finish();
      return result;
    }
    
    public static InputKeyBinding CreateEmpty() {
      return new InputKeyBinding();
    }
    
    public static InputKeyBinding DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    public static InputKeyBinding ParseFrom(byte[] data) {
        InputKeyBinding result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static InputKeyBinding ParseFrom(global::System.IO.Stream input) {
        InputKeyBinding result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static InputKeyBinding ParseFrom(pb::CodedInputStream input) {
        InputKeyBinding result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Fields 1, 2, 3 and 5 are strings (tags 10, 18, 26, 42), and field 4 is a 32-bit float (tag
    /// 37 = 4*8+5); unknown tags are skipped.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          case 18: {
            input.ReadString(ref Path);
            break;
          }
          case 26: {
            input.ReadString(ref ActionType);
            break;
          }
          case 37: {
            input.ReadFloat(ref PerformedThreshold);
            break;
          }
          case 42: {
            input.ReadString(ref InputIconId);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Each field is written only when it differs from its initializer, in field-number order 1 to
    /// 5.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Path != "") {
        output.WriteString(2, Path);
      }
      if (ActionType != "") {
        output.WriteString(3, ActionType);
      }
      if (PerformedThreshold != 0F) {
        output.WriteFloat(4, PerformedThreshold);
      }
      if (InputIconId != "") {
        output.WriteString(5, InputIconId);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Follows WriteTo; a nonzero PerformedThreshold adds five bytes, one for the tag and four for
    /// the float.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (Path != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Path);
      }
      if (ActionType != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, ActionType);
      }
      if (PerformedThreshold != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(4, PerformedThreshold);
      }
      if (InputIconId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, InputIconId);
      }
      return size;
    }
    #endregion
    
  }
  
  public sealed class InputOperationCode : pb::Message {
    public InputOperationCode() {
    }
    private static readonly InputOperationCode defaultInstance = new InputOperationCode();
    
    /// <summary>
    /// NoneInputOperationType is the wire default, so it is not written, and a reader falls back to
    /// it.
    /// </summary>
    public InputOperationType Type = InputOperationType.NoneInputOperationType;
    public List<string> Layers = new List<string>();
    
        public static InputOperationCode CreateInstance() {
      InputOperationCode result = new InputOperationCode();
      result.Finish();
      return result;
    }
    
    public static InputOperationCode CreateEmpty() {
      return new InputOperationCode();
    }
    
    public static InputOperationCode DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    

    
    public override void Init() {
    }
    public override void Finish() {
    }
    
    public static InputOperationCode ParseFrom(byte[] data) {
        InputOperationCode result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static InputOperationCode ParseFrom(global::System.IO.Stream input) {
        InputOperationCode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static InputOperationCode ParseFrom(pb::CodedInputStream input) {
        InputOperationCode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    #region GeneratedMessage members
    /// <summary>
    /// Tag 8 is the enum as a varint and tag 18 a layer string; each tag-18 entry appends one
    /// element to Layers.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int __tag_count__ = 0;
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
            input.ReadEnum(ref Type);
            break;
          }
          case 18: {
            if (Layers == null) Layers = new List<string>();
            input.ReadStringArray(tag, Layers);
            break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// The enum is written only when not NoneInputOperationType; Layers follow as one field-2 entry
    /// per string.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Type != InputOperationType.NoneInputOperationType) {
        output.WriteEnum(1, (int) Type, Type);
      }
      if (Layers != null) {
        output.WriteStringArray(2, Layers);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    /// <summary>
    /// Matches WriteTo: the loop adds one string entry per layer, and a null list adds nothing.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Type != InputOperationType.NoneInputOperationType) {
        size += pb::CodedOutputStream.ComputeEnumSize(1, (int) Type);
      }
      if (Layers != null) {
        foreach (string element in Layers) {
          size += pb::CodedOutputStream.ComputeStringSize(2, element);
        }
      }
      return size;
    }
    #endregion
    
  }
  
}

#endregion Designer generated code
