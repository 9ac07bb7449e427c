/*
 * Carries an id and two repeated lists, one of integers and one of booleans, as a protocol-buffer
 * message. The ParseFrom overloads create an instance and pass the input to MergeFrom, which adds
 * decoded entries to the existing lists. WriteTo and CalcSerializedSize emit the id only when it
 * is nonzero and each list whenever it is non-null. ItemTemplate.IsAvailableFigure reads
 * FigureTemplateIds and Available by matching position, so entry i of one pairs with entry i of
 * the other.
 */
using pb = global::Google.ProtocolBuffers;

namespace Master
{
  public sealed class FigureExclusiveItem : pb::Message {
    #region id
    public int Id = 0;
    #endregion

    #region figureTemplateIds
    public System.Collections.Generic.List<int> FigureTemplateIds = new System.Collections.Generic.List<int>();
    #endregion

    #region available
    public System.Collections.Generic.List<bool> Available = new System.Collections.Generic.List<bool>();
    #endregion
    
    #region ParseFrom byte[]
    public static FigureExclusiveItem ParseFrom(byte[] data) {
      FigureExclusiveItem result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }

    #endregion
    #region ParseFrom System.IO.Stream
    public static FigureExclusiveItem ParseFrom(global::System.IO.Stream input) {
      FigureExclusiveItem result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region ParseFrom pb::CodedInputStream
    public static FigureExclusiveItem ParseFrom(pb::CodedInputStream input) {
      FigureExclusiveItem result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    #endregion
    #region Construction
    public static FigureExclusiveItem CreateInstance() {
      FigureExclusiveItem result = new FigureExclusiveItem();
      result.Finish();
      return result;
    }

    /// <summary>
    /// Skips the Finish call that CreateInstance makes; since Finish has an empty body, both give
    /// the same field state.
    /// </summary>
    public static FigureExclusiveItem CreateEmpty() {
      return new FigureExclusiveItem();
    }

    private static readonly FigureExclusiveItem defaultInstance = new FigureExclusiveItem();

    public static FigureExclusiveItem DefaultInstance {
      get {
        return defaultInstance;
      }
    }
    #endregion

    #region Initialize and Finish
    public override void Init() {
    }
    
    public override void Finish() {
    }

    #endregion

    #region MergeFrom (pb::CodedInputStream)

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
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
            input.ReadInt32(ref Id);
            break;
          }
          // Field 2 arrives as tag 16 when each integer is its own varint entry and as tag 18 when
          // a length-delimited block packs several. ReadInt32Array receives the tag so it can
          // decode either form into the same list.
          case 16:
          case 18: {
            // A caller may have set the list to null, so it is rebuilt here to give decoded values
            // a target. The list is appended to and never cleared, so merging [4, 5] twice gives
            // [4, 5, 4, 5].
            if (FigureTemplateIds == null) FigureTemplateIds = new System.Collections.Generic.List<int>();
            input.ReadInt32Array(tag, FigureTemplateIds);
            break;
          }
          case 24:
          case 26: {
            if (Available == null) Available = new System.Collections.Generic.List<bool>();
            input.ReadBoolArray(tag, Available);
            break;
          }
        }
      }
    }

    #endregion
  
    #region WriteTo pb_imp::CodedOutputStream
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (FigureTemplateIds != null) {
        output.WriteInt32Array(2, FigureTemplateIds);
      }
      if (Available != null) {
        output.WriteBoolArray(3, Available);
      }
    }

    #endregion

    #region Size
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (FigureTemplateIds != null) {
        // Adds ComputeInt32Size(2, element) for each element, which is a tag plus a varint per
        // entry; an empty list adds 0.
        foreach (int element in FigureTemplateIds) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, element);
        }
      }
      if (Available != null) {
        foreach (bool element in Available) {
          size += pb::CodedOutputStream.ComputeBoolSize(3, element);
        }
      }
      return size;
    }

    #endregion
  }
}
