/*
 * Holds one skill tree node record (text and icon names, a cooldown in frames, skill and action
 * ids, change params and seven stat requirements) with protocol buffer parsing and writing for
 * fields 1 to 17. Several records can share an Id. After loading, AfterLoad must run once: every
 * record builds its StatsData through LoadInit, then gets a Level from 1 upward by ranking the
 * records of its Id by stat total. GetFormattedConditionDesc turns the positive requirements into
 * display text, adding each to the user's base stats.
 */
using Google.ProtocolBuffers;
using System.IO;
using System;
using System.Linq;
using System.Collections.Generic;
using Game;
using pb = global::Google.ProtocolBuffers;
namespace Master {
  public sealed class SkillTreeNode : Google.ProtocolBuffers.Message {  
    public static SkillTreeNode CreateInstance() {
        SkillTreeNode result = new SkillTreeNode();
        result.Finish();
        return result;
    }

    public static SkillTreeNode CreateEmpty() {
      return new SkillTreeNode();
    }
    private static readonly SkillTreeNode defaultInstance = new SkillTreeNode();
    public static SkillTreeNode DefaultInstance {
      get { return defaultInstance; }
    }
  
    public override void Init() {
    }

    public override void Finish() {
    }

    // Fields //
    public int Id = 0;
    public string Name = "";
    public string Desc = "";
    public string Icon = "";
    public int CooldownFrame = 0;
    public string ActionSkillId = "";
    public string CombatActionId = "";
    public string BehaviorSignalKey = "";
    public string Passive = "";
    public List<global::Master.ItemChangeParam> ChangeParams = new List<global::Master.ItemChangeParam>();
    public int Vigour = 0;
    public int Endurance = 0;
    public int Strength = 0;
    public int Dexterity = 0;
    public int Agility = 0;
    public int Intelligence = 0;
    public int Wisdom = 0;


    /// <summary>
    /// Returns the first record the lookup yields for Id 0, and does the lookup again on every
    /// access.
    /// </summary>
    public static SkillTreeNode None => G.FindSkillTreeNodeById(0, true)[0];
    /// <summary>
    /// Set only by LoadInit. NoStatsRequired and the ranking in AfterLoad read it, so both depend
    /// on LoadInit having run first.
    /// </summary>
    public Game.StatsData StatsData { get; private set; }
    public bool NoStatsRequired => StatsData.TotalStatistics == 0;
    /// <summary>
    /// Converts frames to whole seconds, and the int cast drops any fraction; for example, if
    /// GameSetting.Frame were 30, 75 frames would give 2.
    /// </summary>
    public int CooldownSeconds => (int)(CooldownFrame/ GameSetting.Frame);
    public bool IsNone => Id == 0;
    public bool ValidActionSkill => !string.IsNullOrEmpty(ActionSkillId);
    public ActionSkillTemplate ActionSkill => G.FindActionSkillById(ActionSkillId, true);
    // Lv
    public int Level { get; private set; }
    /// <summary>
    /// Runs in two passes: every record gets its StatsData first, because the second pass orders by
    /// StatsData.TotalStatistics. The second pass numbers each Id's records from 1 in ascending
    /// total, and OrderBy is stable, so equal totals keep the lookup's order. For example, three
    /// records of Id 5 with totals 0, 12 and 4 get levels 1, 3 and 2.
    /// </summary>
    public static void AfterLoad()
    {
      foreach (var node in G.SkillTreeNodes)
      {
        node.LoadInit();
      }
      
      var distinctIds = G.SkillTreeNodes.Select(node => node.Id).Distinct();
      foreach (var id in distinctIds)
      {
        var dataList = G.FindSkillTreeNodeById(id, true);
        var curLv = 1;
        foreach (var data in dataList.OrderBy(data => data.StatsData.TotalStatistics))
        {
          data.SetLevel(curLv++);
        }
      }      
    }

    public void SetLevel(int level)
    {
      Level = level;
    }
    /// <summary>
    /// Copies the seven int requirements by value into a new StatsData; later edits to those fields
    /// are not reflected until this runs again.
    /// </summary>
    public void LoadInit()
    {
      StatsData = new(Vigour, Endurance, Strength, Dexterity, Agility, Intelligence, Wisdom);
    }

