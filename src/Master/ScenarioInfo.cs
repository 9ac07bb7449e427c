using Game;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;
namespace Master {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "3.1.0.0")]
  public sealed class ScenarioInfo : pb::Message {
    public ScenarioInfo() { }

    public string Id = "";

    public Types.UiMediatorSettingType UiType = Types.UiMediatorSettingType.Scenario;

    public string ZoomCameraOverwrite = "";

    public List<NarrativeCondCode> PlayConds = new List<NarrativeCondCode>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(2, 5)]
    private string playCondsEditor;
#endif

    public string IdIfCondFail = "";

    public StoryInfo StoryInfo { get; private set; }

    public string LogHeader { get; private set; }

    /// <summary> 条件成立ならこの中のコードを実行 </summary>
    public List<Game.NarrativeCmdCode> ResultACmds =
        new List<Game.NarrativeCmdCode>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(2, 5)]
    private string resultACmdsEditor;
#endif

    /// <summary> 条件不成立ならこの中のコードを実行 </summary>
    public List<Game.NarrativeCmdCode> ResultBCmds =
        new List<Game.NarrativeCmdCode>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(2, 5)]
    private string resultBCmdsEditor;
#endif

    /// <summary> 条件成立か不成立でも実行されるコード </summary>
    public List<Game.NarrativeCmdCode> ResultCCmds =
        new List<Game.NarrativeCmdCode>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(2, 5), UnityEngine.SerializeField]
    private string resultCCmdsEditor;
