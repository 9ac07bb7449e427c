/*
 * A scene marker that, when told to, turns its Inspector settings into one create-figure command
 * and sends it to GameMaster.GameBoard.CreateFigure. Map events arrive through InvokeEvent. A
 * KilledMonseterEvent only stores an event key, while a CreateFigure event runs Generate. Generate
 * copies the fields, the transform pose and the boss, elite and key-enemy flags into the shared
 * Cmd object. The enabled_ flag gates Generate; it is cleared after each creation and switched by
 * the IEventInvokable Enable and Disable calls. The drop-item dispenser writes its ids into the
 * same Cmd through Fill.
 */
using UnityEngine;
using Game;
using Quabetro.Dungeon;
using Quabetro.Middleware;
using GameMaster  = Quabetro.Middleware.GameMaster;
using Quabetro.Protocol;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FigureMarker : MonoBehaviour, IReadOnlyFigureMarker, IEventInvokable, IDispenser, IItemLot
{
    #region 定数・共通変数・プロパティ
    
    [System.Flags]
    public enum Types
    {
        Player,
        Npc,
    }

    [Header("マーカの種類\nFixed: FigureId 指定\nRandom: ランダム抽選\nプレイヤーキャラクター")] 
    public Types Type;

    #endregion

    #region プロパティ

    /// <summary>
    /// Cmd lives as long as the marker, and both Fill and Generate write into it, so dispenser ids
    /// set before Generate are sent with the figure. AdditionalFigureType is only ever ORed, so
    /// flags from an earlier Generate remain on a later one.
    /// </summary>
    public Command.CreateFigureCommand Cmd { get; private set; } = new Command.CreateFigureCommand()
    {
        DefaultHealthRate = 1.0f,
    };

    [MarkerType(Types.Npc)]
    public int GroupId;
    
    [MarkerType(Types.Npc)]
    public int FigureTemplateId; // IDによってNPCは変更される
    
    [MarkerType(Types.Npc)]
    public bool GenerateOnCreatedMap = true;

    [MarkerType(Types.Npc)]
    public bool IsBoss;
    
    [MarkerType(Types.Npc)]
    public bool IsElite;
    
    [MarkerType(Types.Npc)]
    public bool IsKeyEnemy;
    
    [MarkerType(Types.Npc)]
    public string PatrolWayName;
    
    [MarkerType(Types.Npc)]
    public string BehaviorType;
    
    [MarkerType(Types.Npc)]
    public string ActorKey;
    
    [MarkerType(Types.Npc)]
    public List<string> IdentificationTags;

    /// <summary>
    /// This field carries no MarkerType tag. Generate sends only its instance id, or 0 when it is
    /// unset.
    /// </summary>
    public PatrolWay PatrolPoints;
    
    /// <summary>
    /// エディタから設定される場所タイプ
    /// </summary>
    [MarkerType(Types.Npc)]
    public FigureRegionType RegionType = FigureRegionType.NoneFigureRegionType;

    [MarkerType(Types.Npc)]
    public string DefaultAnimation; // 任意で使用するキャラクターのデフォルトアニメーション

    #endregion

    #region IReadOnlyFigureMarker

    /// <summary>
    /// This is true only when Type is Player; every other value counts as non-player.
    /// </summary>
    bool IReadOnlyFigureMarker.IsPlayer => Type == Types.Player;
    bool IReadOnlyFigureMarker.GenerateOnCreatedMap => GenerateOnCreatedMap;
    bool IReadOnlyFigureMarker.IsBoss => IsBoss;

    #endregion

    #region イベント処理型のコマンド処理（温存）

    IEventInvokable.SerialInfo IEventInvokable.Serial { get; set; }
    /// <summary>
    /// Enable lets Generate run again after a creation, and Disable blocks it until the next
    /// Enable.
    /// </summary>
    void IEventInvokable.Enable() => enabled_ = true;
    void IEventInvokable.Disable() => enabled_ = false;
    
    #endregion

    #region ドロップアイテムディスペンサー
    
    int IItemLot.Prob { get; set; }
    int IItemLot.Lottery { get; set; }
    int IItemLot.Fixed { get; set; }
    
    /// <summary>
    /// Fill copies Lottery into DropItemLottId and Fixed into DropItemSetId. Prob is not copied
    /// into Cmd.
    /// </summary>
    void IDispenser.Fill()
    {
        var dispenser = this as IDispenser;
            Cmd.DropItemLottId = dispenser.Lottery;
            Cmd.DropItemSetId = dispenser.Fixed;
    }

    #endregion

    /// <summary>
    /// This is true until Generate sends a command, and false afterwards.
    /// </summary>
    bool enabled_ = true; // 生成済みフラグ（イベント発火に乗っ取る仕様のため改名不可）
    
    void Awake()
    {
    }

    #region エディタ環境向け処理

    /// <summary>
    /// The prefab path is built under Palette.RootPath.
    /// </summary>
    public static readonly string PrefabPath = $"{Palette.RootPath}/Common/FigureMarker.prefab";
    
    /// <summary>ゲーム開始時の自動生成処理</summary>
    public void Generate()
    {
        // This guard makes each Enable allow at most one figure.
        if (!enabled_) { return; }

        Cmd.IsPlayer = (Type == Types.Player);
        Cmd.RegionType = RegionType;
        Cmd.GroupId = GroupId;

        // プレイヤーキャラで FigureTemplateId == 0 はパートナー
        Cmd.IsPartner = FigureTemplateId == 0 && RegionType == FigureRegionType.PlayerRegion;
        // An unset PatrolPoints sends 0 instead of an instance id.
        Cmd.PatrolPoints = PatrolPoints == null ? 0 : PatrolPoints.GetInstanceID();

        // Template, patrol name, behavior, actor key, tags and animation are copied only for Npc
        // markers. For a Player marker those Cmd fields keep whatever they held before.
        if (Type == Types.Npc)
        {
            Cmd.FigureTemplateId = FigureTemplateId;
            Cmd.PatrolWayName = PatrolWayName;
            Cmd.BehaviorType = BehaviorType;
            Cmd.ActorKey = ActorKey;
            Cmd.IdentificationTags = IdentificationTags;
            Cmd.DefaultAnimation = DefaultAnimation;
        }

        // Convert writes the Unity vectors into the command. Rotation is taken from the local
        // Euler angles, not the world rotation.
        QuabetroUtil.Convert(Cmd.Position, transform.position);
        QuabetroUtil.Convert(Cmd.Rotation, transform.localEulerAngles);
        // This stays null unless a KilledMonseterEvent was invoked earlier, so that event must
        // come before CreateFigure for the key to travel with the figure.
        Cmd.MapEventKey = eventKey_;

        // The flags combine; for example, IsBoss plus IsElite gives Boss | Elite.
        if (IsBoss)
        {
            Cmd.AdditionalFigureType |= Game.FigureType.Boss;
        }
        if (IsElite)
        {
            Cmd.AdditionalFigureType |= Game.FigureType.Elite;
        }
        if (IsKeyEnemy)
        {
            Cmd.AdditionalFigureType |= Game.FigureType.KeyFigure;
        }

        GameMaster.GameBoard.CreateFigure(Cmd);

        // The flag is cleared after sending, so repeated CreateFigure events make one figure until
        // Enable is called.
        enabled_ = false;
    }

    /// <summary>
    /// Foreach over a Transform visits only direct children. Those are deactivated, and the marker
    /// itself stays active.
    /// </summary>
    public void ClearDummy()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
    
    string eventKey_;

    public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
        switch (eventName)
        {
            case "CreateFigure":
            case "":
                Generate();
                break;

            case nameof(ConversationEvent.KilledMonseterEvent):
                eventKey_ = nameof(ConversationEvent.KilledMonseterEvent);
                break;

            default:
                // Any other event name throws, and the marker's name is part of the message.
                throw new System.Exception(Game.Marker.D($"[{name}] Undefined Event Name: {eventName}").Text);
        }
    }

    #endregion
}

/// <summary>
/// The attribute stores a FigureMarker.Types value on a field or property. FigureMarker uses it to
/// tag its Npc settings.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class MarkerType : System.Attribute
{
    public FigureMarker.Types Type;

    public MarkerType(FigureMarker.Types type)
    {
        Type = type;
    }
}