    /// <summary>
    /// Lists each stat this node requires, in the order Vigour, Endurance, Strength, Wisdom,
    /// Intelligence, Agility, Dexterity, as its label and the user's base value plus the
    /// requirement. Entries are joined with two spaces, and with autoShiftLine a newline follows
    /// every second entry. Three entries A, B, C give "A  B\nC", two give "A  B\n" with a trailing
    /// newline, and none give an empty string.
    /// </summary>
    public string GetFormattedConditionDesc(IReadOnlyFigureModel user, bool autoShiftLine = true)
    {
      var list = new List<string>();
      tryAddNextLvDesc("体力", user.Template.BaseStatsData.Vigour, Vigour, ref list);
      tryAddNextLvDesc("持久力", user.Template.BaseStatsData.Endurance, Endurance, ref list);
      tryAddNextLvDesc("筋力", user.Template.BaseStatsData.Strength, Strength, ref list);
      tryAddNextLvDesc("機転", user.Template.BaseStatsData.Wisdom, Wisdom, ref list);
      tryAddNextLvDesc("魔力", user.Template.BaseStatsData.Intelligence, Intelligence, ref list);
      tryAddNextLvDesc("敏捷性", user.Template.BaseStatsData.Agility, Agility, ref list);
      tryAddNextLvDesc("器用さ", user.Template.BaseStatsData.Dexterity, Dexterity, ref list);

      var index = 1;
      var result = "";
      foreach (var desc in list)
      {
        // No separator is added at the start or right after a newline, so each line begins
        // directly with an entry.
        if (result != "" && result.Last() != '\n')
        {
          result += "  ";
        }
        
        result += desc;
        if (index++ % 2 == 0 && autoShiftLine)
        {
          result += "\n";
        }
      }
      
      return result;
    }
    
    /// <summary>
    /// Adds nothing for a zero or negative requirement; base 10 with requirement 5 adds the label
    /// followed by 15.
    /// </summary>
    private void tryAddNextLvDesc(string desc, int baseStats, int offsetCondition, ref List<string> descList)
    {
      if (offsetCondition > 0)
      {
        descList.Add($"{desc} {baseStats + offsetCondition}");
      }
    }
    
    #region PB Type method

    public static SkillTreeNode ParseFrom(byte[] data) {
      SkillTreeNode result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static SkillTreeNode ParseFrom(Stream input) {
      SkillTreeNode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static SkillTreeNode ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      SkillTreeNode result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    /// <summary>
    /// Tags are the field number shifted left three bits ORed with the wire type: CooldownFrame,
    /// field 5 as a varint, is 40, and Name, field 2 as a string, is 18. Unknown tags are skipped,
    /// tag 0 fails the parse, and a scalar seen twice keeps its later value.
    /// </summary>
    public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
      uint tag; int field_number;
      while (input.ReadTag(out tag)) {
        switch(tag) {
          case 0: {  
            throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
          }
          default: {
            if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) { return; }
            if (input.SkipField()) {
              continue;
            }
            {
              input.SkipLastField();
            }
            break;
          }
          case 8: {
						input.ReadInt32(ref Id);
						break;
          }
          case 18: {
          	input.ReadString(ref Name);
						break;
          }
          case 26: {
          	input.ReadString(ref Desc);
						break;
          }
          case 34: {
          	input.ReadString(ref Icon);
						break;
          }
          case 40: {
						input.ReadInt32(ref CooldownFrame);
						break;
          }
          case 50: {
          	input.ReadString(ref ActionSkillId);
						break;
          }
          case 58: {
          	input.ReadString(ref CombatActionId);
						break;
          }
          case 66: {
          	input.ReadString(ref BehaviorSignalKey);
						break;
          }
          case 74: {
          	input.ReadString(ref Passive);
						break;
          }
          // Tag 82 is field 10, length-delimited. Each occurrence is one ItemChangeParam built by
          // its CreateInstance factory and appended, so merging adds to any existing list.
          case 82: {
						if(ChangeParams == null) ChangeParams = new List<global::Master.ItemChangeParam>();
						input.ReadMessageArray(tag, ChangeParams, global::Master.ItemChangeParam.CreateInstance);
						break;
          }
          case 88: {
						input.ReadInt32(ref Vigour);
						break;
          }
          case 96: {
						input.ReadInt32(ref Endurance);
						break;
          }
          case 104: {
						input.ReadInt32(ref Strength);
						break;
          }
          case 112: {
						input.ReadInt32(ref Dexterity);
						break;
          }
          case 120: {
						input.ReadInt32(ref Agility);
						break;
          }
          case 128: {
						input.ReadInt32(ref Intelligence);
						break;
          }
          case 136: {
						input.ReadInt32(ref Wisdom);
						break;
          }
        }
      }
    }
    
