/*
 * Holds one row of status growth rates, converts it to and from protocol buffer wire format, and
 * groups rows for lookup. Rows sharing an ApplyScope form a group, and each row carries one Status
 * and its float RankValue list. GetStatusRiseRateTable builds a Status-to-row dictionary for a
 * group on first request. It keeps that dictionary in a static cache, so later calls for the same
 * key return the same object.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Master {
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
  public sealed class CookingStatusRiseRate : pb::Message {
    public string ApplyScope = "";
    public global::Master.CookingStatusRiseRate.Types.Status StatusName = global::Master.CookingStatusRiseRate.Types.Status.Vigour;
    /// <summary>
    /// Float values, each 4 bytes on the wire when written unpacked.
    /// </summary>
    public scg::List<float> RankValue = new scg::List<float>();

    public CookingStatusRiseRate() { }
    private static readonly CookingStatusRiseRate defaultInstance = new CookingStatusRiseRate();
    
    public static CookingStatusRiseRate CreateInstance()
    {
      CookingStatusRiseRate result = new CookingStatusRiseRate();
      result.Finish();
      return result;
    }
    public static CookingStatusRiseRate CreateEmpty()
    {
      return new CookingStatusRiseRate();
    }
    
    public static CookingStatusRiseRate DefaultInstance {
      get { return defaultInstance; }
    }

    public override void Init() {
    }
    
    public override void Finish() {
    }
    
    public static CookingStatusRiseRate ParseFrom(byte[] data) {
      CookingStatusRiseRate result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static CookingStatusRiseRate ParseFrom(global::System.IO.Stream input) {
      CookingStatusRiseRate result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static CookingStatusRiseRate ParseFrom(pb::CodedInputStream input) {
      CookingStatusRiseRate result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public override void MergeFrom(pb::CodedInputStream input) {
      
      uint tag = 0;
      // 10 = 1*8 + 2 is ApplyScope as a string, and 16 = 2*8 + 0 is StatusName as a varint enum.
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
            input.ReadString(ref ApplyScope);
            break;
          }
          case 16: {
            input.ReadEnum(ref StatusName);
            break;
          }
          // 26 = 3*8 + 2 is the packed form of field 3, and 29 = 3*8 + 5 is a single 32-bit float.
          // Both add values to RankValue.
          case 26:
          case 29: {
            if(RankValue == null) RankValue = new global::System.Collections.Generic.List<float>();
            input.ReadFloatArray(tag, RankValue);
            break;
          }
        }
      }
    }
    
    /// <summary>
    /// An empty ApplyScope and the Vigour status (value 0) are not written and read back as
    /// defaults.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (ApplyScope != "") {
        output.WriteString(1, ApplyScope);
      }
      if ((int)StatusName != 0) {
        output.WriteEnum(2, (int)StatusName, StatusName);
      }
      if (RankValue != null) {
        output.WriteFloatArray(3, RankValue);
      }
    }
    
    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }
    
    /// <summary>
    /// Each float is counted with its own field 3 tag, and the total is recomputed on every
    /// SerializedSize read.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (ApplyScope != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, ApplyScope);
      }
      if ((int)StatusName != 0) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int)StatusName);
      }
      if (RankValue != null) {
        foreach (float element in RankValue) {
          size += pb::CodedOutputStream.ComputeFloatSize(3, element);
        }
      }
      return size;
    }


    #region テーブルの取得
    /// <summary>
    /// A process-wide cache keyed by ApplyScope. It is only added to and never cleared, so data
    /// reloaded later is not reflected for keys already cached.
    /// </summary>
    private static scg::Dictionary<string, scg::Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate>> groupCache_ = new scg::Dictionary<string, scg::Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate>>();
    public static scg::Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate> GetStatusRiseRateTable(string groupKey)
    {
      // A hit returns the cached dictionary without consulting the data source again.
      if (groupCache_.TryGetValue(groupKey, out var dict))
      {
        return dict;
      }
      if (global::Game.G.TryGetCookingStatusRiseRateByApplyScope(groupKey, out scg::List<CookingStatusRiseRate> list) == false)
      {
        UnityEngine.Debug.LogError("CookingStatusRiseRate.xlsに" + groupKey + "のデータが存在してない");
        // A missing group is not cached, so each later call for the same key looks it up again and
        // logs the error again.
        return null;
      }
      dict = new scg::Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate>();
      foreach (var item in list)
      {
        // Add throws ArgumentException if two rows in a group share a StatusName. The group is
        // then not cached and fails again on the next call.
        dict.Add(item.StatusName, item);
      }
      groupCache_.Add(groupKey, dict);
      // Callers receive the cached dictionary itself, so changing it alters what every later
      // caller sees.
      return dict;
    }
    #endregion
    #region Nested types
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.555")]
    public static class Types {
      public enum Status {
        /// <summary>
        /// Vigour is the 0 member, so it is the default StatusName and is never written.
        /// </summary>
        Vigour = 0,
        Endurance = 1,
        Strength = 2,
        Dexterity = 3,
        Agility = 4,
        Intelligence = 5,
        Wisdom = 6,
      }
      
    }
    #endregion
    
  }
}
