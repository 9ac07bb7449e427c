/*
 * Holds one row of cooking-ingredient data, converts it to and from protocol buffer wire format,
 * and adds game-side helpers for nutrition and taste preference. Each ParseFrom creates an
 * instance and merges the input into it. MergeFrom reads tags until the input ends or an end-group
 * tag appears; it overwrites scalar fields and appends to the two lists. WriteTo and
 * CalcSerializedSize must cover the same fields in the same way. FigureIds and PreferenceValue
 * form a lookup table that GetPreference reads by shared index, and GetHighestPreferenceElement
 * and CookingSpeech.GetSpeech both rely on it.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class CookingElement : pb::Message {
    /// <summary>
    /// Field numbers run 1 to 13 in declaration order and must match the numbers used in MergeFrom,
    /// WriteTo and CalcSerializedSize.
    /// </summary>
    public int Id = 0;
    public global::Master.CookingElement.Types.Type ElementType = global::Master.CookingElement.Types.Type.MainIngredient;
    public int Carbohydrates = 0;
    public int Vitamin = 0;
    public int Fat = 0;
    public int Protein = 0;
    public int Mineral = 0;
    public string Category = "";
    public string MouthFeeling = "";
    public int SeasoningId = 0;
    public string Cookery = "";
    /// <summary>
    /// FigureIds[i] pairs with PreferenceValue[i]; both lists must keep the same length and order,
    /// or GetPreference returns another figure's value or throws.
    /// </summary>
    public scg::List<int> FigureIds = new scg::List<int>();
    public scg::List<int> PreferenceValue = new scg::List<int>();

    public CookingElement() { }
    /// <summary>
    /// This shared static instance has public mutable fields, so any change to it is seen by every
    /// DefaultInstance caller.
    /// </summary>
    private static readonly CookingElement defaultInstance = new CookingElement();
    
    /// <summary>
    /// Finish is empty, so CreateInstance and CreateEmpty currently yield the same state; ParseFrom
    /// uses CreateInstance.
    /// </summary>
    public static CookingElement CreateInstance()
    {
      CookingElement result = new CookingElement();
      result.Finish();
      return result;
    }
    public static CookingElement CreateEmpty()
    {
      return new CookingElement();
    }
    
    public static CookingElement DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static CookingElement ParseFrom(byte[] data) {
      CookingElement result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static CookingElement ParseFrom(global::System.IO.Stream input) {
      CookingElement result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static CookingElement ParseFrom(pb::CodedInputStream input) {
      CookingElement result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // ReadTag returns false at end of input. Each tag is field number times 8 plus wire type,
      // e.g. 66 = 8*8 + 2 is field 8 (Category) as a length-delimited string.
      while (input.ReadTag(ref tag)) {
        switch(tag) {
          case 0: {
            // A tag of 0 is never valid on the wire, so parsing stops with an exception.
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            // An end-group tag ends this message when it is read as a group. Any other unknown
            // field is skipped, so data with extra fields still parses.
            if (pb::WireFormat.IsEndGroupTag(tag)) {
              return;
            }
            input.SkipField();
            break;
          }
          case 8: {
            // Scalars are overwritten each time their tag appears, so the last value in the input
            // wins.
            input.ReadInt32(ref Id);
            break;
          }
          case 16: {
            input.ReadEnum(ref ElementType);
            break;
          }
          case 24: {
            input.ReadInt32(ref Carbohydrates);
            break;
          }
          case 32: {
            input.ReadInt32(ref Vitamin);
            break;
          }
          case 40: {
            input.ReadInt32(ref Fat);
            break;
          }
          case 48: {
            input.ReadInt32(ref Protein);
            break;
          }
          case 56: {
            input.ReadInt32(ref Mineral);
            break;
          }
          case 66: {
            input.ReadString(ref Category);
            break;
          }
          case 74: {
            input.ReadString(ref MouthFeeling);
            break;
          }
          case 80: {
            input.ReadInt32(ref SeasoningId);
            break;
          }
          case 90: {
            input.ReadString(ref Cookery);
            break;
          }
          // 96 is field 12 with varint wire type (one value per tag), and 98 is field 12 with wire
          // type 2 (a packed run). Both forms are accepted and their values are added to the
          // existing list.
          case 96:
          case 98: {
            // The list fields are public and can be set to null, so the list is recreated before
            // values are added.
            if(FigureIds == null) FigureIds = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, FigureIds);
            break;
          }
          case 104:
          case 106: {
            if(PreferenceValue == null) PreferenceValue = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, PreferenceValue);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// Zero numbers, empty strings and the enum's 0 member (MainIngredient) are not written, so
    /// they read back as defaults after a round trip.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if ((int)ElementType != 0) {
        output.WriteEnum(2, (int)ElementType, ElementType);
      }
      if (Carbohydrates != 0) {
        output.WriteInt32(3, Carbohydrates);
      }
      if (Vitamin != 0) {
        output.WriteInt32(4, Vitamin);
      }
      if (Fat != 0) {
        output.WriteInt32(5, Fat);
      }
      if (Protein != 0) {
        output.WriteInt32(6, Protein);
      }
      if (Mineral != 0) {
        output.WriteInt32(7, Mineral);
      }
      if (Category != "") {
        output.WriteString(8, Category);
      }
      if (MouthFeeling != "") {
        output.WriteString(9, MouthFeeling);
      }
      if (SeasoningId != 0) {
        output.WriteInt32(10, SeasoningId);
      }
      if (Cookery != "") {
        output.WriteString(11, Cookery);
      }
      if (FigureIds != null) {
        output.WriteInt32Array(12, FigureIds);
      }
      if (PreferenceValue != null) {
        output.WriteInt32Array(13, PreferenceValue);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    /// <summary>
    /// Sums the same fields WriteTo emits and counts each list element with its own field tag. It
    /// is recomputed on every SerializedSize read.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if ((int)ElementType != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int)ElementType);
      }
      if (Carbohydrates != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Carbohydrates);
      }
      if (Vitamin != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Vitamin);
      }
      if (Fat != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, Fat);
      }
      if (Protein != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, Protein);
      }
      if (Mineral != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(7, Mineral);
      }
      if (Category != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, Category);
      }
      if (MouthFeeling != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, MouthFeeling);
      }
      if (SeasoningId != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(10, SeasoningId);
      }
      if (Cookery != "") {
        size += pb::CodedOutputStream.ComputeStringSize(11, Cookery);
      }
      if (FigureIds != null) {
        foreach (int element in FigureIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(12, element);
        }
      }
      if (PreferenceValue != null) {
        foreach (int element in PreferenceValue) {
          size += pb::CodedOutputStream.ComputeInt32Size(13, element);
        }
      }
      return size;
    }


    #region 栄養素の計算
    public global::Game.NutritionData GetNutrition()
    {
      // Copies only the five nutrient values into a new object, so later changes to this element
      // do not reach the result.
      return new global::Game.NutritionData()
      {
        Carbohydrates = Carbohydrates,
        Vitamin = Vitamin,
        Fat = Fat,
        Protein = Protein,
        Mineral = Mineral,
      };
    }
    #endregion


    #region ItemTemplateから取得
    /// <summary>
    /// ItemTemplateから料理テーブルを取得
    /// </summary>
    public static bool TryGetCookingElement(ItemTemplate itemTemplate, out CookingElement element)
    {
      element = null;
      // The item template's Id is the lookup key, so the cooking row must share its Id with the
      // item.
      global::Game.G.TryGetCookingElementById(itemTemplate.Id, out element);

      // When no row is found, an error naming the item is logged and false is returned.
      if (element == null)
      {
        UnityEngine.Debug.LogError($"{itemTemplate.Name}の料理データは存在してないので、CookingElement.xlsに追加してください");
      }

      return element != null;
    }
    #endregion


    #region 好みの味の取得
    // 複数の食材で調理しているとき、
    // 最も評価が高い食材が料理の味
    public static CookingElement GetHighestPreferenceElement(int figureTemplateId, scg::List<CookingElement> source)
    {
      // Returns null when CSharpExtensions.Valid rejects the list.
      if (!CSharpExtensions.Valid(source))
      {
        return null;
      }
      // -100 is a floor: an element scoring -100 or less is never chosen, and the result is null
      // if every element does. The strict > keeps the first of tied scores, e.g. scores 2, 5, 5
      // pick the second element.
      int highestValue = -100;
      CookingElement highestElement = null;
      foreach (var cookingElement in source)
      {
        // A figure missing from an element logs an error there and scores 0.
        var value = cookingElement.GetPreference(figureTemplateId);
        if (value > highestValue)
        {
          highestValue = value;
          highestElement = cookingElement;
        }
      }
      return highestElement;
    }

    // フィギュアの好みランクを取得
    public int GetPreference(int figureTemplateId)
    {
      // IndexOf returns the first match, so if FigureIds holds a figure twice, only the first
      // paired value is ever used.
      var index = FigureIds.IndexOf(figureTemplateId);
      if (index < 0)
      {
        UnityEngine.Debug.LogError($"{figureTemplateId}が食材:{Id}に対する好み値が設定してないので、CookingElement.xlsに追加してください");
        // 0 stands for "not set" here and cannot be told apart from a configured value of 0.
        return 0;
      }
      // Throws ArgumentOutOfRangeException if PreferenceValue is shorter than FigureIds at this
      // index.
      return PreferenceValue[index];
    }
    #endregion

    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      public enum Type {
        /// <summary>
        /// MainIngredient is the 0 member, so it is the default and is never written by WriteTo.
        /// </summary>
        MainIngredient = 0,
        SubIngredient = 1,
        Seasoning = 2,
        Dish = 3,
      }
    }
    #endregion
    
  }
}
