/*
 * Plays a Timeline short event between an owner figure and a partner figure, with each character
 * figure's handler reacting to start and end commands. When the owner receives the start command,
 * it loads the timeline and picks stream names for the partner. It then binds figures to the
 * outputs and places figures or builds tween targets around a partner part, before disabling
 * player control and playing the director. Timeline signals reach the private reaction methods
 * through a SignalReceiver built by reflection, and those methods read the stream-to-figure map
 * filled during setup. The director's stopped handler restores warped positions, destroys the
 * temporary marker objects, clears the map and returns control to the player.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Quabetro.CameraSystem;
using Quabetro.Middleware;
using Game;
using Master;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UniRx;

public class FigureShortEvent : FigureCommandResponseHandler
{
    /// <summary>
    /// Default stream names, which playShortEvent replaces with a name suffixed by the partner's
    /// custom parameter ID when the timeline has such an output.
    /// </summary>
    private const string OWNER_STREAM_NAME = "Owner";
    private const string PARTNER_STREAM_NAME = "Partner";

    /// <summary>
    /// An output whose stream name contains this text is bound to the field figure whose
    /// CustomParamId equals the rest of the name after "CustomParam_".
    /// </summary>
    private const string CUSTOM_PARAM_STREAM_NAME_PREFIX = "CustomParam";

    /// <summary>
    /// Clip display names on a TransformTweenTrack that pick which marker object a tween runs to;
    /// they also end the marker objects' names.
    /// </summary>
    private const string GOAL = "Goal";
    private const string ORIGIN = "Origin";
    private const string FIXED = "Fixed";

    /// <summary>
    /// キーをストリーム名、値をターゲットフィギュアとする辞書。
    /// </summary>
    private Dictionary<string, IReadOnlyFigure> genericBindingFigures_ = new Dictionary<string, IReadOnlyFigure>();
    
    /// <summary>
    /// Marker GameObjects created for tween tracks during one event; they are destroyed and the
    /// list emptied when the director stops.
    /// </summary>
    private List<GameObject> figureMovePositions_ = new List<GameObject>();

    /// <summary>
    /// Positions of warped figures before the warp, keyed by track name, and put back on stop.
    /// </summary>
    private Dictionary<string, Vector3> figureWarpOriginPositions_ = new Dictionary<string, Vector3>();
    
    /// <summary>
    /// Holds the action skill ID looked up at play time, read later by TakeSkillHitByPartner.
    /// </summary>
    private ShortEventData shortEventData_;

    /// <summary>
    /// Added to this GameObject in afterInit; every binding, signal and stop callback in this class
    /// goes through it.
    /// </summary>
    private PlayableDirector playableDirector_;

    /// <summary>
    /// Owner に対応するストリーム名。
    /// Owner_{カスタムパラメータID} で Owner_OphisAlpha とかになる。
    /// </summary>
    private string ownerStreamName_;

    /// <summary>
    /// Partner に対応するストリーム名。
    /// Partner_{カスタムパラメータID} で Partner_OphisAlpha とかになる。
    /// </summary>
    private string partnerStreamName_;

    /// <summary>
    /// Only character figures react to short-event start and end, and the subscriptions last as
    /// long as this GameObject.
    /// </summary>
    public override void SetupSubscribe()
    {
        if (figureData_.IsCharacter)
        {
            figureViewModel_.OnShortEventStart.Subscribe(onShortEventStart).AddTo(this.gameObject);
            figureViewModel_.OnShortEventEnd.Subscribe(onShortEventEnd).AddTo(this.gameObject);
        }
    }

    /// <summary>
    /// The director must exist before any event plays; signal reactions are registered
    /// asynchronously, so each is in place only once its signal asset has loaded.
    /// </summary>
    protected override void afterInit()
    {
        setupPlayableDirector();
        setupSignalReceiver().Forget();
    }

    /// <summary>
    /// Stops this figure's actions, then starts a fixed short event with this figure as owner and,
    /// as partner, the first field figure matching the custom parameter ID in the lambda; First
    /// throws if there is none.
    /// </summary>
    private void onFinishPartyPlan(Command.FinishPartyPlanResponse res)
    {
        figureViewModel_.Action("NoAction",true);
        figureViewModel_.Action("Suicide", true);
        var marcille =　GameMaster.ReadField.Figures.First((IReadOnlyFigureModel f) => f.Template.CustomParamId == "Marcille");
        GameMaster.FigureAll.Execute(new Command.ShortEventStartCommand(){Key = "RedDragonCrush",AssetName ="008_RedDragonCrush",PartnerFigureId = marcille.Id,OwnerFigureId = figureData_.Id});
    }

    /// <summary>
    /// Every subscribed figure receives the command, but only the figures named as partner or owner
    /// act, and one figure can be both.
    /// </summary>
    private void onShortEventStart(Command.ShortEventStartCommand cmd)
    {
        bool isPartner = figureData_.IsSameFigureId(cmd.PartnerFigureId);
        bool isOwner = figureData_.IsSameFigureId(cmd.OwnerFigureId);
 
        if (isPartner)
        {
            // 自身がパートナーなら、開始時に一旦アニメーションをポーズさせる。
            // アニメーションのままだと相対位置がずっと更新され続けるため。
            figure_.CharaAnime.Ex.AnimePause();
        }

        // Only the owner drives the timeline, so one director plays per event.
        if (isOwner)
        {
            playShortEvent(cmd).Forget();
        }
    }

    /// <summary>
    /// Resumes the animation paused at start; it runs for any end command this figure receives,
    /// whether or not it was paused.
    /// </summary>
    private void onShortEventEnd(Command.ShortEventEndCommand cmd)
    {
        figure_.CharaAnime.Ex.AnimeResume();
    }

    /// <summary>
    /// Runs in order: load the timeline, pick stream names, bind outputs to figures, place figures
    /// and build tween targets, create the camera, then play. The map and stream-name fields set
    /// here stay in use until the stopped handler clears the map, so the signal methods depend on
    /// this run.
    /// </summary>
    private async UniTask playShortEvent(Command.ShortEventStartCommand cmd)
    {
        log("Load timeline asset: " + cmd.AssetName + ".");
        var timelineAsset =
            await Toybox.Instance.LoadShortEvent(cmd.AssetName, this.GetCancellationTokenOnDestroy());

        // The info supplies the skill ID, the partner part key, the warp and look-at flags and the
        // camera setting used below.
        var info = G.FindShortEventInfoByShortEventKey(cmd.Key, true);
        shortEventData_ = new ShortEventData
        {
            ActionSkillId = info.ActionSkillId
        };

        // Reset to the defaults on each run so names from an earlier event do not carry over.
        // Example: partner CustomParamId "Abc" with a "Partner_Abc" output but no "Owner_Abc"
        // output gives "Owner" and "Partner_Abc".
        ownerStreamName_ = OWNER_STREAM_NAME;
        partnerStreamName_ = PARTNER_STREAM_NAME;
        if (UniqueId.IsValid(cmd.PartnerFigureId) && gameBoard_.TryGetFigure(cmd.PartnerFigureId, out var partnerFigure))
        {
            string customParamId = partnerFigure.Data.Template.CustomParamId;
            string customOwnerStreamName = OWNER_STREAM_NAME + "_" + customParamId;
            if (timelineAsset.outputs.Any(binding => binding.streamName == customOwnerStreamName))
            {
                ownerStreamName_ = customOwnerStreamName;
            }
            
            log("Owner Stream Name: " + ownerStreamName_);

            string customPartnerStreamName = PARTNER_STREAM_NAME + "_" + customParamId;
            if (timelineAsset.outputs.Any(binding => binding.streamName == customPartnerStreamName))
            {
                partnerStreamName_ = customPartnerStreamName;
            }
            
            log("Partner Stream Name: " + partnerStreamName_);
        }

        // Each output is matched to at most one figure by the first branch that fits; figureId
        // stays 0 when no branch picks one.
        foreach (PlayableBinding binding in timelineAsset.outputs)
        {
            // ここでどのIDの人をバインドするかを変えられる。
            int figureId = 0;
            if (binding.streamName == ownerStreamName_)
            {
                // ownerStreamName_ はカスタムパラメータID付きを参照しているが、対応するストリームが無かった場合、
                // デフォルトのストリーム名である OWNER_STREAM_NAME を参照することになる。
                // そのため、バインド先が Transform であるものをフィギュアのバインドとして使うようにチェックを追加した。
                figureId = cmd.OwnerFigureId;
            }
            else if (binding.streamName == OWNER_STREAM_NAME && binding.outputTargetType == typeof(Transform))
            {
                figureId = cmd.OwnerFigureId;
            }
            else if (binding.streamName == partnerStreamName_)
            {
                figureId = cmd.PartnerFigureId;
            }
            else if (binding.streamName.Contains(CUSTOM_PARAM_STREAM_NAME_PREFIX))
            { 
                /*
                 * もっと汎用的にしたかったら、IDやフィギュアを取得する処理メソッドを作ればええ。
                 * 今は条件が1種類だけだから。
                 */
                var key = binding.streamName.Replace("CustomParam_", "");
                // Example: stream "CustomParam_Abc" gives key "Abc", while a name containing the
                // prefix without the underscore is used whole. The first field figure with that ID
                // wins; with none, figureId stays 0.
                var customParamFigure =
                    GameMaster.ReadField.Figures.FirstOrDefault((f) => f.Template.CustomParamId == key);
                if (customParamFigure != null)
                {
                    figureId = customParamFigure.Id;
                }
            }
            else
            {
                // パーティメンバーの場合
                var ownerFigure = GameMaster.ReadField.GetFigure(cmd.OwnerFigureId);
                // Party members are matched only when the stream name equals their CustomParamId
                // exactly.
                foreach (var maybeMemberFigure in ownerFigure.Party.Members)
                {
                    if (binding.streamName == maybeMemberFigure.Template.CustomParamId)
                    {
                        figureId = maybeMemberFigure.Id;
                        break;
                    }
                }
            }


            // Only outputs whose figure is found on the board get a map entry and a director
            // binding; a later output with the same stream name overwrites the entry.
            if (gameBoard_.TryGetFigure(figureId, out IReadOnlyFigure figure))
            {
                // foreach で回しているタイムラインで、ストリーム名とバインドするフィギュアの組合せを作る。
                genericBindingFigures_[binding.streamName] = figure;

                setGenericBinding(binding, figure); // 今ここでやっているのはシグナルの受け取り先。プレイアブルディレクターにバインディングを教える。
            }
        }

        // Placement needs both the partner figure and an avatar part keyed by the event's
        // ShortEventKey; otherwise figures keep their positions, no tween targets or camera are
        // made, and the timeline still plays.
        if (gameBoard_.TryGetFigure(cmd.PartnerFigureId, out IReadOnlyFigure partner) &&
            partner.Avatar.TryGetParts(info.ShortEventKey, out Transform part))
        {
            var lastGoal = partner.Transform.position;
            // ここからタイムラインのオーナーのタイプごとにバインディングしていく作業。
            foreach (TrackAsset track in timelineAsset.GetOutputTracks())
            {
                // Partner tracks and tracks without a bound figure are skipped, so only the owner
                // and other bound figures are turned or moved. The map is keyed by stream name and
                // is matched here against the track name.
                if (track.name.Contains(PARTNER_STREAM_NAME) ||
                    !genericBindingFigures_.TryGetValue(track.name, out IReadOnlyFigure figure))
                {
                    continue;
                }

                // Each figure is turned before any position is read, either around the vertical
                // axis toward the partner or to the partner's rotation.
                if (info.IsLookAtPartner)
                {
                    figure.Transform.LookAtAroundAxis(partner.Transform, Vector3.up);
                }
                else
                {
                    figure.Transform.rotation = partner.Transform.rotation;
                }

                // thisメソッドに分岐を持たせているが、見通し悪いな。
                var goal = partner.Transform.position;
                // The goal is the part's local offset rotated into the partner's facing. Example:
                // partner at (0,0,0) turned 90° about Y, part local (0,0,1): goal (1,0,0).
                goal = goal + partner.Transform.rotation * part.localPosition;
                // Keeps the goal of the last handled track for the camera; if no track is handled
                // it stays the partner's position.
                lastGoal = goal;
                
                // Warping moves the figure at once and saves its old position; Dictionary.Add
                // throws if the same track name is already stored.
                if (track is AnimationTrack && info.IsWarp)
                {
                    // キャラクター同士の短編イベントでパーツ名が空でない場合、キャラクター単体の移動は
                    // アニメーショントラックの Move を使わない。
                    figureWarpOriginPositions_.Add(track.name, figure.Transform.position); // イベント終了時に戻る位置として保存しておく。
                    figure.Transform.position = goal;
                }

                // Without warp, three markers are built for the tween clips: Origin at the
                // figure's current position, Goal at the part-derived point with the part's
                // rotation, and Fixed at a set distance from Goal.
                if (track is TransformTweenTrack tweenTrack && !info.IsWarp)
                {
                    // 短編イベント アクションスクリプタブルオブジェクト / アクション / ShortEventInfo / ShortEventKey
                    var originObj = new GameObject($"[{GetType()}]{cmd.AssetName}{track.name}{ORIGIN}");
                    originObj.transform.position = figure.Transform.position;
                    figureMovePositions_.Add(originObj);
                    
                    var goalObj = new GameObject($"[{GetType()}]{cmd.AssetName}{track.name}{GOAL}");
                    goalObj.transform.position = goal;
                    goalObj.transform.rotation = part.rotation;
                    figureMovePositions_.Add(goalObj);

                    var fixedObj = new GameObject($"[{GetType()}]{cmd.AssetName}{track.name}{FIXED}");
                    // Fixed lies ShortEventFixedDistance from Goal toward the figure. Example:
                    // goal (0,0,0), figure (4,0,0), distance 2 gives (2,0,0). If the figure stands
                    // on Goal, the direction is zero and Fixed equals Goal.
                    var fixedPos = goal + (figure.Transform.position - goal).normalized * G.FigureConfig.ShortEventFixedDistance;
                    var vec = fixedPos - partner.Transform.position;

                    var raycastHits = new RaycastHit[3];
                    // If field geometry lies between the partner and Fixed, Fixed is pulled to
                    // halfway between the partner and the first stored hit; its height is then set
                    // to the figure's.
                    if (Physics.RaycastNonAlloc(partner.Transform.position, vec, raycastHits, vec.magnitude, LayerTagPack.FieldLayerMask) > 0)
                    {
                        const float rate = 0.5f;
                        fixedPos = Vector3.Lerp(partner.Transform.position, raycastHits[0].point, rate);
                    }
                    fixedPos.y = figure.Transform.position.y;
                    fixedObj.transform.position = fixedPos;
                    figureMovePositions_.Add(fixedObj);
                    
                    // The Goal clip keeps its authored start and ends at Goal, while the Origin
                    // and Fixed clips run from Goal out to their markers.
                    foreach (var clip in tweenTrack.GetClips())
                    {
                        if (clip.asset is TransformTweenClip tPc)
                        {
                            // ここでシェアドアセットの値書き換えてんのヤバイ　
                            if (clip.displayName == GOAL)
                            {
                                setTweenLocations(null, goalObj.transform, ref tPc);
                            }
                            else if (clip.displayName == ORIGIN)
                            {
                                setTweenLocations(goalObj.transform, originObj.transform, ref tPc);
                            }
                            else if (clip.displayName == FIXED)
                            {
                                setTweenLocations(goalObj.transform, fixedObj.transform, ref tPc);
                            }
                            else
                            {
                                Logger.LogError(clip.displayName + " は対応していない", $"{GetType()}");
                            }
                        }
                    }
                } 
            }

            // The camera is created only when a partner part was found and a setting is named, and
            // it ends up at lastGoal.
            if (!string.IsNullOrEmpty(info.CameraSetting))
            {
                log("Create camera: " + info.CameraSetting);
                var eventCamera = await Toybox.Instance.CreateCamera(info.CameraSetting, this.GetCancellationTokenOnDestroy());
                eventCamera.transform.SetPosition(partner.Transform.position);
                var cameraSetting = eventCamera.GetComponentInChildren<ICameraEventPointAction>();
                eventCamera.transform.SetPosition(lastGoal);
            }
        }

        // Player control stays off for the event until the stopped handler or OwnerEventEnd
        // restores it.
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.None);

        // Playback starts after the end of the current frame and is cancelled if this object is
        // destroyed first.
        await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());

        playableDirector_.Play(timelineAsset);
    }

    /// <summary>
    /// Animator outputs get the figure's Animator and Transform outputs get its Transform. For a
    /// control track, the figure's GameObject becomes the default source of every control clip,
    /// which writes into the clip asset rather than the director. Other output types get no
    /// binding.
    /// </summary>
    private void setGenericBinding(PlayableBinding binding, IReadOnlyFigure figure)
    {
        log($"Bind figure: {binding.streamName} {binding.outputTargetType}.");

        if (binding.outputTargetType == typeof(Animator))
        {
            playableDirector_.SetGenericBinding(binding.sourceObject, figure.Transform.GetComponent<Animator>());
        }
        else if (binding.outputTargetType == typeof(Transform))
        {
            playableDirector_.SetGenericBinding(binding.sourceObject, figure.Transform);
        }
        else if (binding.sourceObject is ControlTrack cT)
        {
            foreach (var clip in cT.GetClips())
            {
                if (clip.asset is ControlPlayableAsset cPA)
                {
                    var sourceGameObject = cPA.sourceGameObject;
                    // ExposedReference is a struct, so the changed copy must be written back to
                    // the clip.
                    sourceGameObject.defaultValue = figure.Transform.gameObject;
                    cPA.sourceGameObject = sourceGameObject;
                }
            }
        }
    }

    /// <summary>
    /// Registers the cleanup that runs when a timeline stops; it casts the played asset to
    /// TimelineAsset.
    /// </summary>
    private void setupPlayableDirector()
    {
        playableDirector_ = gameObject.AddComponentSingle<PlayableDirector>();
        playableDirector_.stopped += (pd) =>
        {
            log(pd.playableAsset.name + " stopped.");
            var tracks = ((TimelineAsset)pd.playableAsset).GetOutputTracks();
            foreach (var track in tracks)
            {
                // Only warped figures have saved positions, and each is moved back to its own.
                if (track is AnimationTrack && figureWarpOriginPositions_.ContainsKey(track.name))
                {
                    genericBindingFigures_[track.name].Transform.position = figureWarpOriginPositions_[track.name];
                    // Turns toward the partner only when a partner stream was bound.
                    if (genericBindingFigures_.TryGetValue(partnerStreamName_, out IReadOnlyFigure boundPartner))
                    {
                        genericBindingFigures_[track.name].Transform.LookAtAroundAxis(boundPartner.Transform,Vector3.up);
                    }
                }
            }
            // Clearing here lets the next event start from empty collections; the map is cleared
            // only after the loop above has read it.
            figureWarpOriginPositions_.Clear();
            figureMovePositions_.ForEach(pos => Destroy(pos));
            figureMovePositions_.Clear();

            genericBindingFigures_.Clear();

            GameMaster.Player.ChangeOperationModeByBattle();
        };
    }

    /// <summary>
    /// Each listed name must match a non-public instance method of this type, or registration
    /// throws MissingMethodException. The same name is also the key for loading the signal asset.
    /// Assets load one after another in list order.
    /// </summary>
    private async UniTaskVoid setupSignalReceiver()
    {
        var signalReceiver = gameObject.AddComponentSingle<SignalReceiver>();

        var signalNames = new List<string>()
        {
            "OwnerLoseLife",
            "PartnerLoseLife",
            "OwnerEventEnd",
            "PartnerEventEnd",
            "AllEventEnd",
            "ShowToBeContinue",
            "TakeSkillHitByPartner"
        };
        foreach (var signalName in signalNames)
        {
            var method = GetType().GetMethod(signalName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (method == null)
            {
                throw new System.MissingMethodException($"[ShortEvent] Signal event's method \"{signalName}\" is not found.");
            }

            var unityEvent = new UnityEngine.Events.UnityEvent();
            // The lambda captures this iteration's method, so each signal calls its own handler
            // through reflection.
            unityEvent.AddListener(new UnityEngine.Events.UnityAction(() => method.Invoke(this, null))); // メソッドを割り当て

            log("Load signal asset: " + signalName + ".");
            var signalAsset = await Toybox.Instance.LoadSignalAsset(signalName, this.GetCancellationTokenOnDestroy());
            signalReceiver.AddReaction(signalAsset, unityEvent);
        }
    }

    /// <summary>
    /// Both LoseLife handlers expect their stream to be in the map; a missing key makes the indexer
    /// throw.
    /// </summary>
    private void OwnerLoseLife()
    {
        log("Receive signal: OwnerLoseLife.");
        GameMaster.FigureAll.LoseLife(genericBindingFigures_[ownerStreamName_].FigureId);
    }

    private void PartnerLoseLife()
    {
        log("Receive signal: PartnerLoseLife.");
        GameMaster.FigureAll.LoseLife(genericBindingFigures_[partnerStreamName_].FigureId);
    }

    /// <summary>
    /// Unbinds only the owner's stream, restores player control and sends the end command for the
    /// owner's figure.
    /// </summary>
    private void OwnerEventEnd()
    {
        log("Receive signal: OwnerEventEnd.");
        // 各フィギュアが各々でイベントの終了を感知するための処理だと思う。
        clearGenericBinding(ownerStreamName_);
        GameMaster.Player.ChangeOperationModeByBattle();
        GameMaster.FigureAll.ShortEventEnd(genericBindingFigures_[ownerStreamName_].FigureId);
    }

    /// <summary>
    /// Unlike the owner case, a missing partner entry is skipped and player control is left
    /// unchanged.
    /// </summary>
    private void PartnerEventEnd()
    {
        log("Receive signal: PartnerEventEnd.");
        if (genericBindingFigures_.TryGetValue(partnerStreamName_, out IReadOnlyFigure partner))
        {
            clearGenericBinding(partnerStreamName_);
            GameMaster.FigureAll.ShortEventEnd(partner.FigureId);
        }
    }

    /// <summary>
    /// キャラクター同士のショートイベントを行う時、パートナーとオーナーが共にこれを受け取る。
    /// ただしキャラクターがPartner_OphisAlphaのようなストリーム名を持つことが条件である。
    /// このシグナルは全キャラクターのアニメーションに関わるのでPlayableDirectorのイベントハンドラは登録しない。
    /// </summary>
    private void AllEventEnd()
    {
        log("Receive signal: AllEventEnd.");
        // Sends an end command for every bound figure and unbinds each stream; the map itself is
        // kept until the director stops.
        foreach (var (key, value) in genericBindingFigures_)
        {
            clearGenericBinding(key);
            GameMaster.FigureAll.ShortEventEnd(value.FigureId);
        }
    }

    /// <summary>
    /// 演出のワークフローとして、次のミッションが始まるタイミングまで黒く塗りつぶすという方法を取っている。
    /// </summary>
    private void ShowToBeContinue()
    {
        log("Receive signal: ShowToBeContinue.");
        GameManager.Ui.OpenScreenOverlay("ToBeContinue");
    }

    /// <summary>
    /// この関数はショートイベントの流れでパートナーにのみ呼ばれる。
    /// </summary>
    private void TakeSkillHitByPartner()
    {
        // An empty skill ID is logged, but the hit is still sent.
        if (shortEventData_.ActionSkillId.IsNullOrEmpty()) { Logger.LogError("TakeSkillHitByPartner ActionSkillId は空", "ShortEventView"); }
        log("Receive signal: TakeSkillHitByPartner.");
        // The skill context takes this figure as its source, and the hit targets the partner bound
        // in the map.
        var context = GameMaster.Instance.CreateSkillContext(shortEventData_.ActionSkillId, figureData_.Id);
        // パートナーに当たり判定を付与するのではなく、直接ダメージ判定を発動させる。
        // アビリティイベントではない処理なので、対象のフィギュアのみで指定可能な AoeCommand.HitCommand を使用しない。
        GameMaster.FigureAll.Execute(new Command.BeHitCommand(){
            SkillContextId = context.Id,
            HitFigureIds = { genericBindingFigures_[partnerStreamName_].FigureId },
            ViaShortEvent = true
        });
    }

    /// <summary>
    /// Searches the director's current asset, so it acts on the timeline played by playShortEvent;
    /// every output with the name is unbound.
    /// </summary>
    private void clearGenericBinding(string streamName)
    {
        foreach (var output in playableDirector_.playableAsset.outputs)
        {
            if (output.streamName == streamName)
            {
                log("ClearGenericBinding: " + output.streamName + ".");
                playableDirector_.SetGenericBinding(output.sourceObject, null);
            }
        }
    }

    private void log(string logText)
    {
        Logger.Log(figureData_.LogHeader + ": " + logText, "ShortEventView");
    }

    /// <summary>
    /// A null location leaves that end of the clip as it was.
    /// </summary>
    private static void setTweenLocations(Transform startLocation, Transform endLocation, ref TransformTweenClip tPc)
    {
        if (startLocation != null)
        {
            var clipStart = tPc.startLocation;
            clipStart.defaultValue = startLocation;
            tPc.startLocation = clipStart;
        }

        if (endLocation != null)
        {
            var clipEnd = tPc.endLocation;
            clipEnd.defaultValue = endLocation;
            tPc.endLocation = clipEnd;
        }
    }

    /// <summary>
    /// Per-event data copied from the short event info at play time.
    /// </summary>
    private struct ShortEventData
    {
        public string ActionSkillId;
    }
}
