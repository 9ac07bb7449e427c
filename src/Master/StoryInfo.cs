using Game;
using System;
using System.Collections.Generic;
using System.IO;
using Google.ProtocolBuffers;
using pb = global::Google.ProtocolBuffers;
namespace Master {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "3.1.0.0")]
  public sealed class StoryInfo : pb::Message {
    public string Id = "";

    public string Title = "";

    public Types.Type Type = Types.Type.None;

    public bool DefaultStart = false;

    public string NextStoryId = "";

    public List<Types.KeyItemNode> KeyItemNode = new List<Types.KeyItemNode>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(10, 10)]
    private string keyItemNodeEditor;
#endif

    public List<StoryNodeInfo> AllNodes { get; private set; } =
        new List<StoryNodeInfo>();

    public List<ActorInfo> ActorInfos = new List<ActorInfo>();
#if UNITY_EDITOR
    [UnityEngine.TextArea(20, 20)]
    private string actorInfosEditor;
#endif

    public List<ScenarioInfo> ScenarioInfos { get; private set; } =
        new List<ScenarioInfo>();

    public StoryInfo() { }

    public static StoryInfo CreateInstance() {
      var result = new StoryInfo();
      result.Finish();
      return result;
    }

    public static StoryInfo CreateEmpty() {
      return new StoryInfo();
    }

    public static StoryInfo DefaultInstance {
      get { return defaultInstance; }
    }

    private static readonly StoryInfo defaultInstance = new StoryInfo();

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
      keyItemNodeEditor = Utility.ProtocolBufferTextToText(KeyItemNode, true);
      actorInfosEditor = Utility.ProtocolBufferTextToText(ActorInfos, true);
