/*
 * Holds one row of cooking dialogue data, converts it to and from protocol buffer wire format, and
 * picks a line of speech from it. PreferenceValues and PreferenceValueSpeech are parallel lists.
 * GetSpeech asks the ingredient for the figure's preference value, finds that value in
 * PreferenceValues, and fills placeholders in the matching speech string. Parsing, writing and
 * sizing follow the same field numbers 1 to 4, and zero or default values are not written.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class CookingSpeech : pb::Message {
    public int Id = 0;
    public global::Master.CookingSpeech.Types.Timing DisplayTiming = global::Master.CookingSpeech.Types.Timing.SelectIngredient;
    /// <summary>
    /// PreferenceValues[i] selects PreferenceValueSpeech[i]; both lists must stay aligned and of
    /// equal length.
    /// </summary>
    public scg::List<int> PreferenceValues = new scg::List<int>();
    public scg::List<string> PreferenceValueSpeech = new scg::List<string>();

    public CookingSpeech() { }
    /// <summary>
    /// This shared static instance has public fields, so changes to it are visible through
    /// DefaultInstance everywhere.
    /// </summary>
    private static readonly CookingSpeech defaultInstance = new CookingSpeech();
    
    public static CookingSpeech CreateInstance()
    {
      CookingSpeech result = new CookingSpeech();
      result.Finish();
      return result;
    }
    public static CookingSpeech CreateEmpty()
    {
      return new CookingSpeech();
    }
    
    public static CookingSpeech DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static CookingSpeech ParseFrom(byte[] data) {
      CookingSpeech result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static CookingSpeech ParseFrom(global::System.IO.Stream input) {
      CookingSpeech result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static CookingSpeech ParseFrom(pb::CodedInputStream input) {
      CookingSpeech result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // Tag = field * 8 + wire type, e.g. 16 = 2*8 + 0 is DisplayTiming as a varint. Unknown
      // fields are skipped, and a 0 tag throws.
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
          case 16: {
            input.ReadEnum(ref DisplayTiming);
            break;
          }
          // 24 is field 3 as single varints and 26 is the packed form; both append to
          // PreferenceValues.
          case 24:
          case 26: {
            if(PreferenceValues == null) PreferenceValues = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, PreferenceValues);
            break;
          }
          // Strings are always length-delimited, so field 4 has only the one tag, 34. Each
          // occurrence adds one line.
          case 34: {
            if(PreferenceValueSpeech == null) PreferenceValueSpeech = new global::System.Collections.Generic.List<string>();
            input.ReadStringArray(tag, PreferenceValueSpeech);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Id 0 and the SelectIngredient timing (enum value 0) are left out and read back as defaults.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if ((int)DisplayTiming != 0) {
        output.WriteEnum(2, (int)DisplayTiming, DisplayTiming);
      }
      if (PreferenceValues != null) {
        output.WriteInt32Array(3, PreferenceValues);
      }
      if (PreferenceValueSpeech != null) {
        output.WriteStringArray(4, PreferenceValueSpeech);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    /// <summary>
    /// Each list element is sized with its own field tag, and the total is recomputed on every
    /// SerializedSize read.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if ((int)DisplayTiming != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int)DisplayTiming);
      }
      if (PreferenceValues != null) {
        foreach (int element in PreferenceValues) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, element);
        }
      }
      if (PreferenceValueSpeech != null) {
        foreach (string element in PreferenceValueSpeech) {
          size += pb::CodedOutputStream.ComputeStringSize(4, element);
        }
      }
      return size;
    }


    #region セリフ
    public string GetSpeech(int figureTemplateId, CookingElement element)
    {
      // GetPreference returns 0 and logs an error when the figure has no value, so a speech entry
      // for 0 is then used.
      var preferenceValue = element.GetPreference(figureTemplateId);
      // Matches the value itself, not a range. For example, with PreferenceValues [1, 2, 3] and a
      // preference of 2, the index is 1 and the second speech string is chosen.
      var index = PreferenceValues.IndexOf(preferenceValue);
      if (index < 0)
      {
        UnityEngine.Debug.LogError($"{figureTemplateId}の好み値{preferenceValue}のセリフ設定がないので、CookingSpeech.xlsに設定してください");
        // A missing entry logs an error and yields an empty string rather than null.
        return "";
      }
      string itemName = "";
      // If the element's Id has no item, {ItemName} is replaced with an empty string.
      if (global::Game.G.TryGetItemById(element.Id, out ItemTemplate itemTemplate))
      {
        itemName = itemTemplate.Name;
      }
      var speech = PreferenceValueSpeech[index];
      // Replace substitutes every occurrence of each placeholder, and the placeholder names are
      // case-sensitive.
      speech = speech.Replace("{ItemName}", itemName);
      speech = speech.Replace("{MouthFeel}", element.MouthFeeling);
      speech = speech.Replace("{Category}", element.Category);
      return speech;
    }
    #endregion

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      public enum Timing {
        SelectIngredient = 0,
        AfterEating = 1,
      }
      
    }
    #endregion
    
  }
}
