/*
 * Holds a default stat block for an Id: seven integer stats read from and written to protocol
 * buffer wire format, plus a Game.StatsData object that is never serialized. After parsing,
 * StatsData still holds the empty object from its initializer until LoadInit builds it from the
 * seven stats. AfterLoad does this for every entry in G.FigureDefaultStatsSettings, so it must run
 * after that collection is filled and before StatsData is read.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
using Game;
namespace Master {
  
  #region Messages
  public sealed class FigureDefaultStatsSetting : pb::Message {
    public FigureDefaultStatsSetting() { }
    public static FigureDefaultStatsSetting CreateInstance()
    {
      var msg = new FigureDefaultStatsSetting(); msg.Finish(); return msg;
    }
    private static readonly FigureDefaultStatsSetting defaultInstance = new FigureDefaultStatsSetting();
    public static FigureDefaultStatsSetting CreateEmpty()
    {
      return new FigureDefaultStatsSetting();
    }
    public static FigureDefaultStatsSetting DefaultInstance {
      get { return defaultInstance; }
    }
    
    
    public string Id = "";
    
    public int Vigour = 0;
    
    public int Endurance = 0;
    
    public int Strength = 0;
    
    public int Dexterity = 0;
    
    public int Agility = 0;
    
    public int Intelligence = 0;
    
    public int Wisdom = 0;
    
    /// <summary>
    /// Derived from the seven int fields by LoadInit, not read from input. Later changes to the int
    /// fields do not reach it until LoadInit runs again.
    /// </summary>
    public Game.StatsData StatsData = new Game.StatsData();
    
    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static FigureDefaultStatsSetting ParseFrom(byte[] data) {
      FigureDefaultStatsSetting msg = FigureDefaultStatsSetting.CreateInstance();
      msg.MergeFrom(data);
      return msg;
    }
    
    public static FigureDefaultStatsSetting ParseFrom(global::System.IO.Stream input) {
      FigureDefaultStatsSetting msg = FigureDefaultStatsSetting.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public static FigureDefaultStatsSetting ParseFrom(pb::CodedInputStream input) {
      FigureDefaultStatsSetting msg = FigureDefaultStatsSetting.CreateInstance();
      msg.MergeFrom(input);
      return msg;
    }
    
    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      // Tags 16 through 64 step by 8 because each is the field number times 8 with varint wire
      // type 0: 16 is field 2 (Vigour) and 64 is field 8 (Wisdom).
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
          case 10: {
            // Tag 10 is field 1, read as a length-delimited string.
            input.ReadString(ref this.Id);
            break;
          }
          case 16: {
            input.ReadInt32(ref this.Vigour);
            break;
          }
          case 24: {
            input.ReadInt32(ref this.Endurance);
            break;
          }
          case 32: {
            input.ReadInt32(ref this.Strength);
            break;
          }
          case 40: {
            input.ReadInt32(ref this.Dexterity);
            break;
          }
          case 48: {
            input.ReadInt32(ref this.Agility);
            break;
          }
          case 56: {
            input.ReadInt32(ref this.Intelligence);
            break;
          }
          case 64: {
            input.ReadInt32(ref this.Wisdom);
            break;
          }
        }
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      // Zero stats are left out of the output. On reading, a missing stat keeps its 0 initializer,
      // so a 0 survives the round trip.
      if (Vigour != 0) {
        output.WriteInt32(2, Vigour);
      }
      if (Endurance != 0) {
        output.WriteInt32(3, Endurance);
      }
      if (Strength != 0) {
        output.WriteInt32(4, Strength);
      }
      if (Dexterity != 0) {
        output.WriteInt32(5, Dexterity);
      }
      if (Agility != 0) {
        output.WriteInt32(6, Agility);
      }
      if (Intelligence != 0) {
        output.WriteInt32(7, Intelligence);
      }
      if (Wisdom != 0) {
        output.WriteInt32(8, Wisdom);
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
      if (Vigour != 0) {
        // Each nonzero stat costs one tag byte plus its varint: Vigour 10 gives 2 bytes and Vigour
        // 150 gives 3, since 150 needs two varint bytes.
        size += pb::CodedOutputStream.ComputeInt32Size(2, Vigour);
      }
      if (Endurance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(3, Endurance);
      }
      if (Strength != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(4, Strength);
      }
      if (Dexterity != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, Dexterity);
      }
      if (Agility != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(6, Agility);
      }
      if (Intelligence != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(7, Intelligence);
      }
      if (Wisdom != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(8, Wisdom);
      }
      return size;
    }
    
    public static void AfterLoad() {
      // Calls LoadInit on each entry; an empty collection leaves nothing to do.
      foreach (var setting in G.FigureDefaultStatsSettings) {
        setting.LoadInit();
      }
    }
    
    public void LoadInit() {
      // Arguments follow field order 2 to 8. A new object replaces the old one rather than
      // updating it.
      StatsData = new StatsData(Vigour, Endurance, Strength, Dexterity, Agility, Intelligence, Wisdom);
    }
    
  }
  
  #endregion
}
