/*
 * Holds a stat growth table as a protocol buffer message: an id, a Game.StatsType and two integer
 * lists named RequiredValue and RiseValue. ParseFrom creates an instance and fills it with
 * MergeFrom, which appends to the lists. WriteTo and CalcSerializedSize walk the same four fields
 * in field-number order, skipping Id when it is empty and StatsType when it is NoneStatsType.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class StatGrowthTable : pb::Message {

    public static StatGrowthTable CreateInstance() {
      StatGrowthTable result = new StatGrowthTable();
      result.Finish();
      return result;
    }

    public static StatGrowthTable CreateEmpty() { return new StatGrowthTable(); }

    public static StatGrowthTable DefaultInstance {
      get { return defaultInstance; }
    }
    
    private static readonly StatGrowthTable defaultInstance = new StatGrowthTable();
    
    public override void Init() {
    }

    public string Id = "";

    /// <summary>
    /// NoneStatsType is treated as the default: it is never written, and input without field 2
    /// leaves it unchanged.
    /// </summary>
    public Game.StatsType StatsType = Game.StatsType.NoneStatsType;

    public scg::List<int> RequiredValue = new scg::List<int>();

    public scg::List<int> RiseValue = new scg::List<int>();

    public override void Finish() {
    }

    public static StatGrowthTable ParseFrom(byte[] data) {
      StatGrowthTable result = StatGrowthTable.CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static StatGrowthTable ParseFrom(global::System.IO.Stream input) {
      StatGrowthTable result = StatGrowthTable.CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static StatGrowthTable ParseFrom(pb::CodedInputStream input) {
      StatGrowthTable result = StatGrowthTable.CreateInstance();
      result.MergeFrom(input);
      return result;
    }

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
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          case 16: {
            input.ReadEnum(ref StatsType);
            break;
          }
          // Both tags are accepted for field 3: 26 is the packed, length-delimited form and 24 a
          // single varint. ReadInt32Array receives the tag so it can tell which form it got.
          // Values are appended, so repeated occurrences and repeated merges build one longer
          // list.
          case 26:
          case 24: {
            if(RequiredValue == null) RequiredValue = new scg::List<int>();
            input.ReadInt32Array(tag, RequiredValue);
            break;
          }
          case 34:
          case 32: {
            if(RiseValue == null) RiseValue = new scg::List<int>();
            input.ReadInt32Array(tag, RiseValue);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {

      if (Id != "") {
        output.WriteString(1, Id);
      }
      // The cast sends the enum's number, and the enum value itself is also passed to WriteEnum.
      if (StatsType != Game.StatsType.NoneStatsType) {
        output.WriteEnum(2, (int) StatsType, StatsType);
      }
      if (RequiredValue != null) {
        output.WriteInt32Array(3, RequiredValue);
      }
      if (RiseValue != null) {
        output.WriteInt32Array(4, RiseValue);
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
      if (StatsType != Game.StatsType.NoneStatsType) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) StatsType);
      }
      // Adds one tag and one varint per element, as for an unpacked list; for example, three
      // values below 128 count 2 bytes each, 6 in total.
      if (RequiredValue != null) {
        foreach (int element in RequiredValue) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, element);
        }
      }
      if (RiseValue != null) {
        foreach (int element in RiseValue) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, element);
        }
      }
      
      return size;
    }
    
  }

}
