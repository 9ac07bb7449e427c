/*
 * Plays Utage scenarios and keeps the game in a talk state while one runs. Play checks the label
 * against master-data conditions and sets the actor targets, UI setting, cameras and player mode.
 * It can also start a zoom camera event, then jumps the engine to the label and awaits its end.
 * Afterwards it runs the result command codes and switches to the default UI setting and the
 * battle-based operation mode. While the engine reads commands, execScenarioCommand routes each
 * one to one of the two executors or publishes it on OnActorCommand. Start must run first, because
 * it creates both executors and hooks the engine's command event; Reload rebuilds the engine and
 * hooks it again.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Quabetro.CameraSystem;
using Quabetro.Middleware;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Quabetro.Scenario
{
  /// <summary>
  /// シナリオプレーヤー
  /// 会話の進行、分岐をコントロール
  /// </summary>
  public class ScenarioPlayer : global::Ui.UiMediator.UiSetting.UiMediatorMember
  {
    public const string LOG_HEADER = "Scenario";
    /// <summary>
    /// Name of the engine parameter that Play resets to "None" before each run and
    /// execResultCmdCodes reads afterwards to pick the result command codes.
    /// </summary>
    const string PARAM_RESULT_KEY = "Result";

    public const string PARAM_RESULT_VALUE_DEFAULT = "None";

    // ズーム用カメラ
    const string SCENARIO_ZOOM_CAMERA_NONE = "None";
    /// <summary>
    /// Default zoom camera address; a non-empty ZoomCameraOverwrite in the scenario info replaces
    /// it, and an overwrite of "None" turns the zoom off.
    /// </summary>
    const string SCENARIO_ZOOM_CAMERA_ADDRESS = "011_PlayScenario";

    Subject<Unit> onScenarioStart_ = new Subject<Unit>();
    Subject<Unit> onScenarioEnd_ = new Subject<Unit>();
    Subject<(int, ScenarioActorCommand)> onActorCommand_ = new Subject<(int, ScenarioActorCommand)>();

    Camera[] cameras_;

    Utage.AdvEngine advEngine_;

    ScenarioCommandExecutor scenarioCommandExecutor_;
    ScenarioCommandExecutorLookAt scenarioCommandExecutorLookAt_;

    /// <summary>
    /// Filled by SetActorCommandFigures and cleared after each Play; an actor command whose
    /// ActorType has no key here is logged and dropped.
    /// </summary>
    Dictionary<ScenarioCommandManager.ActorTypes, List<IReadOnlyFigure>> actorCommandFigures_ = new Dictionary<ScenarioCommandManager.ActorTypes, List<IReadOnlyFigure>>();
    //現在再生中のカメラが何らかの理由で停止したときに時差(破棄したときとか)
    ICameraEventPointAction cameraEvent_;

    // MEMO: UtageがDontDestroyのオブジェクトに入って出てくるので最初に位置が分からない(Utageを最初から作成しない設定は無さそう)
    Utage.AdvEngine advEngine
    {
      get
      {
        // The engine is looked up among the children on first access. Marking IsEndScenario true
        // makes IsPlaying read false until a scenario is jumped to. Reload clears the cache so
        // that the next access finds the new instance.
        if (advEngine_ == null)
        {
          advEngine_ = GetComponentInChildren<Utage.AdvEngine>();
          advEngine_.ScenarioPlayer.IsEndScenario = true;
        }
        return advEngine_;
      }
    }

    public override global::Ui.UiMediator.UiSetting.UiMediatorControlTarget MediatorControlTarget { get; set; }

    /// <summary>
    /// False while the engine is loading, has no scenario player, or has reached the end of its
    /// scenario; NextMessage uses it as a guard.
    /// </summary>
    public bool IsPlaying => (!advEngine.IsLoading && advEngine.ScenarioPlayer != null && !advEngine.ScenarioPlayer.IsEndScenario);

    /// <summary>
    /// シナリオエンジンからのスタート通知
    /// </summary>
    public IObservable<Unit> OnScenarioStart => onScenarioStart_;

    /// <summary>
    /// シナリオエンジンからのエンド通知
    /// </summary>
    public IObservable<Unit> OnScenarioEnd => onScenarioEnd_;

    public IObservable<(int figureId, ScenarioActorCommand command)> OnActorCommand => onActorCommand_;

    void Start()
    {
      GameManager.Ui.ScenarioPlayer = this;
      GameManager.Ui.AddControlUi(this);

      // Both executors are created here, and the Play, SetupLookAt and look-at methods use them,
      // so those need Start to have run.
      scenarioCommandExecutor_ = new ScenarioCommandExecutor(this);
      scenarioCommandExecutorLookAt_ = new ScenarioCommandExecutorLookAt();

      initUtage();
    }

    /// <summary>
    /// シナリオエンジンを作り直す
    /// </summary>
    /// <returns></returns>
    public async UniTaskVoid Reload()
    {
      // Clearing the cache before the old engine is destroyed makes initUtage, after the await,
      // hook the newly created child instead of the destroyed one.
      advEngine_ = null;
      MediatorControlTarget.transform.GetChild(0).gameObject.DestroyImmediate();

      await Toybox.Instance.CreateUtage("Utage", this.GetCancellationTokenOnDestroy(), MediatorControlTarget.transform);

      initUtage();

      Debug.Log("宴を作り直した");
    }

    /// <summary>
    /// アクターシナリオコマンドの操作対象フィギュアを設定
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="partner"></param>
    /// <param name="party"></param>
    public void SetActorCommandFigures(IReadOnlyFigure owner, IReadOnlyFigure partner, List<IReadOnlyFigure> party)
    {
      actorCommandFigures_.Clear();
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.Owner] = new List<IReadOnlyFigure> { owner };
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.Party] = party;
      // PartyMember1 to PartyMember3 map to party slots 0 to 2; a missing slot gets an empty list so
      // commands for it send nothing instead of failing the lookup.
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.PartyMember1] = party.Count > 0 ? new List<IReadOnlyFigure> { party[0] } : new List<IReadOnlyFigure>();
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.PartyMember2] = party.Count > 1 ? new List<IReadOnlyFigure> { party[1] } : new List<IReadOnlyFigure>();
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.PartyMember3] = party.Count > 2 ? new List<IReadOnlyFigure> { party[2] } : new List<IReadOnlyFigure>();
      // ToList makes a new list, so adding the owner here leaves the caller's party list
      // unchanged.
      var partyAll = party.ToList();
      partyAll.Add(owner);
      actorCommandFigures_[ScenarioCommandManager.ActorTypes.PartyAll] = partyAll;
      // Because Clear ran first, a null partner leaves no Partner key, and Partner actor commands
      // are then logged as missing.
      if (partner != null)
      {
        actorCommandFigures_[ScenarioCommandManager.ActorTypes.Partner] = new List<IReadOnlyFigure> { partner };
      }
    }

    void initUtage()
    {
      // シナリオRead時に実行系コマンドを捌くのに登録
      advEngine.ScenarioPlayer.OnBeginCommand.AddListener(execScenarioCommand);

      // シナリオ再生カメラの登録
      registerCamera();

      // Scenario cameras stay off between scenarios; Play enables them only while one runs.
      disableCamera();
    }

    void execScenarioCommand(Utage.AdvCommand cmd)
    {
      switch (cmd)
      {
        case ScenarioCommandWalkFadein walkFadeIn:
          // Started without awaiting, so the engine's command callback returns at once.
          scenarioCommandExecutor_.Execute(cmd).Forget();
          return;

        case ScenarioCommandLookAt lookAt:
          // 単独処理のコマンドはここで捌ききる
          scenarioCommandExecutorLookAt_.Execute(lookAt);
          return;

        case ScenarioActorCommand actorCommand:
          // actor系のコマンドは一旦IDベースで各アクターに配信する
          // 各キャラはfigureIdが一致するものだけ実行する
          if (actorCommand.ActorType == ScenarioCommandManager.ActorTypes.ActorKey)
          {
            // 個別指定コマンド
            if (Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(actorCommand.ActorKey, out var actor) &&
                actor.Transform.gameObject.IsFigure())
            {
              onActorCommand_.OnNext((actor.Transform.gameObject.GetFigureId(), actorCommand));
            }
          }
          else
          {
            if (!actorCommandFigures_.ContainsKey(actorCommand.ActorType))
            {
              logError($"{actorCommand.GetType()} に {actorCommand.ActorType} が見つからなかった");
              return;
            }
            // 対象に一括配信
            foreach (var figure in actorCommandFigures_[actorCommand.ActorType])
            {
              // Each target figure gets its own event with the same command, and subscribers tell
              // them apart by figureId.
              onActorCommand_.OnNext((figure.FigureId, actorCommand));
            }
          }
          return;

        default:
          scenarioCommandExecutor_.Execute(cmd).Forget();
          return;
      }
    }

    /// <summary>
    /// シナリオ再生カメラの登録
    /// </summary>
    void registerCamera()
    {
      // Each camera among the children is appended to the player game camera's URP camera stack,
      // so it renders as part of that camera's output when enabled.
      cameras_ = GetComponentsInChildren<Camera>();

      var cameraData = GameManager.CameraHandler.PlayerCamera.GameCamera.GetUniversalAdditionalCameraData();

      foreach (var camera in cameras_)
      {
        cameraData.cameraStack.Add(camera);
      }
    }

    /// <summary>
    /// シナリオ再生カメラを有効化
    /// </summary>
    void enableCamera()
    {
      foreach (var camera in cameras_)
      {
        camera.enabled = true;
      }
    }

    /// <summary>
    /// シナリオ再生カメラを無効化
    /// </summary>
    void disableCamera()
    {
      foreach (var camera in cameras_)
      {
        camera.enabled = false;
      }
    }

    /// <summary>
    /// ラベル名に該当するシナリオが存在するかどうか
    /// </summary>
    /// <param name="scenarioLabel"></param>
    /// <returns></returns>
    public bool ExistScenarioLabel(string scenarioLabel)
    {
      return (advEngine.DataManager.FindScenarioData(scenarioLabel) != null);
    }

    /// <summary>
    /// LookAtのセットアップ
    /// </summary>
    /// <param name="partnerTransform"></param>
    public void SetupLookAt(Transform partnerTransform, LookAtSystemMediator partnerLookAtSystemMediator)
    {
      scenarioCommandExecutorLookAt_.SetOwnerAndParty();
      scenarioCommandExecutorLookAt_.SetPartner(partnerTransform, partnerLookAtSystemMediator);
    }

    /// <summary>
    /// 顔を見る設定を解除
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="target"></param>
    public void FaceLookAt(ScenarioCommandManager.ActorTypes actor, ScenarioCommandManager.ActorTypes target)
    {
      scenarioCommandExecutorLookAt_.FaceLookAt(actor, target);
    }

    /// <summary>
    /// 顔を見る設定を解除
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="target"></param>
    public void BodyLookAt(ScenarioCommandManager.ActorTypes actor, ScenarioCommandManager.ActorTypes target)
    {
      scenarioCommandExecutorLookAt_.BodyLookAt(actor, target);
    }

    /// <summary>
    /// シナリオ開始
    /// </summary>
    /// <param name="scenarioLabel"></param>
    /// <returns></returns>
    public async UniTask Play(string scenarioLabel, NarrativeCmdProcessHandle narrativeCmdHandle, Vector3 cameraFocusPosition = default)
    {
      // An unknown label ends Play before any state changes, so no start or end event is sent.
      if (!scenarioLabelValidation(scenarioLabel, out var newLabel)) { return; }

      log($"ScenarioStart: {newLabel}");

      scenarioCommandExecutorLookAt_.SetOwnerAndParty();
      // Actor commands reach the player and the party members on the board that can act, as the look-at takes them (no
      // partner figure: a talk partner is set for the look-at only).
      var owner = GameManager.GameBoard.GetFigure(Home.Info.Player.Id);
      // Example: party members A, B and C, where B cannot act, give the list [A, C]. PartyMember1
      // is then A, PartyMember2 is C, PartyMember3 is empty, and PartyAll is [A, C, owner].
      SetActorCommandFigures(owner, null, owner.Data.PartyMembers.Select(m => GameManager.GameBoard.TryGetFigure(m.Id, out var f) && f.Data.CanAction ? f : null).Where(f => f != null).ToList());

      // A null info leaves the UI setting unchanged, keeps the default zoom camera, and makes
      // execResultCmdCodes do nothing.
      var scenarioInfo = Game.G.FindScenarioInfoById(scenarioLabel, false);

      if (scenarioInfo != null)
      {
        GameManager.Ui.SetCurrentSetting(scenarioInfo.UiSetting);
      }

      onScenarioStart_.OnNext(new Unit());

      enableCamera();
      Quabetro.Middleware.GameMaster.Player.ChangeOperationMode(global::Player.OperationMode.Talk);

      GameMaster.Instance.PerformanceStart();

      // The zoom event is awaited before the jump, so the camera is in place before the first
      // scenario command runs.
      await zoomInCameraEvent(scenarioInfo, cameraFocusPosition);

      // Resetting the result to "None" keeps a previous run's result from choosing this run's
      // command codes.
      advEngine.Param.SetParameterString(PARAM_RESULT_KEY, PARAM_RESULT_VALUE_DEFAULT);
      advEngine.JumpScenario(newLabel);

      // Polled every Update until the engine reports the end, and cancelled when this object is
      // destroyed.
      await UniTask.WaitUntil(() => advEngine.IsEndScenario, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());

      actorCommandFigures_.Clear();
      scenarioCommandExecutor_.ResetChosenSelection();

      // Cancels the camera event last stored by PlayCameraEvent, if there is one.
      cameraEvent_?.CancelEvent(true);

      // Result command codes run before PerformanceEnd and before OnScenarioEnd is sent.
      execResultCmdCodes(scenarioInfo, narrativeCmdHandle);

      GameMaster.Instance.PerformanceEnd();
      Quabetro.Middleware.GameMaster.Player.ChangeOperationModeByBattle();
      disableCamera();
      onScenarioEnd_.OnNext(new Unit());

      GameManager.Ui.SetCurrentSetting(global::Ui.UiMediator.UiSetting.UiMediatorSettingType.Default);

      // Clears the face look-at targets that scenario commands may have set for the party and the
      // partner.
      scenarioCommandExecutorLookAt_.FaceLookAt(ScenarioCommandManager.ActorTypes.PartyAll, ScenarioCommandManager.ActorTypes.None);
      scenarioCommandExecutorLookAt_.FaceLookAt(ScenarioCommandManager.ActorTypes.Partner, ScenarioCommandManager.ActorTypes.None);

      // Logs the requested label, which differs from the label played when the conditions
      // redirected it.
      log($"ScenarioEnd: {scenarioLabel}");
    }

    bool scenarioLabelValidation(string scenarioLabel, out string newLabel)
    {
      newLabel = scenarioLabel;

      var scenarioInfo = G.FindScenarioInfoById(scenarioLabel, false);

      // When PlayConds fail, IdIfCondFail is played instead. The replacement is checked only for
      // existence, not against its own conditions.
      if (scenarioInfo != null && !Home.Narrative.MatchConds(scenarioInfo.PlayConds))
      {
        newLabel = scenarioInfo.IdIfCondFail;
        log($"Scenario Label Update: {scenarioInfo.Id} → {newLabel}");
      }

      if (!ExistScenarioLabel(newLabel))
      {
        logError($"シナリオラベルが見つからない: {newLabel}");
        return false;
      }

      return true;
    }

    /// <summary>
    /// 会話再生時のカメラズーム演出を設定
    /// </summary>
    /// <param name="scenarioInfo"></param>
    /// <param name="cameraFocusPosition"></param>
    /// <returns></returns>
    async UniTask zoomInCameraEvent(Master.ScenarioInfo scenarioInfo, Vector3 cameraFocusPosition)
    {
      var zoomCameraName = SCENARIO_ZOOM_CAMERA_ADDRESS;

      if (scenarioInfo != null && !string.IsNullOrEmpty(scenarioInfo.ZoomCameraOverwrite))
      {
        zoomCameraName = scenarioInfo.ZoomCameraOverwrite;
      }

      // A focus of default(Vector3), which is (0, 0, 0), counts as no focus, so a focus exactly at
      // the origin also skips the zoom.
      if (zoomCameraName == SCENARIO_ZOOM_CAMERA_NONE || cameraFocusPosition == default)
      {
        // カメラが未指定または焦点情報が無い場合は処理しない
        return;
      }

      await PlayCameraEvent(zoomCameraName, cameraFocusPosition, this.GetCancellationTokenOnDestroy());
    }

    /// <summary>
    /// カメラを作成してカメライベントを再生
    /// </summary>
    /// <param name="address"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public async UniTask PlayCameraEvent(string address, Vector3 position, System.Threading.CancellationToken token)
    {
      // The camera is placed at the position before its event component is looked up. A missing
      // component throws ScenarioException, which leaves Play through zoomInCameraEvent before the
      // jump.
      GameObject camera = await Toybox.Instance.CreateCamera(address, token);
      camera.transform.SetPosition(position);

      cameraEvent_ = camera.GetComponentInChildren<ICameraEventPointAction>();

      if (cameraEvent_ == null)
      {
        throw new ScenarioException($"{address} に {nameof(ICameraEventPointAction)} が見つからなかった");
      }

      // Waits one player-loop frame after the camera is created before starting its event.
      await UniTask.Yield(token);
      cameraEvent_.PlayEvent();
    }

    public class ScenarioException : System.Exception
    {
      public ScenarioException(string msg) : base(msg)
      {
      }
    }

    /// <summary>
    /// 指定言語に該当するパラメータのコードがあれば実行
    /// </summary>
    /// <param name="scenarioInfo"></param>
    void execResultCmdCodes(Master.ScenarioInfo scenarioInfo, NarrativeCmdProcessHandle narrativeCmdHandle)
    {
      if (scenarioInfo == null || narrativeCmdHandle == null) { return; }

      // Reads the value the scenario left under the result key, which is "None" unless the
      // scenario changed it, and uses it to select the command codes.
      var languageKey = advEngine.Param.GetParameter<string>(PARAM_RESULT_KEY);

      foreach (var cmdcode in scenarioInfo.GetResultCmdCodes(languageKey))
      {
        narrativeCmdHandle(cmdcode);
      }
    }

    /// <summary>
    /// 指定したラベルから再生を始める
    /// </summary>
    /// <param name="scenarioLabel"></param>
    public void Jump(string scenarioLabel)
    {
      advEngine.JumpScenario(scenarioLabel);
    }

    /// <summary>
    /// シナリオの進行を止める
    /// </summary>
    public void Pause()
    {
      advEngine.ScenarioPlayer.Pause();
    }

    /// <summary>
    /// 止めたシナリオを再開
    /// </summary>
    public void Resume()
    {
      advEngine.ScenarioPlayer.Resume();
    }

    /// <summary>
    /// シナリオ内で使用される変数を設定
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetParameter<T>(string key, T value)
    {
      advEngine.Param.SetParameter(key, value);
    }

    /// <summary>
    /// シナリオ表示のウィンドウを表示
    /// </summary>
    public void ShowMessageWindow()
    {
      advEngine.UiManager.ShowMessageWindow();
    }

    /// <summary>
    /// 次のメッセージを送る
    /// </summary>
    public void NextMessage()
    {
      if (IsPlaying)
      {
        advEngine.Page.InputSendMessage();
      }
    }

    /// <summary>
    /// スキップの可否
    /// </summary>
    /// <param name="isSkip"></param>
    public void SkipMessage(bool isSkip)
    {
      // Both skip flags are set together, so one call turns skipping of unread text on or off
      // along with skipping in general.
      advEngine.Config.IsSkipUnread = isSkip;
      advEngine.Config.IsSkip = isSkip;
    }

    void log(string msg) => Logger.Log(msg, LOG_HEADER);

    void logError(string msg) => Logger.LogError(msg, LOG_HEADER);
  }
}