    /// <summary>
    /// Writes fields 1 to 17 in order and omits zero ints and empty strings. CalcSerializedSize
    /// must test the same conditions, or the size it reports will not match the bytes written here.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0) {
        output.WriteInt32(1, Id);
      }
      if (Name != "") {
        output.WriteString(2, Name);
      }
      if (Desc != "") {
        output.WriteString(3, Desc);
      }
      if (Icon != "") {
        output.WriteString(4, Icon);
      }
      if (CooldownFrame != 0) {
        output.WriteInt32(5, CooldownFrame);
      }
      if (ActionSkillId != "") {
        output.WriteString(6, ActionSkillId);
      }
      if (CombatActionId != "") {
        output.WriteString(7, CombatActionId);
      }
      if (BehaviorSignalKey != "") {
        output.WriteString(8, BehaviorSignalKey);
      }
      if (Passive != "") {
        output.WriteString(9, Passive);
      }
      if(ChangeParams != null) {
      	output.WriteMessageArray(10, ChangeParams);
      }
      if (Vigour != 0) {
        output.WriteInt32(11, Vigour);
      }
      if (Endurance != 0) {
        output.WriteInt32(12, Endurance);
      }
      if (Strength != 0) {
        output.WriteInt32(13, Strength);
      }
      if (Dexterity != 0) {
        output.WriteInt32(14, Dexterity);
      }
      if (Agility != 0) {
        output.WriteInt32(15, Agility);
      }
      if (Intelligence != 0) {
        output.WriteInt32(16, Intelligence);
      }
      if (Wisdom != 0) {
        output.WriteInt32(17, Wisdom);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize();
      }
    }

    /// <summary>
    /// Each change param costs its own field-10 tag, a length prefix and its encoded size, once per
    /// list element.
    /// </summary>
    private int CalcSerializedSize() {
      int size = 0;
      if (Id != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(1, Id);
      }
      if (Name != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Name);
      }
      if (Desc != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, Desc);
      }
      if (Icon != "") {
        size += pb::CodedOutputStream.ComputeStringSize(4, Icon);
      }
      if (CooldownFrame != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(5, CooldownFrame);
      }
      if (ActionSkillId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(6, ActionSkillId);
      }
      if (CombatActionId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(7, CombatActionId);
      }
      if (BehaviorSignalKey != "") {
        size += pb::CodedOutputStream.ComputeStringSize(8, BehaviorSignalKey);
      }
      if (Passive != "") {
        size += pb::CodedOutputStream.ComputeStringSize(9, Passive);
      }
      if(ChangeParams != null) {
        foreach (var element in ChangeParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(10, element);
        }
      }
      if (Vigour != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(11, Vigour);
      }
      if (Endurance != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(12, Endurance);
      }
      if (Strength != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(13, Strength);
      }
      if (Dexterity != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(14, Dexterity);
      }
      if (Agility != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(15, Agility);
      }
      if (Intelligence != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(16, Intelligence);
      }
      if (Wisdom != 0) {
        size += pb::CodedOutputStream.ComputeInt32Size(17, Wisdom);
      }
      return size;
    }
    #endregion
  }

}
