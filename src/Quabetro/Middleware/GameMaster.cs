/*
 * Process-wide hub. CreateInstance builds the static Instance, whose static properties expose the
 * sub-systems it creates eagerly. Init creates the field and routes figure-creation and leave
 * events into Player and GameDebug. UpdateFrame and Update do nothing until GameStart sets
 * GameStarted; after that they step Field.Instance and mirror its time speed. The remaining
 * methods forward to Field.Instance or send response commands that the On… observables expose.
 */
using Quabetro.CameraSystem;
using Game;
using System.Collections.Generic;
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using Command;
using Master;
using UnityEngine.Rendering.PostProcessing;
using ViewModels;
using ViewModels.CookingSystem;

namespace Quabetro.Middleware
{
    public class GameMaster : BaseViewModel
    {
        public static GameMaster Instance { get; private set; }

        /// <summary>
        /// Lets callers write if (GameMaster.Instance) as a null check.
        /// </summary>
        public static implicit operator bool(GameMaster exists)
        {
            return exists != null;
        }

        public override void Dispose()
        {
            // The token is cancelled before the children are disposed.
            disposeViewModelCts();
            
            // These entries are read through the static properties, which go to Instance rather
            // than this. Dispose therefore acts on whatever object Instance currently holds.
            var disposeTargets = new List<IDisposable>()
            {
                GameDebug,
                FigureAll,
                GameBoard,
                Player,
                Camera,
                CasualTalkSystem,
            };

            foreach (var target in disposeTargets)
            {
                target.Dispose();
            }
        }

        public static void CreateInstance()
        {
            // Replaces any previous Instance without disposing it.
            Instance = new GameMaster();
        }

        private GameDebug       gameDebug_  = new GameDebug();
        private FigureAll       figureAll_  = new FigureAll();
        private GameBoardManager    gameBoard_  = new GameBoardManager();
        private Player          player_     = new Player();
        private ActorAll        actorAll_   = new ActorAll();
        private CameraManager   camera_     = new CameraManager();
        private CookingSystemMediator cookingSystem_ = new CookingSystemMediator();
        private CasualTalkSystem casualTalkSystem_ = new CasualTalkSystem();
        
        public static GameDebug GameDebug { get => Instance.gameDebug_; }
        public static FigureAll FigureAll { get => Instance.figureAll_; }
        /// <summary>
        /// Only GameBoard tolerates a missing Instance and returns null. The other accessors throw
        /// NullReferenceException before CreateInstance.
        /// </summary>
        public static GameBoardManager GameBoard { get => Instance == null ? null : Instance.gameBoard_; }
        public static Player Player { get => Instance.player_; }
        public static ActorAll ActorAll { get => Instance.actorAll_; }
        public static CameraManager Camera { get => Instance.camera_; }
        public static CookingSystemMediator CookingSystem { get => Instance.cookingSystem_; }
        public static CasualTalkSystem CasualTalkSystem { get => Instance.casualTalkSystem_; }

        public IObservable<Command.MoveMapResponse> OnGoToDungeon
            => getResponseObservable<Command.MoveMapResponse>();

        public IObservable<Command.OpenMenuResponse> OnOpenMenu
            => getResponseObservable<Command.OpenMenuResponse>();

        /// <summary>
        /// Starts at 1 and is overwritten each Update from the Field's GameTimeSpeed.
        /// ReactiveProperty pushes only when the value actually changes.
        /// </summary>
        private ReactiveProperty<float> changeGameTimeSpeed_ = new ReactiveProperty<float>(1);
        public IObservable<float> OnChangeGameTimeSpeed => changeGameTimeSpeed_;

        private Subject<AmbientEventType> ambientEventNoticeSubject_ = new Subject<AmbientEventType>();
        public IObservable<AmbientEventType> OnAmbientEventNotice => ambientEventNoticeSubject_;
        
        public IObservable<Command.PlaySoundResponse> OnPlaySound
            => getResponseObservable<Command.PlaySoundResponse>();

        public IObservable<DropItemResponse> OnDropItem
            => getResponseObservable<DropItemResponse>();

        /// <summary>
        /// Emits true from GamePauseStart and false from GamePauseEnd.
        /// </summary>
        private Subject<bool> gamePauseSubject_ = new Subject<bool>();
        public IObservable<bool> OnGamePause => gamePauseSubject_;

        public IObservable<Command.CutinEventResponse> OnCutinEvent
            => getResponseObservable<Command.CutinEventResponse>();

