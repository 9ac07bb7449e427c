/*
 * Holds one preset as a protobuf message that mixes strings, a float, flags, a repeated string
 * list, a repeated enum list and a single enum. Parsing works as in the other message types:
 * CreateInstance, then MergeFrom by tag. WriteTo and CalcSerializedSize skip default values.
 * AfterLoad must run after parsing. It calls LoadInit on each row of G.EffectPresets, which copies
 * CancelCondition into a private hash set. ValidCancelCondition reads only that set, so before
 * AfterLoad it reports false.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
using System.IO;
using global::System;
using global::System.Threading;

namespace Master {
  #region Messages
  public sealed class EffectPreset : pb::Message {
    public EffectPreset() { }
    /// <summary>
    /// Shared by every caller of DefaultInstance. Its lists and fields can be changed in place,
    /// which would affect all callers.
    /// </summary>
    private static readonly EffectPreset defaultInstance = new EffectPreset();
    
    public string                       Id = "";
    public string                       EffectAssetsName = "";
    /// <summary>
    /// Sent on the wire as a 4-byte fixed value. Because WriteTo compares against 0F, both 0 and
    /// -0F are left unwritten.
    /// </summary>
    public float                        Scale = 0F;
    /// <summary>
    /// Starts as an empty list, not null. MergeFrom adds parsed names to this list without clearing
    /// it first.
    /// </summary>
    public scg::List<string>            PartsNames = new scg::List<string>();
    public bool                         UseAttach = false;
    public bool                         OnGround = false;
    public bool                         OnlyOne = false;
    /// <summary>
    /// Parsed enum values are added to this list. Code that needs ValidCancelCondition should rely
    /// on LoadInit having copied this list.
    /// </summary>
    public scg::List<global::Game.EventCondType>            CancelCondition = new scg::List<global::Game.EventCondType>();
    public string                       ActiveEntryKey = "";
    /// <summary>
    /// NoneFigureType is the default value and is never written, so it also stands for a missing
    /// field.
    /// </summary>
    public global::Game.FigureType                  UsableFigureType = global::Game.FigureType.NoneFigureType;
    
    /// <summary>
    /// Filled only by LoadInit. Later edits to CancelCondition, including those made by MergeFrom,
    /// do not reach this set until LoadInit runs again.
    /// </summary>
    private scg::HashSet<global::Game.EventCondType> cancelConditionHashSet_ = new scg::HashSet<global::Game.EventCondType>();
    
    public static EffectPreset CreateInstance() {
      var message = new EffectPreset();
      message.Finish();
      return message;
    }
    
    public static EffectPreset CreateEmpty() {
      return new EffectPreset();
    }
    
    public static EffectPreset DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }

    public override void Finish() {
    }

    public static EffectPreset ParseFrom(byte[] data) {
      var message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }
    
    public static EffectPreset ParseFrom(Stream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    public static EffectPreset ParseFrom(pb::CodedInputStream input) {
      var message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }
    
    /// <summary>
    /// Tags combine the field number and wire type. 29 = (3 &lt;&lt; 3) | 5 is Scale as a 32-bit
    /// value, 40, 48 and 56 are the booleans, and 80 = (10 &lt;&lt; 3) | 0 is UsableFigureType.
    /// Single values are overwritten by later occurrences, while the two lists accumulate entries.
    /// </summary>
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // Tag 0 is invalid, so the input is refused.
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
            input.ReadString(ref EffectAssetsName);
            break;
          }
          case 29: {
            input.ReadFloat(ref Scale);
            break;
          }
          case 34: {
            // Recreates the list if a caller set it to null, so the read always has a list to add
            // into.
            if (PartsNames == null) PartsNames = new scg::List<string>();
            input.ReadStringArray(tag, PartsNames);
            break;
          }
          case 40: {
            input.ReadBool(ref UseAttach);
            break;
          }
          case 48: {
            input.ReadBool(ref OnGround);
            break;
          }
          case 56: {
            input.ReadBool(ref OnlyOne);
            break;
          }
          // Accepts field 8 in both encodings: 64 = (8 << 3) | 0 is one varint per element, and 66
          // = (8 << 3) | 2 is a length-delimited packed run. Either form adds its values to
          // CancelCondition.
          case 64:
          case 66: {
            if (CancelCondition == null) CancelCondition = new scg::List<global::Game.EventCondType>();
            input.ReadEnumArray<global::Game.EventCondType>(tag, CancelCondition);
            break;
          }
          case 74: {
            input.ReadString(ref ActiveEntryKey);
            break;
          }
          case 80: {
            input.ReadEnum(ref UsableFigureType);
            break;
          }
        }
      }
    }
    
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (EffectAssetsName != "") {
        output.WriteString(2, EffectAssetsName);
      }
      if (Scale != 0F) {
        output.WriteFloat(3, Scale);
      }
      // The test is for null, not for emptiness, so an empty list is still passed to
      // WriteStringArray.
      if (PartsNames != null) {
        output.WriteStringArray(4, PartsNames);
      }
      if (UseAttach != false) {
        output.WriteBool(5, UseAttach);
      }
      if (OnGround != false) {
        output.WriteBool(6, OnGround);
      }
      if (OnlyOne != false) {
        output.WriteBool(7, OnlyOne);
      }
      if (CancelCondition != null) {
        ProtocolBuffersPatch.WriteEnumArray(output, 8, CancelCondition);
      }
      if (ActiveEntryKey != "") {
        output.WriteString(9, ActiveEntryKey);
      }
      // Passes the enum both as its int value and as the enum itself. The value is skipped only
      // when it equals NoneFigureType.
      if (UsableFigureType != global::Game.FigureType.NoneFigureType) {
        output.WriteEnum(10, (int) UsableFigureType, UsableFigureType);
      }
    }
    
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }
    
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (EffectAssetsName != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, EffectAssetsName);
      }
      if (Scale != 0F) {
        size += pb::CodedOutputStream.ComputeFloatSize(3, Scale);
      }
      // Each name is counted with its own tag: ["a", "bc"] gives (1 + 1 + 1) + (1 + 1 + 2) = 7.
      if (PartsNames != null) {
        foreach (string element in PartsNames) {
          size += pb::CodedOutputStream.ComputeStringSize(4, element);
        }
      }
      if (UseAttach != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(5, UseAttach);
      }
      if (OnGround != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(6, OnGround);
      }
      if (OnlyOne != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(7, OnlyOne);
      }
      if (CancelCondition != null) {
        // Counts one tag plus one varint per element. A negative enum value costs 10 varint bytes,
        // because it is sign-extended like an int32.
        foreach (global::Game.EventCondType element in CancelCondition) {
          size += pb::CodedOutputStream.ComputeEnumSize(8, (int) element);
        }
      }
      if (ActiveEntryKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, ActiveEntryKey);
      }
      if (UsableFigureType != global::Game.FigureType.NoneFigureType) {
        size += pb::CodedOutputStream.ComputeEnumSize(10, (int) UsableFigureType);
      }
      return size;
    }
    
    #region Load Processes
    /// <summary>
    /// Must run after the rows in G.EffectPresets are loaded and before ValidCancelCondition is
    /// used. It prepares each row in turn.
    /// </summary>
    public static void AfterLoad() {
      foreach (var row in global::Game.G.EffectPresets) {
        row.LoadInit();
      }
    }
    #endregion
    
    #region Custom Methods
    /// <summary>
    /// Adds each CancelCondition entry to the set. Running it twice adds nothing new, because the
    /// set ignores duplicates. Entries removed from the list since an earlier call stay in the set.
    /// A null CancelCondition makes the foreach throw NullReferenceException.
    /// </summary>
    public void LoadInit() {
      foreach (var addition in CancelCondition) {
        cancelConditionHashSet_.Add(addition);
      }
    }

    public bool ValidActiveEntryKey {
      // False for both null and "", true for any other value.
      get => !string.IsNullOrEmpty(ActiveEntryKey);
    }

    /// <summary>
    /// True only when the set is non-empty and lacks NoneEventCondType. For example, {} gives
    /// false, {A, NoneEventCondType} gives false, and {A, B} gives true.
    /// </summary>
    public bool ValidCancelCondition {
      get => 0 != cancelConditionHashSet_.Count &&
             !cancelConditionHashSet_.Contains(global::Game.EventCondType.NoneEventCondType);
    }
    #endregion
  }
  
  #endregion
  
}

#endregion Designer generated code