#endif
    public Ui.UiMediator.UiSetting.UiMediatorSettingType UiSetting
    {
      get
      {
        var type = Ui.UiMediator.UiSetting.UiMediatorSettingType.Scenario;
        if (UiType == Types.UiMediatorSettingType.ScenarioWithPartyStatus)
        {
          type = Ui.UiMediator.UiSetting.UiMediatorSettingType.
              ScenarioWithPartyStatus;
        }
        return type;
      }
    }

    /// <summary>
    /// 通常は key=A,B,CのままResultA, ResultB, ResultCのリストを取得できる
    /// Noneなら空のリストを返す
    /// </summary>
    public List<Game.NarrativeCmdCode> GetResultCmdCodes(string key)
    {
      switch (key)
      {
        case "A": return ResultACmds;
        case "B": return ResultBCmds;
        case "C": return ResultCCmds;
        case "None": return new List<Game.NarrativeCmdCode>();
      }
      throw new Exception("対応されていない Result: " + key);
    }

    public static ScenarioInfo CreateInstance() {
      var result = new ScenarioInfo();
      result.Finish();
      return result;
    }

    public static ScenarioInfo CreateEmpty() {
      return new ScenarioInfo();
    }

    public static ScenarioInfo DefaultInstance {
      get { return defaultInstance; }
    }

    private static readonly ScenarioInfo defaultInstance = new ScenarioInfo();

    /// <summary>
    /// コンストラクタまたは<see cref="Finish"/> の直後の呼ばれる
    /// </summary>
    public override void Init() { }
    /// <summary>
    /// Initを呼ばれた後に読み込んださらに初期化する
    /// </summary>
    public override void Finish()
    {
#if UNITY_EDITOR
      playCondsEditor = Utility.ProtocolBufferTextToText(PlayConds, true);
      resultACmdsEditor = Utility.ProtocolBufferTextToText(ResultACmds, true);
      resultBCmdsEditor = Utility.ProtocolBufferTextToText(ResultBCmds, true);
      resultCCmdsEditor = Utility.ProtocolBufferTextToText(ResultCCmds, true);
#endif
    }

    public static ScenarioInfo ParseFrom(byte[] data) {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static ScenarioInfo ParseFrom(System.IO.Stream input) {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static ScenarioInfo ParseFrom(pb::CodedInputStream input) {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }

    public override void MergeFrom(pb::CodedInputStream input) {
      uint tag = 0;
      int size;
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
              input.ReadEnum(ref UiType);
              break;
            }
          case 26: {
              input.ReadString(ref ZoomCameraOverwrite);
              break;
            }
          case 34: {
              if (PlayConds == null) PlayConds = new List<NarrativeCondCode>();
              input.ReadMessageArray(tag, PlayConds, NarrativeCondCode.CreateInstance);
              break;
            }
          case 42: {
              input.ReadString(ref IdIfCondFail);
              break;
            }
          case 50: {
              if (ResultACmds == null) ResultACmds = new List<Game.NarrativeCmdCode>();
              input.ReadMessageArray(tag, ResultACmds, Game.NarrativeCmdCode.CreateInstance);
              break;
            }
          case 58: {
              if (ResultBCmds == null) ResultBCmds = new List<Game.NarrativeCmdCode>();
              input.ReadMessageArray(tag, ResultBCmds, Game.NarrativeCmdCode.CreateInstance);
              break;
            }
          case 66: {
              if (ResultCCmds == null) ResultCCmds = new List<Game.NarrativeCmdCode>();
              input.ReadMessageArray(tag, ResultCCmds, Game.NarrativeCmdCode.CreateInstance);
              break;
            }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (UiType != global::Master.ScenarioInfo.Types.UiMediatorSettingType.Scenario) {
        output.WriteEnum(2, (int) UiType, UiType);
      }
      if (ZoomCameraOverwrite != "") {
        output.WriteString(3, ZoomCameraOverwrite);
      }
      if (PlayConds != null) {
        output.WriteMessageArray(4, PlayConds);
      }
      if (IdIfCondFail != "") {
        output.WriteString(5, IdIfCondFail);
      }
      if (ResultACmds != null) {
        output.WriteMessageArray(6, ResultACmds);
      }
      if (ResultBCmds != null) {
        output.WriteMessageArray(7, ResultBCmds);
      }
      if (ResultCCmds != null) {
        output.WriteMessageArray(8, ResultCCmds);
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
      if (UiType != global::Master.ScenarioInfo.Types.UiMediatorSettingType.Scenario) {
        size += pb::CodedOutputStream.ComputeEnumSize(2, (int) UiType);
      }
      if (ZoomCameraOverwrite != "") {
        size += pb::CodedOutputStream.ComputeStringSize(3, ZoomCameraOverwrite);
      }
      if (PlayConds != null) {
        foreach (NarrativeCondCode element in PlayConds) {
          size += pb::CodedOutputStream.ComputeMessageSize(4, element);
        }
      }
      if (IdIfCondFail != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, IdIfCondFail);
      }
      if (ResultACmds != null) {
        foreach (Game.NarrativeCmdCode element in ResultACmds) {
          size += pb::CodedOutputStream.ComputeMessageSize(6, element);
        }
      }
      if (ResultBCmds != null) {
        foreach (Game.NarrativeCmdCode element in ResultBCmds) {
          size += pb::CodedOutputStream.ComputeMessageSize(7, element);
        }
      }
      if (ResultCCmds != null) {
        foreach (Game.NarrativeCmdCode element in ResultCCmds) {
          size += pb::CodedOutputStream.ComputeMessageSize(8, element);
        }
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "3.1.0.0")]
    public static class Types {
      public enum UiMediatorSettingType {
        Scenario = 0,
        ScenarioWithPartyStatus = 1,
      }
    }

    /// <summary>
    /// 最初のストーリー読み込み時の処理。
    /// 参照しあってる関係があるので数段に分けている。
    /// </summary>
    public static void AfterLoad()
    {
      foreach (var scenarioInfo in G.ScenarioInfos)
      {
        scenarioInfo.LoadInit();
      }
    }

    /// <summary>
    /// Editorとアプリケーション起動直後に呼ばれる初期化
    /// </summary>
    public void LoadInit()
    {
      var storyId = Id.Replace("sc", "sto").Split("_")[0];
      StoryInfo = G.FindStoryInfoById(storyId, true);
      StoryInfo.ScenarioInfos.Add(this);

      LogHeader = Id + " (" + StoryInfo.Title + ")";

      // 同じ役名を登録してないか確認
      var list = new List<List<NarrativeCmdCode>>
      {
        ResultACmds, ResultBCmds, ResultCCmds
      };
      var types = new List<NarrativeCmdCode.Types.Type>
      {
        NarrativeCmdCode.Types.Type.ActorScOverwrite,
        NarrativeCmdCode.Types.Type.ActorCanTalk,
      };
      foreach (var codes in list)
      {
        foreach (var type in types)
        {
          var keys = codes
              .Where(cmd => cmd.Type == type)
              .Select(cmd => cmd.Key);
          if (keys.Count() != keys.Distinct().Count())
          {
            throw new Exception($"ScenarioInfo {Id} {type} に同じ役者が設定されている");
          }
        }
      }
    }
  }
}