        /// <summary>
        /// Polls GameStarted each frame. SkipFirstOnNext drops the initial false, so subscribers
        /// fire when GameStart flips it.
        /// </summary>
        public IObservable<Unit> OnGameStart
            => this.ObserveEveryValueChanged(t => t.GameStarted).AsUnitObservable().SkipFirstOnNext();
        
        public static int Frame => Field.Frame;
        public static IReadOnlyField ReadField => Field.Instance;
        
        /// <summary>
        /// Dungeonの初期化用
        /// </summary>
        public bool GameStarted { get; private set; }
        
        /// <summary>
        /// ゲームの初期化
        /// </summary>
        public void Init()
        {
            // Requires CreateInstance first. The subscriptions below assume the field exists.
            Home.Instance.CreateField();

            gameBoard_.OnCreateFigure
                .Where(res => res.FigureData.Party.ContainsPlayer)
                .Subscribe(res => player_.RegisterFigureViewModel(res.FigureViewModel));
            
            // A repeated figure id makes Dictionary.Add throw inside this handler.
            gameBoard_.OnCreateFigure.Subscribe(res => gameDebug_.FigureViewModels.Add(res.FigureId, (IFigureViewModel)res.FigureViewModel));
            figureAll_.OnLeaveFromWorld.Subscribe(res => gameDebug_.FigureViewModels.Remove(res.FigureId));
        }

        public void UpdateFrame()
        {
            if (GameStarted == false)
            {
                return;
            }
            
            // Advances the field simulation once per call, and only after GameStart.
            Game.Field.Instance.Update();
        }

        public void Update()
        {
            if (GameStarted == false)
            {
                return;
            }
            changeGameTimeSpeed_.Value = Game.Field.Instance.GameTimeSpeed.Value;
        }

        /// <summary>
        /// 初めてDungeonに入った際のみ起動します
        /// </summary>
        public void GameStart()
        {
            // GameStarted is set first, so UpdateFrame and Update begin working. PerformanceEnd
            // then puts the Field back into updating mode before the adventure-start notice goes
            // out.
            GameStarted = true;
            
            Game.Field.Instance.PerformanceEnd();
            casualTalkSystem_.Init();
            AmbientEventNotice(AmbientEventType.OnAdventureStart);
        }

        public void DungeonEscape()
        {
            // The notice goes out first, so subscribers act before save slot 0 is deleted and the
            // home state is saved.
            AmbientEventNotice(AmbientEventType.OnDungeonEscape);
            
            StateSerializer.DeleteState(0);
            Home.Narrative.Story.ResetStoryByHome();
            
            StateSerializer.SaveHome();
        }
        
        /// <summary>
        /// ゲーム内の環境イベントを通知する
        /// </summary>
        /// <param name="eventType">AmbientEventType</param>
        public void AmbientEventNotice(AmbientEventType eventType)
        {
            ambientEventNoticeSubject_.OnNext(eventType);
        }

        public void DropItem(IReadOnlyQuabetroVector3 position, List<DropItemResponse.Types.DropItemInfo> items, int lottId= 0, string prefabAddr = "")
        {
            var res = new Command.DropItemResponse
            {
                PrefabAddr = prefabAddr,
                Position   = position.Clone
            };

            // Any positive lottId turns this drop into a choice from that lott (GameManager.onDropItem hands it to the gimmick).
            if (lottId > 0)
            {
                res.Type = Command.DropItemResponse.Types.Type.Choice;
                res.LottId = lottId;
            }
            
            res.Items.AddRange(items);
            
            send(res);
        }

        public void PlayBgm(string key, int delayFrame)
        {
            send(new Command.PlaySoundResponse
            {
                PlayType   = Command.PlaySoundResponse.Types.PlayType.Bgm,
                SoundName  = key,
                DelayFrame = delayFrame,
            });
        }

        public void MoveMap(int mapId)
        {
            send(new Command.MoveMapResponse
            {
                MapId = mapId,
            });
        }
        
        public void PlayWorldTime() => Field.Instance.GameTimeSpeed.Play();

        public void StopWorldTime() => Field.Instance.GameTimeSpeed.Stop();

        public void SetWorldTimeSpeed(float timeScale, int activeFrame, int delayFrame = 0) =>
            Field.Instance.GameTimeSpeed.OverwriteForTimer(timeScale, activeFrame, delayFrame);