#endif
    }

    public static StoryInfo ParseFrom(byte[] data) {
      var result = CreateInstance();
      result.MergeFrom(data);
      return result;
    }
    public static StoryInfo ParseFrom(System.IO.Stream input) {
      var result = CreateInstance();
      result.MergeFrom(input);
      return result;
    }
    public static StoryInfo ParseFrom(pb::CodedInputStream input) {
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
          case 18: {
              input.ReadString(ref Title);
              break;
            }
          case 24: {
              input.ReadEnum(ref Type);
              break;
            }
          case 32: {
              input.ReadBool(ref DefaultStart);
              break;
            }
          case 42: {
              input.ReadString(ref NextStoryId);
              break;
            }
          case 50: {
              if (KeyItemNode == null) KeyItemNode = new List<Types.KeyItemNode>();
              input.ReadMessageArray(tag, KeyItemNode, Types.KeyItemNode.CreateInstance);
              break;
            }
          case 58: {
              if (ActorInfos == null) ActorInfos = new List<ActorInfo>();
              input.ReadMessageArray(tag, ActorInfos, ActorInfo.CreateInstance);
              break;
            }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (Title != "") {
        output.WriteString(2, Title);
      }
      if (Type != global::Master.StoryInfo.Types.Type.None) {
        output.WriteEnum(3, (int) Type, Type);
      }
      if (DefaultStart != false) {
        output.WriteBool(4, DefaultStart);
      }
      if (NextStoryId != "") {
        output.WriteString(5, NextStoryId);
      }
      if (KeyItemNode != null) {
        output.WriteMessageArray(6, KeyItemNode);
      }
      if (ActorInfos != null) {
        output.WriteMessageArray(7, ActorInfos);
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
      if (Title != "") {
        size += pb::CodedOutputStream.ComputeStringSize(2, Title);
      }
      if (Type != global::Master.StoryInfo.Types.Type.None) {
        size += pb::CodedOutputStream.ComputeEnumSize(3, (int) Type);
      }
      if (DefaultStart != false) {
        size += pb::CodedOutputStream.ComputeBoolSize(4, DefaultStart);
      }
      if (NextStoryId != "") {
        size += pb::CodedOutputStream.ComputeStringSize(5, NextStoryId);
      }
      if (KeyItemNode != null) {
        foreach (Types.KeyItemNode element in KeyItemNode) {
          size += pb::CodedOutputStream.ComputeMessageSize(6, element);
        }
      }
      if (ActorInfos != null) {
        foreach (ActorInfo element in ActorInfos) {
          size += pb::CodedOutputStream.ComputeMessageSize(7, element);
        }
      }
      return size;
    }

    /// <summary>
    /// Idは(タイトル)で表示しログを出す処理を共通化する
    /// </summary>
    public string LogHeader => Id + "(" + Title + ")";

    public string LogDebugInfo1 => $"種類: {Type}";

    public string LogDebugInfo2 => $"デフォルト開始するか: {DefaultStart}";

    public string LogDebugInfo3 {
      get {
        var state = Home.Narrative.Story.GetStoryState(Id);
        var node = Home.Narrative.Story.GetStoryCurrentNode(Id);
        var info = state == Story.Types.State.InProgress ?
            ", " + node.LogHeader : string.Empty;
        return $"状態: {state}{info}";
      }
    }

    /// <summary>
    ///最初のストーリー読み込み時の処理。
    /// 参照しあってる関係があるので数段に分けている。
    /// </summary>
    public static void AfterLoad()
    {
      foreach (var storyInfo in G.StoryInfos)
      {
        storyInfo.LoadInit();
      }
    }

    /// <summary>
    /// Editorとアプリケーション起動直後に呼ばれる初期化
    /// </summary>
    public void LoadInit()
    {
      DefaultNode = G.FindStoryNodeInfoById($"{Id}_001", true);
      foreach (var actorInfo in ActorInfos)
      {
        actorInfo.SetStoryInfo(this);
        G.AddActorInfoByActorKey(actorInfo);
      }
    }

    public StoryNodeInfo DefaultNode { get; private set; }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "3.1.0.0")]
    public static class Types {
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "3.1.0.0")]
      public sealed class KeyItemNode : pb::Message {
        public KeyItemNode() { }

        /// <summary>アイテム保持条件が書かれている。つまり <see cref="KeyItemInfo"/> で出てくるStoryNodeInfoのIdが入る</summary>
        public string StoryNodeId = "";

        public int ItemId = 0;

        public static KeyItemNode CreateInstance() {
          var result = new KeyItemNode();
          result.Finish();
          return result;
        }

        public static KeyItemNode CreateEmpty() {
          return new KeyItemNode();
        }

        public static KeyItemNode DefaultInstance {
          get { return defaultInstance; }
        }

        private static readonly KeyItemNode defaultInstance = new KeyItemNode();

        /// <summary>
        /// コンストラクタまたは<see cref="Finish"/> の直後の呼ばれる
        /// </summary>
        public override void Init() { }
        /// <summary>
        /// Initを呼ばれた後に読み込んださらに初期化する
        /// </summary>
        public override void Finish()
        {
        }

        public static KeyItemNode ParseFrom(byte[] data) {
          var result = CreateInstance();
          result.MergeFrom(data);
          return result;
        }
        public static KeyItemNode ParseFrom(System.IO.Stream input) {
          var result = CreateInstance();
          result.MergeFrom(input);
          return result;
        }
        public static KeyItemNode ParseFrom(pb::CodedInputStream input) {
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
                  input.ReadString(ref StoryNodeId);
                  break;
                }
              case 16: {
                  input.ReadInt32(ref ItemId);
                  break;
                }
            }
          }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
          if (StoryNodeId != "") {
            output.WriteString(1, StoryNodeId);
          }
          if (ItemId != 0) {
            output.WriteInt32(2, ItemId);
          }
        }

        public override int SerializedSize {
          get {
            return CalcSerializedSize();
          }
        }

        private int CalcSerializedSize() {
          int size = 0;
          if (StoryNodeId != "") {
            size += pb::CodedOutputStream.ComputeStringSize(1, StoryNodeId);
          }
          if (ItemId != 0) {
            size += pb::CodedOutputStream.ComputeInt32Size(2, ItemId);
          }
          return size;
        }
      }

      public enum Type {
        None = 0,
        Main = 1,
        Ensemble = 2,
        Common = 3,
        Skit = 4,
      }
    }
  }
}
