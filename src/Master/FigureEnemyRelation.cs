/*
 * Holds one figure's list of enemy relation records read from protocol buffer data, and indexes
 * them by ParamId after loading. ParseFrom fills Id and EnemyRelation through MergeFrom, and
 * WriteTo and CalcSerializedSize emit those same two fields. AfterLoad must run only once the
 * global FigureEnemyRelations collection is filled; it calls LoadInit on each entry to build
 * EnemyRelationDic, which is never written back out.
 */
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {

  #region Messages
  public sealed partial class FigureEnemyRelation : pb::Message {
    public override void Init() {
    }
    public override void Finish() {
    }
    /// <summary>
    /// Shared static instance with public mutable fields, so a change made through DefaultInstance
    /// is seen by every caller.
    /// </summary>
    private static readonly FigureEnemyRelation defaultInstance = new FigureEnemyRelation();
    public static FigureEnemyRelation CreateInstance() {
      var message = new FigureEnemyRelation();
      message.Finish();
      return message;
    }
    public static FigureEnemyRelation CreateEmpty() => new FigureEnemyRelation();
    public static FigureEnemyRelation DefaultInstance {
      get { return defaultInstance; }
    }

    public string Id = "";
    public scg::List<Game.EnemyRelation> EnemyRelation = new scg::List<Game.EnemyRelation>();

    /// <summary>
    /// Filled only by LoadInit from EnemyRelation; parsing, writing and size calculation all ignore
    /// it.
    /// </summary>
    public scg::Dictionary<string, Game.EnemyRelation> EnemyRelationDic = new scg::Dictionary<string, Game.EnemyRelation>();



    public static FigureEnemyRelation ParseFrom(byte[] data) {
      FigureEnemyRelation message = CreateInstance();
      message.MergeFrom(data);
      return message;
    }

    public static FigureEnemyRelation ParseFrom(global::System.IO.Stream input) {
      FigureEnemyRelation message = CreateInstance();
      message.MergeFrom(input);
      return message;
    }

    public static FigureEnemyRelation ParseFrom(pb::CodedInputStream input) {
      FigureEnemyRelation message = CreateInstance();
      message.MergeFrom(input);
      return message;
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
          // Tag 10 is (1 << 3) | 2: field 1 with the length-delimited wire type.
          case 10: {
            input.ReadString(ref Id);
            break;
          }
          // Tag 18 is field 2, length-delimited; each occurrence carries one nested EnemyRelation,
          // and the list is recreated first if it was set to null.
          case 18: {
            if (EnemyRelation == null) EnemyRelation = new scg::List<global::Game.EnemyRelation>();
            input.ReadMessageArray(tag, EnemyRelation, global::Game.EnemyRelation.CreateInstance);
            break;
          }
        }
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      if (Id != "") {
        output.WriteString(1, Id);
      }
      if (EnemyRelation != null) {
        output.WriteMessageArray(2, EnemyRelation);
      }
    }

    public override int SerializedSize {
      get { return CalcSerializedSize(); }
    }

    private int CalcSerializedSize() {
      int size = 0;
      if (Id != "") {
        size += pb::CodedOutputStream.ComputeStringSize(1, Id);
      }
      if (EnemyRelation != null) {
        foreach (Game.EnemyRelation element in EnemyRelation) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
      }
      return size;
    }



    public static void AfterLoad()
    {
      foreach (var figureEnemyRelation in Game.G.FigureEnemyRelations)
      {
        figureEnemyRelation.LoadInit();
      }
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated ParamId, so two relations sharing one, or a second
    /// LoadInit call on a non-empty list, stops the load with an exception.
    /// </summary>
    public void LoadInit()
    {
      foreach (var enemyRelation in EnemyRelation)
      {
        EnemyRelationDic.Add(enemyRelation.ParamId, enemyRelation);
      }
    }

  }

  #endregion

}