        public void ShowCutin(string originCutinId, int figureId = 0)
        {
            string cutinId = originCutinId;
            string avatarKey = string.Empty;

            // Any cutin id containing "Chance" is collapsed to "Chance". The target is the player
            // when it can revive. Otherwise it is the first alive party member after Shuffle, and
            // First throws if nobody is alive.
            if (originCutinId.Contains("Chance"))
            {
                var player = Field.Instance.Player;
                if (player.CanRevive)
                {
                    figureId = player.Id;
                }
                else
                {
                    var chanceTargets = player.Party.MembersWithAlive.Shuffle(UnityEngine.Random.Range(int.MinValue, int.MaxValue)).First();
                    figureId = chanceTargets.Id;
                }

                cutinId = "Chance";
            }

            // Here a positive figure id marks a real figure, and its avatar key is put in front of
            // the id. An avatar key "K" with "Chance" gives "KChance".
            if (figureId > 0)
            {
                var figure = Field.Instance.GetFigure(figureId);
                cutinId = figure.Template.Avatar.AvatarKey + cutinId;
                avatarKey = figure.Template.Avatar.AvatarKey;
            }

            Logger.Log($"CutinStart. CutinId: {cutinId}, AvatarKey: {avatarKey}, FigureId: {figureId}", "Cutin");

            // An unregistered final id only logs a warning, and nothing is sent.
            if (G.ExistsCutinEventById(cutinId) == false)
            {
                Logger.LogWarning($"Not Found. CutinId: {cutinId}, AvatarKey: {avatarKey}", "Cutin");
                return;
            }

            send(new CutinEventResponse
            {
                CutinId = cutinId,
                AvatarKey = avatarKey,
            });
        }

        public void GamePauseStart()
        {
            // Pausing stops Field updates, stops world time and then notifies. GamePauseEnd undoes
            // this in the same order and emits false.
            PerformanceStart();
            StopWorldTime();
            gamePauseSubject_.OnNext(true);
        }
        
        public void GamePauseEnd()
        {
            PerformanceEnd();
            PlayWorldTime();
            gamePauseSubject_.OnNext(false);
        }

        public void UpdateRespawnPoint(QuabetroVector3 position, RespawnPointInfo.Types.PointType pointType) =>
            Field.Instance.UpdateRespawnPoint(position, pointType);

        public void AddDishHistory(DishInfo info)
        {
            var newDishId = Field.Instance.Cooking.AddDishHistory(info);
            // The new dish id and the FigureHid of every participant in PartyGrowingParameter are
            // passed on together.
            FigureAll.Cooking(info.PartyGrowingParameter.Select(v => v.FigureHid).ToList(), newDishId);
        }
        
        /// <summary>
        /// パーティステータス上昇のための値
        /// </summary>
        public CookingTotalResult GetCookingTotalResult()
        {
            return Field.Instance.Cooking.CalcTotalRiseParameters();
        }
        
        /// <summary>
        /// 栄養値を取得する
        /// </summary>
        public NutritionData GetNewestNutrition(int count)
        {
            return Field.Instance.Cooking.GetNewestNutritionValue(count);
        }

        /// <summary>
        /// スキルコンテキスト作成
        /// </summary>
        public IReadOnlySkillContext CreateSkillContext(string actionSkillId, int figureId = 0)
        {
            return Field.Instance.CreateSkillContext(actionSkillId, figureId);
        }
        
        /// <summary>
        /// マップイベント条件クリアチェック
        /// </summary>
        public bool HasMapEventCond(string mapEventKey)
        {
            // A null or empty key counts as not cleared.
            if (string.IsNullOrEmpty(mapEventKey))
            {
                return false;
            }

            var info = G.FindMapEventInfoById(mapEventKey);
            // Starts true and ANDs in each condition, so an event with no conditions counts as
            // cleared. Above with Amount 3 passes when progression is 3 or more. Under with Amount
            // 3 passes at 3 or less. Other types are ignored.
            var clear = true;
            foreach (var c in info.Cond)
            {
                var amount = Home.Info.GameProgression.BattleProgression.GetAmount(c.Key);
                switch (c.Type)
                {
                    case MapEventCond.Types.CondType.Above:
                        clear &= c.Amount <= amount;
                        break;
                    case MapEventCond.Types.CondType.Under:
                        clear &= c.Amount >= amount;
                        break;
                    default:
                        break;
                }
            }

            return clear;
        }

        /// <summary>
        /// 次の階層へ
        /// </summary>
        public void GoToNextFloor()
        {
            Field.Instance.Map.GoToNextFloor();
        }
        
        /// <summary>
        /// Field の Update を行わない操作に切り替え(ステータス変更などを行いたい場合に)
        /// </summary>
        public void PerformanceStart() => Field.Instance.PerformanceStart();
        
        /// <summary>
        /// Field の Update を行う操作に切り替え
        /// </summary>
        public void PerformanceEnd() => Field.Instance.PerformanceEnd();
    }

}
