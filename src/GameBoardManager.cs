/*
 * Creates figures and maps in Field and announces each through send as a CreateFigureResponse or
 * CreateMapResponse, with filtered views for characters, bosses, map objects and players.
 * CreateFigure chooses where the figure comes from (player, random partner, party slot, or a new
 * figure from a template), applies the command's options, then wraps it in a FigureViewModel that
 * this class keeps and disposes. After the view side finishes building a figure's object,
 * CompletedFigureObjectCreation updates the map and raises OnBorn. Gimmick calls log and forward
 * to Field's map.
 */
using Command;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

/// <summary>
///     ゲームボードを管理する
/// </summary>
public class GameBoardManager : BaseViewModel
{
    /// <summary>
    /// Emits a figure id from CompletedFigureObjectCreation, after the map has recorded the figure.
    /// </summary>
    Subject<int> onBornSubject_ = new Subject<int>();
    /// <summary>
    /// Holds every view model CreateFigure makes; nothing removes entries before Dispose.
    /// </summary>
    List<FigureViewModel> disposeFigureViewModels_ = new List<FigureViewModel>();

    /// <summary>
    /// Static, so it is shared by all instances; it blocks only the template branch, and player,
    /// partner and party figures are still created.
    /// </summary>
    public static bool NotSpawnEnemy = false;

    /// <summary>
    ///     フィギュア生成完了
    /// </summary>
    public IObservable<int> OnBorn => onBornSubject_;

    /// <summary>
    ///     フィギュア生成リクエスト
    /// </summary>
    public IObservable<CreateFigureResponse> OnCreateFigure => getResponseObservable<CreateFigureResponse>();

    /// <summary>
    ///     キャラクター生成リクエスト
    /// </summary>
    public IObservable<CreateFigureResponse> OnCreateCharacter => OnCreateFigure.Where(res => res.FigureData.IsCharacter);

    /// <summary>
    ///     ボス生成リクエスト
    /// </summary>
    public IObservable<CreateFigureResponse> OnCreateBoss => OnCreateFigure.Where(res => res.FigureData.IsBoss);

    /// <summary>
    /// マップオブジェクト生成リクエスト
    /// </summary>
    public IObservable<CreateFigureResponse> OnCreateMapObject => OnCreateFigure.Where(res => res.FigureViewModel.Figure.ContainsFigureType(FigureType.MapObject));

    /// <summary>
    ///     プレイヤー生成リクエスト
    /// </summary>
    public IObservable<CreateFigureResponse> OnCreateFigureByPlayer => OnCreateFigure.Where(res => res.FigureViewModel.Figure.IsPlayer);

    /// <summary>
    ///     マップ生成リクエスト
    /// </summary>
    public IObservable<CreateMapResponse> OnCreateMap => getResponseObservable<CreateMapResponse>();

    #region Event

