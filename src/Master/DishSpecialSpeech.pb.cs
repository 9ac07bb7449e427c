/*
 * Links a dish id to special lines for particular figures. FigureIds and FigureSpeech are parallel
 * lists, where the speech at index i belongs to the figure at index i. MergeFrom and WriteTo move
 * the message over protocol-buffer streams. TryGetSpeech finds an entry by dish id, picks the line
 * for one figure, and fills its {ItemName} and {MouthFeel} placeholders from two more lookups
 * keyed by the same dish id.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master {
  #region Messages
  public sealed class DishSpecialSpeech : pb::Message {
    public DishSpecialSpeech() {
    }
    
    private static readonly DishSpecialSpeech defaultInstance = new DishSpecialSpeech();
    public static DishSpecialSpeech CreateInstance() { DishSpecialSpeech obj = new DishSpecialSpeech(); obj.Finish(); return obj; }
    
    public static DishSpecialSpeech CreateEmpty() { return new DishSpecialSpeech(); }
    
    public static DishSpecialSpeech DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() { }
    
    #region Serialization Code
    public override void Finish() { }

    public static DishSpecialSpeech ParseFrom(byte[] data) {
      DishSpecialSpeech obj = CreateInstance();
      obj.MergeFrom(data);
      return obj;
    }
    public static DishSpecialSpeech ParseFrom(global::System.IO.Stream input) {
      DishSpecialSpeech obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    public static DishSpecialSpeech ParseFrom(pb::CodedInputStream input) {
      DishSpecialSpeech obj = CreateInstance();
      obj.MergeFrom(input);
      return obj;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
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
          // Field 2 can arrive as separate varints (tag 16 = (2 << 3) | 0) or as one packed
          // length-prefixed block (tag 18 = (2 << 3) | 2), so both tags are accepted.
          case 16:
          case 18: {
            // A new list is made only if the field was set to null; otherwise the values read go
            // into the existing list.
            if (FigureIds == null)
            	FigureIds = new global::System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, FigureIds);
            break;
          }
          // Tag 26 is field 3, length-prefixed, and each occurrence carries one string.
          case 26: {
            if (FigureSpeech == null)
            	FigureSpeech = new global::System.Collections.Generic.List<string>();
            input.ReadStringArray(tag, FigureSpeech);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      // A null list is skipped entirely.
      if (FigureIds != null) {
        output.WriteInt32Array(2, FigureIds);
      }
      if (FigureSpeech != null) {
        output.WriteStringArray(3, FigureSpeech);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    /// <summary>
    /// Sizes are summed per element, each counted with its own tag, so three figure ids add three
    /// tag-plus-value sizes; an empty list adds 0.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (FigureIds != null) {
        foreach (int element in FigureIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (FigureSpeech != null) {
        foreach (string element in FigureSpeech) {
          size += pb::CodedOutputStream.ComputeStringSize(3, element);
        }
      }
      return size;
    }
    #endregion
    
    /// <summary>特別セリフを取得する。</summary>
    /// <param name="figureTemplateId">召喚したフィギュアの製品ID</param>
    /// <param name="dishId">料理のID</param>
    /// <param name="msg">特別セリフ</param>
    /// <returns>true: 特別セリフがある、false: ない</returns>
    public static bool TryGetSpeech(int figureTemplateId, int dishId, out string msg) {
      // Assigned first so the out parameter holds "" on every early false return.
      msg = "";
      
      // 特別セリフを取得する。
      if(!Game.G.TryGetDishSpecialSpeechById(dishId, out var dishSpecialSpeech)) {
        return false;
      }
      
      // 特別セリフがあるらしい。
      var figureTemplateIndex = dishSpecialSpeech.FigureIds.IndexOf(figureTemplateId);
      // IndexOf returns the first match, so if a figure id is listed twice only its first line is
      // used. A result of -1 means this figure has no line for the dish. The index found must also
      // exist in FigureSpeech, because it is used there directly.
      if(figureTemplateIndex < 0) {
        return false;
      }
      
      // 特別セリフがある。
      msg = dishSpecialSpeech.FigureSpeech[figureTemplateIndex];
      
      // 特別セリフのパラメーターを置き換える
      {
        // Both lookups use dishId, not the figure id. If a lookup finds nothing, its placeholder
        // is left in the text unchanged. Replace substitutes every occurrence.
        if(Game.G.TryGetItemById(dishId, out var itemTemplate)) {
          msg = msg.Replace("{ItemName}", itemTemplate.Name);
        }
      }
      {
        if(Game.G.TryGetCookingElementById(dishId, out var cookingElement)) {
          msg = msg.Replace("{MouthFeel}", cookingElement.MouthFeeling);
        }
      }
      
      // A line that is empty after substitution counts as having no special speech, so the caller
      // gets false even though the figure was listed.
      return !msg.IsNullOrEmpty();
    }
    
    public int Id = 0;
    /// <summary>
    /// Must stay index-aligned with FigureSpeech.
    /// </summary>
    public global::System.Collections.Generic.List<int> FigureIds = new global::System.Collections.Generic.List<int>();
    public global::System.Collections.Generic.List<string> FigureSpeech = new global::System.Collections.Generic.List<string>();
  }
  
  #endregion
  
}