    /// <summary>
    ///     フィギュア生成リクエストを送信する
    /// </summary>
    /// <param name="cmd">フィギュア生成コマンド</param>
    /// <returns>作成したフィギュア生成レスポンス</returns>
    public CreateFigureResponse CreateFigure(CreateFigureCommand cmd)
    {
        FigureModel figure = null;

        // Checks go in order: IsPlayer wins over IsPartner, which wins over PartyIndex; only when
        // none applies is a figure built from the template.
        if ((cmd.IsPlayer))
        {
            figure = Field.Instance.UseHomeFigure(0, 1);
        }
        else if (cmd.IsPartner)
        {
            // A partner needs at least two party entries; Next(1, Count + 1) picks 1 to Count
            // inclusive, e.g. 1, 2 or 3 for a party of three.
            if (Home.Info.Party.Count <= 1) return null;
            var rnd = new System.Random();
            figure = Field.Instance.UseHomeFigure(rnd.Next(1, Home.Info.Party.Count() + 1), 0);
        }
        else if (cmd.PartyIndex > 0)
        {
            // PartyIndex is 1-based here: with three members, 1 to 3 pass and 4 returns null.
            if (cmd.PartyIndex > Home.Info.Party.Count) return null;
            figure = Field.Instance.UseHomeFigure(cmd.PartyIndex, 0);
        }
        else
        {
            // Returns null instead of a response; the out overload turns that into false.
            if (NotSpawnEnemy) return null;
            figure = Field.Instance.CreateFigure(cmd.FigureTemplateId, cmd.RegionType, cmd.GroupId, additionalFigureType: cmd.AdditionalFigureType, inventoryId: cmd.InventoryId);
        }

        // Every branch that reaches here gets its start position before health, death and drop
        // settings are applied.
        figure.SetStartPosition(cmd.Position);

        // Only a positive rate changes health; 0 or less keeps the figure's current health.
        if (cmd.DefaultHealthRate > 0)
        {
            figure.ChangeCurrentHelathByRate(cmd.DefaultHealthRate);
        }

        if (cmd.Option.Contains(CreateFigureOption.LeaveFromWorldOnDeath))
        {
            figure.Status.EnabledLeaveFromWorldOnDeath();
        }

        // Kill runs after the leave-on-death flag above is set, so that flag is already in place
        // when the figure dies.
        if (cmd.IsDeathFromStart)
        {
            figure.Kill();
        }

        // Zero or negative ids keep whatever drop ids the figure already has.
        if (cmd.DropItemLottId > 0)
        {
            figure.DropItemLottId = cmd.DropItemLottId;
        }
        if (cmd.DropItemSetId > 0)
        {
            figure.DropItemSetId = cmd.DropItemSetId;
        }

        // Empty or null keys likewise leave the figure's existing values.
        if (!string.IsNullOrEmpty(cmd.MapEventKey))
        {
            figure.MapEventKey = cmd.MapEventKey;
        }

        if (!string.IsNullOrEmpty(cmd.CasualTalkKeyOnPlayerNearby))
        {
            figure.CasualTalkKeyOnPlayerNearby = cmd.CasualTalkKeyOnPlayerNearby;
        }

        if (!Quabetro.Middleware.GameMaster.Instance.GameStarted)
        {
            // MEMO: ビークルは一度生成しないと乗れないため、予め生成する
            Field.Instance.Map.RegisterScheduledCreateFigure(figure.Id);
            // リスポーンポイント登録はゲーム開始前にのみ有効にする
            if (figure.IsPlayer)
            {
                // For a player figure, the command's position becomes the start-point respawn.
                Field.Instance.UpdateRespawnPoint(cmd.Position, RespawnPointInfo.Types.PointType.StartPoint);
            }
        }

        var figureViewModel = new FigureViewModel(figure);
        // Kept so Dispose can release it.
        disposeFigureViewModels_.Add(figureViewModel);

        // Bundles the new figure id and view model with the command's placement, patrol, behavior
        // and tag settings for OnCreateFigure subscribers.
        var res = new CreateFigureResponse()
        {
            FigureId = figure.Id,
            FigureViewModel = figureViewModel,
            Position = cmd.Position,
            Rotation = cmd.Rotation,
            PatrolWayName = cmd.PatrolWayName,
            BehaviorType = cmd.BehaviorType,
            ActorKey = cmd.ActorKey,
            IdentificationTags = cmd.IdentificationTags,
            DefaultAnimation = cmd.DefaultAnimation,
            PatrolPoints = cmd.PatrolPoints,
            DisabledFogOfWarSensor = cmd.DisabledFogOfWarSensor,
            ObjectHash = cmd.ObjectHash,
        };
        send(res);
        return res;
    }

    /// <summary>
    ///     フィギュア生成リクエストを送信する
    /// </summary>
    /// <param name="cmd">フィギュア生成コマンド</param>
    /// <param name="res">作成したフィギュア生成レスポンス</param>
    /// <returns>作成したかどうか</returns>
    public bool CreateFigure(CreateFigureCommand cmd, out CreateFigureResponse res)
    {
        // False exactly when CreateFigure returned null: party too small, party index out of
        // range, or enemy spawning switched off.
        res = CreateFigure(cmd);
        return res != null;
    }

    /// <summary>
    ///     マップ生成リクエストを送信する
    /// </summary>
    /// <param name="cmd">マップ生成コマンド</param>
    public void CreateMap(CreateMapCommand cmd)
    {
        // Game progression, overwritten scenarios and the performance start are all handled before
        // any map is created or loaded.
        Home.Instance.ResetGameProgression(Game.KeyAmountRecord.Types.ResetCond.OnMapStart);
        G.ClearAllOverwriteScenarioOfActorInfo();
        Field.Instance.PerformanceStart();

        // A null load means a fresh map from the template plus cooking setup; otherwise the saved
        // field is restored and cmd.MapTemplateId is not used.
        var loadData = StateSerializer.StateLoad();
        if (loadData == null)
        {
            Field.Instance.CreateMap(cmd.MapTemplateId);
            Field.Instance.Cooking.Initialize();
        }
        else
        {
            Field.Instance.LoadSavedField(loadData);
        }

        // Runs for both fresh and loaded maps, before the response carrying the UI name is sent.
        Field.Instance.Map.Initialize();
        send(new CreateMapResponse() { UiName = cmd.UiName });
    }

    /// <summary>
    ///    ギミック生成をリクエストする
    /// </summary>
    public IReadOnlyGimmickData CreateGimmickData()
    {
        // The new gimmick's id is logged so later use and reset calls can be traced.
        var gimmickData = Field.Instance.Map.CreateGimmickData();
        Logger.Log($"Create Gimmick Data. Id: {gimmickData.Id}", "Gimmick");
        return gimmickData;
    }

    /// <summary>
    ///     ギミックを使用する
    /// </summary>
    /// <param name="id"></param>
    public IReadOnlyGimmickData UseGimmick(int id)
    {
        Logger.Log($"Use Gimmick. Id: {id}", "Gimmick");
        return Field.Instance.Map.UseGimmick(id);
    }

    /// <summary>
    ///     ギミックをリセットする
    /// </summary>
    /// <param name="id"></param>
    public IReadOnlyGimmickData ResetGimmick(int id)
    {
        Logger.Log($"Reset Gimmick. Id: {id}", "Gimmick");
        return Field.Instance.Map.ResetGimmick(id);
    }

    /// <summary>
    ///     フィギュア生成完了を送信
    /// </summary>
    /// <param name="figureId"></param>
    public void CompletedFigureObjectCreation(int figureId)
    {
        // The map records the figure before OnBorn observers run.
        Field.Instance.Map.UpdateCreatedFigure(figureId);
        onBornSubject_.OnNext(figureId);
    }

    /// <summary>
    ///     プレイヤーのパーティメンバーをプレイヤーと共に召喚する
    /// </summary>
    public void SummonPartyFigures(IReadOnlyFigureModel figure)
    {
        // When the player battles alone, no party members are summoned.
        if (Player.IsBattleAlone) return;

        // Member i + 1 is placed (i + 1) * 0.8 units behind the leader along the X/Z forward, with
        // Y unchanged: facing (0, 0, 1) from z 10, members land at z 9.2, 8.4 and so on.
        for (int i = 0; i < Home.Info.Party.Count; i++)
        {
            var startPosition = new QuabetroVector3();
            startPosition.Set(figure.StartPosition);
            startPosition.X += (i + 1) * -figure.Forward.X * 0.8f;
            startPosition.Z += (i + 1) * -figure.Forward.Z * 0.8f;
            var forward = new UnityEngine.Vector3(figure.Forward.X, figure.Forward.Y, figure.Forward.Z);
            // Every member gets the leader's facing, built with LookRotation against world up and
            // passed on as Euler angles.
            var look = UnityEngine.Quaternion.LookRotation(forward, UnityEngine.Vector3.up);
            // PartyIndex runs from 1 to Party.Count, within CreateFigure's range check; the
            // returned response is not used.
            CreateFigure(new CreateFigureCommand()
            {
                PartyIndex = i + 1,
                Position = startPosition,
                Rotation = QuabetroUtil.ToQuabetro(look.eulerAngles),
                RegionType = figure.RegionType,
            });
        }
    }

    /// <summary>
    ///     マップ生成完了
    /// </summary>
    public void MapComplete()
    {
        Field.Instance.Map.Complete();
    }

    /// <summary>
    ///     リソース破棄
    /// </summary>
    public override void Dispose()
    {
        // Cancels through disposeViewModelCts, then disposes every figure view model this instance
        // created.
        disposeViewModelCts();
        foreach (var vm in disposeFigureViewModels_)
        {
            vm.Dispose();
        }
    }

    #endregion Event
}
