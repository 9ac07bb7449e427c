/*
 * Shows debug text about one figure in a scrolling TextMeshPro panel, one view at a time, redrawn
 * each frame from the figure model. Update asks getState for the view to show. getState takes the
 * first source that is set, in this order: this instance's own choice, the static default for
 * every figure, then the static default for players. When the view changes, the old page object's
 * End runs, the paging buttons are hidden and the new page's Init runs. Each page object in data_
 * writes its lines through SetMessage and begins with isStartMessage, so the text is replaced
 * rather than added to. Pages with sub-pages read PageIndex, which the buttons wired in
 * ActiveButton move.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using static Quabetro.Middleware.GameMaster;
using System;
using Game;
using NaughtyAttributes;
using Master;
using UnityEngine.UI;
using UniRx;
using CharacterSystem;
using Cysharp.Threading.Tasks;
using System.Threading;
using Command;

/// <summary>
/// フィギュアデバッグ用コンポーネント
/// </summary>
public class FigureDebugInfo : FigureCommandResponseHandler
{
    /// <summary>
    /// 表示する表示タイプ
    /// </summary>
    public enum DisplayDataType
    {
        /// <summary>
        /// NOCE (-1) means nothing is chosen: getState moves on to the next source when a source
        /// holds it, and Update draws nothing while it is current.
        /// </summary>
        DISPLAY_DATA_NOCE = -1,
        /// <summary>
        /// Every value from BASIC (0) to OTHERS (15) has a page object registered in addData.
        /// </summary>
        DISPLAY_DATA_BASIC,
        DISPLAY_DATA_STATUS_PARAM,
        DISPLAY_DATA_ACTION,
        DISPLAY_DATA_MOVE,
        DISPLAY_DATA_ANIME,
        DISPLAY_DATA_SEARCH,
        DISPLAY_DATA_HITBACK,
        DISPLAY_DATA_SKILL_HIT,
        DISPLAY_DATA_HATE,
        DISPLAY_DATA_NEIGHBORHOOD,
        DISPLAY_DATA_STATUS,
        DISPLAY_DATA_SPECIAL_GAUGE,
        DISPLAY_DATA_AI,
        DISPLAY_DATA_INTERACTION,
        DISPLAY_DATA_CHANGE_PARAM,
        DISPLAY_DATA_OTHERS,
        /// <summary>
        /// Requests a close: it has no page object, so ChangeDisplayState returns before Init and
        /// updateData handles it in its own case.
        /// </summary>
        DISPLAY_DATA_CLOCE,
        /// <summary>
        /// Follows the last real view and is in neither MenuNames nor data_.
        /// </summary>
        DISPLAY_DATA_MAX
    };

    /// <summary>スタティックのデフォルト表示タイプ（すべてに適応されます。）</summary>
    public static DisplayDataType StaticDefaultDisplayDataType = DisplayDataType.DISPLAY_DATA_NOCE;
    /// <summary>スタティックのデフォルト表示タイプ（プレイヤーに適応されます。）</summary>
    public static DisplayDataType StaticDefaultDisplayDataTypeByPlayer = DisplayDataType.DISPLAY_DATA_NOCE;
    /// <summary>メニュー名</summary>
    public static SortedDictionary<int, string> MenuNames = new SortedDictionary<int, string>()
    {
        {(int)DisplayDataType.DISPLAY_DATA_BASIC , "基本情報"},
        {(int)DisplayDataType.DISPLAY_DATA_STATUS_PARAM, "ステータス情報"},
        {(int)DisplayDataType.DISPLAY_DATA_ACTION, "アクション情報"},
        {(int)DisplayDataType.DISPLAY_DATA_MOVE, "移動情報"},
        {(int)DisplayDataType.DISPLAY_DATA_ANIME , "アニメ情報"},
        {(int)DisplayDataType.DISPLAY_DATA_SEARCH, "索敵情報"},
        {(int)DisplayDataType.DISPLAY_DATA_HITBACK, "ヒットバック情報"},
        {(int)DisplayDataType.DISPLAY_DATA_SKILL_HIT, "スキルヒット情報"},
        {(int)DisplayDataType.DISPLAY_DATA_HATE, "ヘイト情報"},
        {(int)DisplayDataType.DISPLAY_DATA_NEIGHBORHOOD, "周辺情報"},
        {(int)DisplayDataType.DISPLAY_DATA_STATUS, "状態情報"},
        {(int)DisplayDataType.DISPLAY_DATA_SPECIAL_GAUGE, "特殊ゲージ情報"},
        {(int)DisplayDataType.DISPLAY_DATA_AI, "AI情報"},
        {(int)DisplayDataType.DISPLAY_DATA_INTERACTION, "インタラクション情報"},
        {(int)DisplayDataType.DISPLAY_DATA_CHANGE_PARAM, "パラメータ変化情報"},
        {(int)DisplayDataType.DISPLAY_DATA_OTHERS, "その他"},
        {(int)DisplayDataType.DISPLAY_DATA_CLOCE, "非表示"},
    };

    /// <summary>
    /// Receives every line the pages write, so its text is always the output of the current page.
    /// </summary>
    [SerializeField, Label("テキスト")]
    private TextMeshProUGUI text_;

    /// <summary>
    /// Shown while a page draws; hidden at setup, on a local close and by Initialize.
    /// </summary>
    [SerializeField, Label("スクロール")]
    private GameObject scrollGameObject_;

    /// <summary>現在のページ</summary>
    public int PageIndex {get; private set;} = 0;

    /// <summary>
    /// The next and back buttons are hidden on every change of view and shown again only by pages
    /// whose Init calls ActiveButton.
    /// </summary>
    [SerializeField, Label("パラメータ変化の次ボタン")] 
    private Button changeParamNextButton_ = null;

    [SerializeField, Label("パラメータ変化の戻るボタン")] 
    private Button changeParamBackButton_ = null;

    /// <summary>
    /// The view being drawn; NOCE while nothing is drawn.
    /// </summary>
    private DisplayDataType currentState_ = DisplayDataType.DISPLAY_DATA_NOCE;
    /// <summary>
    /// This instance's own choice, set by ChangeDisplayState. When it is not NOCE, getState ranks
    /// it above both static defaults.
    /// </summary>
    private DisplayDataType defaultDisplayDataType_ = DisplayDataType.DISPLAY_DATA_NOCE;

    /// <summary>
    /// Contract of a page: Init runs when the page is chosen, UpdateData runs each frame while the
    /// page is shown, and End runs when another view replaces it. Init and End have empty default
    /// bodies, so pages with nothing to set up leave them out.
    /// </summary>
    private interface FigureDebugInfoBase
    {
        public  void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel){}
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure);
        public  void End(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure){}
    }

    /// <summary>
    /// Filled once by addData and kept for the component's life, so anything a page stores in Init
    /// or from its subscriptions survives switches between views.
    /// </summary>
    private SortedDictionary<DisplayDataType, FigureDebugInfoBase> data_ = new SortedDictionary<DisplayDataType, FigureDebugInfoBase>();

    /// <summary>
    /// The page objects exist before the instance registers with the manager. The panel and both
    /// paging buttons start hidden until a view is chosen.
    /// </summary>
    public override void SetupSubscribe()
    {
        addData();
        FigureDebugInfoManager.Instance.Add(this);
        scrollGameObject_.SetActive(false);
        changeParamNextButton_.gameObject.SetActive(false);
        changeParamBackButton_.gameObject.SetActive(false);
    }

    /// <summary>
    /// The view is chosen again every frame, so changes to the static defaults take effect without
    /// calling ChangeDisplayState from outside.
    /// </summary>
    private void Update() 
    {
        // Its pages are there once SetupSubscribe has run (a new map's figures wake before): until then nothing is chosen.
        if (data_.Count == 0) return;
        var state = getState();
        // A view the static defaults choose is set up as ChangeDisplayState sets one up (the old view ends, the new one's
        // Init runs), without becoming this instance's own choice.
        if (state != currentState_ && state != DisplayDataType.DISPLAY_DATA_NOCE && !isNotDataType(state))
        {
            // ChangeDisplayState overwrites defaultDisplayDataType_ with the state it is given.
            // Saving and restoring it keeps a view picked by the statics from becoming this
            // instance's own choice, so clearing the static later lets getState fall back.
            var chosen = defaultDisplayDataType_;
            ChangeDisplayState((int)state);
            defaultDisplayDataType_ = chosen;
        }
        // Set even for CLOCE, which does not go through ChangeDisplayState, so updateData sees the
        // close request in this same frame.
        currentState_ = state;

        // Nothing is drawn while no source picks a view.
        if(currentState_ == DisplayDataType.DISPLAY_DATA_NOCE)return;
        updateData();    
    }

    private void OnDestroy() 
    {
        // Pairs with the Add in SetupSubscribe.
        FigureDebugInfoManager.Instance.Remove(this);
    }


    private void updateData()
    {
        switch(currentState_)
        {
            case DisplayDataType.DISPLAY_DATA_CLOCE:
            {
                // A close that comes from the static default for every figure is handed to the
                // manager's Reset, and the local fields are left as they are.
                if(StaticDefaultDisplayDataType == DisplayDataType.DISPLAY_DATA_CLOCE)
                {
                    FigureDebugInfoManager.Instance.Reset();
                    break;
                }
                
                // Any other close clears the text, both state fields and the panel. This drops
                // this instance's own choice, so on the next frame getState falls back to the
                // static defaults.
                text_.text = null;
                currentState_ = DisplayDataType.DISPLAY_DATA_NOCE;
                defaultDisplayDataType_ = DisplayDataType.DISPLAY_DATA_NOCE;
                scrollGameObject_.SetActive(false);
                break;
            }
            default:
            {
                // The page rebuilds text_ from the figure model on every frame, and the panel is
                // kept visible.
                data_[currentState_].UpdateData(this, figureData_);
                scrollGameObject_.SetActive(true);
                break;
            }
        }
    }
    
    private DisplayDataType getState()
    {
        DisplayDataType state = DisplayDataType.DISPLAY_DATA_NOCE;

        // Each check passes only while state is still NOCE, so the first source that is set wins.
        // For example, with own choice NOCE, static HATE and player AI on a player figure, the
        // result is HATE. A player figure gets AI only when both earlier sources are NOCE.
        if(isSetiingState(state, defaultDisplayDataType_))
        {
            state = defaultDisplayDataType_;
        }
        if(isSetiingState(state, StaticDefaultDisplayDataType))
        {
            state = StaticDefaultDisplayDataType;
        }
        if(figureData_.IsPlayer && isSetiingState(state, StaticDefaultDisplayDataTypeByPlayer))
        {
            state = StaticDefaultDisplayDataTypeByPlayer;
        }

        return state;
    }

    /// <summary>
    /// True only when nothing has been picked yet and the candidate is a real choice.
    /// </summary>
    private bool isSetiingState(DisplayDataType setDisplay, DisplayDataType settingDiplay)
    {
        return setDisplay == DisplayDataType.DISPLAY_DATA_NOCE && settingDiplay != DisplayDataType.DISPLAY_DATA_NOCE;
    }

    /// <summary>
    /// CLOCE is the only view that has no page object.
    /// </summary>
    private bool isNotDataType(DisplayDataType dataType)
    {
        return dataType == DisplayDataType.DISPLAY_DATA_CLOCE;
    }

    /// <summary>
    /// SortedDictionary.Add throws on a key it already holds, so this must run once per instance;
    /// here it is called only from SetupSubscribe.
    /// </summary>
    private void addData()
    {
        data_.Add(DisplayDataType.DISPLAY_DATA_BASIC, new BasicData());
        data_.Add(DisplayDataType.DISPLAY_DATA_STATUS_PARAM, new StatusParamData());
        data_.Add(DisplayDataType.DISPLAY_DATA_ACTION, new ActionData());
        data_.Add(DisplayDataType.DISPLAY_DATA_MOVE, new MoveData());
        data_.Add(DisplayDataType.DISPLAY_DATA_ANIME, new AnimeData());
        data_.Add(DisplayDataType.DISPLAY_DATA_SEARCH, new SearchData());
        data_.Add(DisplayDataType.DISPLAY_DATA_HITBACK, new HitbackData());
        data_.Add(DisplayDataType.DISPLAY_DATA_SKILL_HIT, new SkillHitData());
        data_.Add(DisplayDataType.DISPLAY_DATA_HATE, new HateData());
        data_.Add(DisplayDataType.DISPLAY_DATA_NEIGHBORHOOD, new NeighborhoodData());
        data_.Add(DisplayDataType.DISPLAY_DATA_STATUS, new StatusData());
        data_.Add(DisplayDataType.DISPLAY_DATA_SPECIAL_GAUGE, new SpecialGaugeData());
        data_.Add(DisplayDataType.DISPLAY_DATA_OTHERS, new OtherData());
        data_.Add(DisplayDataType.DISPLAY_DATA_AI, new AiData());
        data_.Add(DisplayDataType.DISPLAY_DATA_INTERACTION, new InteractionContext());
        data_.Add(DisplayDataType.DISPLAY_DATA_CHANGE_PARAM, new ChangeParams());
    }

    /// <summary>
    /// 表示状態を変更する
    /// </summary>
    /// <param name="index">指定する状態</param>
    public void ChangeDisplayState(int index)
    {
        // index must be a view registered in addData, or CLOCE, because the lookup below uses it
        // directly and SortedDictionary's indexer throws on a missing key.
        var state = (DisplayDataType)index;


        // End runs only when a page was being drawn.
        if(currentState_ != DisplayDataType.DISPLAY_DATA_NOCE)
            data_[currentState_].End(this, figureData_);

        // Hidden before the new page's Init, so only pages that call ActiveButton show the
        // buttons.
        changeParamNextButton_.gameObject.SetActive(false);
        changeParamBackButton_.gameObject.SetActive(false);

        currentState_ = state;
        // Stored as this instance's own choice, which getState ranks above the statics. Update
        // restores the earlier value when the call came from the statics.
        defaultDisplayDataType_ = currentState_;
            

        // CLOCE has no page; the close itself is carried out by updateData on the next Update.
        if(isNotDataType(state))
            return;

        // Pages receive the view model so they can subscribe to its events.
        data_[currentState_].Init(this, figureViewModel_);

    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // An instance with its own choice keeps its page. Otherwise the panel is emptied and the
        // current view set to NOCE, so if a static default is set, the next Update sees a change
        // and runs that page's Init again.
        if(defaultDisplayDataType_ != DisplayDataType.DISPLAY_DATA_NOCE)return;

        text_.text = null;
        currentState_ = DisplayDataType.DISPLAY_DATA_NOCE;
        scrollGameObject_.SetActive(false);
    }

    /// <summary>
    /// 表示するメッセージの設定
    /// </summary>
    /// <param name="message">表示するメッセージ</param>
    public void SetMessage(string message, bool isNewLine = true, bool isStartMessage = false)
    {
        // An empty string adds nothing, not even a newline.
        if(message == "") return;

        // isStartMessage replaces the whole text, which is how pages begin each frame; otherwise
        // the message is appended. With the defaults, writing A and then B gives A, newline, B,
        // newline.
        if(isStartMessage)
        {
            text_.text = isNewLine ? message + "\n" : message;
        }
        else
        {
            text_.text += isNewLine ? message + "\n" : message;
        }
    }

    /// <summary>
    /// 表示するメッセージの設定（複数）
    /// </summary>
    /// <param name="messages">複数のメッセージ</param>
    public void SetMessage(string[] messages)
    {
        // A message equal to the last element is written without a newline and ends the loop; the
        // others get one. For [x, y] the text gains x, newline, y.
        foreach(var message in messages)
        {
            if(message == messages.LastOrDefault())
            {
                SetMessage(message, false, false);
                break;
            }

            SetMessage(message, true, false);
        }
    }

    /// <summary>
    /// 表示するメッセージの設定（複数）
    /// </summary>
    /// <param name="messageList">複数のメッセージ</param>
    public void SetMessage(List<string> messageList)
    {
        // Works as the array overload does.
        foreach(var message in messageList)
        {
            if(message == messageList.LastOrDefault())
            {
                SetMessage(message, false, false);
                break;
            }

            SetMessage(message, true, false);
        }
    }

    /// <summary>
    /// ボタンをアクティブにする
    /// </summary>
    /// <param name="maxIndex">Index最大値</param>
    public void ActiveButton(int maxIndex)
    {
        changeParamNextButton_.gameObject.SetActive(true);
        changeParamBackButton_.gameObject.SetActive(true);

        // Old listeners are removed first, so calling this again does not add more handlers and
        // the clamp uses the latest maxIndex.
        changeParamNextButton_.onClick.RemoveAllListeners();
        changeParamBackButton_.onClick.RemoveAllListeners();

        changeParamNextButton_.onClick.AddListener(() => {
            // PageIndex is shared by all pages. Clamping keeps it in 0..maxIndex: with maxIndex 4,
            // next at 4 stays 4 and back at 0 stays 0.
            PageIndex++;
            PageIndex = Mathf.Clamp(PageIndex, 0, maxIndex);
        });

        changeParamBackButton_.onClick.AddListener(() => {
            PageIndex--;
            PageIndex = Mathf.Clamp(PageIndex, 0, maxIndex);
        });
    }

    private static string colorMsg(bool active, string msg)
    {
        // Blue when active is true, red otherwise, as a TextMeshPro rich-text colour tag.
        string color = active ? "blue" : "red";
        return $"<color={color}>{msg}</color>";
    }

    private static string colorMsg(bool active, string msg, int frame)
    {
        // Same colouring, with the frame count inside the tag.
        string color = active ? "blue" : "red";
        return $"<color={color}>{msg}： Frame : {frame}</color>";
    }

    //===================================================================
    // クラス
    //===================================================================
    private class BasicData : FigureDebugInfoBase
    {
        /// <summary>
        /// Pages 0 to 4, one for each show method chosen in UpdateData.
        /// </summary>
        private const int MAX_INDEX = 4;

        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            figureDebugInfo.ActiveButton(MAX_INDEX);
        }
        
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            int index = figureDebugInfo.PageIndex;
            figureDebugInfo.SetMessage($"[基本情報{index}]", isStartMessage: true);

            switch(index)
            {
                case 0: showCommon(figureDebugInfo, figure); break;
                case 1: showStatus(figureDebugInfo, figure);break;
                case 2: showStatsData(figureDebugInfo, figure);break;
                case 3: showPartyMember(figureDebugInfo, figure);break;
                case 4: showAmulets(figureDebugInfo, figure);break;
            }
            
            figureDebugInfo.SetMessage("", false);
        }

        private void showCommon(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"{figure.TemplateId},{figure.Template.Name},{figure.Id}");
            figureDebugInfo.SetMessage($"パーティーID：{figure.PartyId}");
            figureDebugInfo.SetMessage($"所属：{figure.RegionType}");
        }

        private void showStatus(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"LP： {figure.Life} / {figure.MaxLife}");
            figureDebugInfo.SetMessage($"HP： {figure.HealthGauge.Value} / {figure.HealthGauge.MaxValue}");
            figureDebugInfo.SetMessage($"ST： {figure.StaminaGauge.Value} / {figure.StaminaGauge.MaxValue}");
            figureDebugInfo.SetMessage($"THS： {figure.ToughnessGauge.Value} / {figure.ToughnessGauge.MaxValue}");
            figureDebugInfo.SetMessage($"攻撃力：{figure.TotalAttack}");
            figureDebugInfo.SetMessage($"防御力：{figure.TotalDefense}");
            figureDebugInfo.SetMessage($"強靭値：{figure.TotalToughness}");
        }

        private void showStatsData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"体力：{figure.StatsData.Vigour}");
            figureDebugInfo.SetMessage($"筋力：{figure.StatsData.Strength}");
            figureDebugInfo.SetMessage($"敏捷：{figure.StatsData.Dexterity}");
            figureDebugInfo.SetMessage($"知力：{figure.StatsData.Intelligence}");
        }

        private void showPartyMember(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            var index = 0;
            // Members are numbered from 0 in the order the party enumerates them.
            foreach (var member in figure.Party.Members)
            {
                figureDebugInfo.SetMessage($"[{index++}] {member.Id}:{member.Template.Name}");
            }
        }

        private void showAmulets(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            foreach (IReadOnlyItemData amulet in figure.Inventory.Amulets)
            {
                figureDebugInfo.SetMessage($"[{amulet.Id}]{amulet.Template.Name}");
            }
        }
    }

    private class ActionData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage("[アクション情報]", isStartMessage: true);            
            // Each line is blue when its condition holds and shows the frame recorded for that
            // condition in DebugFrameInfo.
            figureDebugInfo.SetMessage(colorMsg(figure.Infight,          "戦闘状態か　　　",figure.DebugFrameInfo[FrameRecordType.Infight]));
            figureDebugInfo.SetMessage(colorMsg(figure.IsActionFrameOver,"アクション可能か", figure.DebugFrameInfo[FrameRecordType.Action]));
            figureDebugInfo.SetMessage(colorMsg(figure.IsActionRecoveryFrameOver,"移動可能か　　　",figure.DebugFrameInfo[FrameRecordType.ActionRecovery]));
            // Negated so the line is blue while the figure is not in hitback.
            figureDebugInfo.SetMessage(colorMsg(!figure.IsHitback,       "ヒットバック中　",figure.DebugFrameInfo[FrameRecordType.Hitback]));
            // Blue while the figure is not in performance; both the global and the self flags are
            // printed.
            figureDebugInfo.SetMessage(colorMsg(!figure.IsInPerformance, $"演出状態か： Global：{figure.IsInPerformance}, Self：{figure.IsInPerformanceSelf}"));
            
            var executedActionContext = figure.ExecutedActionContext;
            // A null or empty skill id is shown as asterisks.
            var executedActionText = string.IsNullOrEmpty(executedActionContext.ActionSkillId) ? "*****" : executedActionContext.ActionSkillId;
            figureDebugInfo.SetMessage($"実行済みアクション： {executedActionText}[{executedActionContext.Option.ActionWeight}]");
            
            var currentActionContext = figure.GetCurrentActionContext();
            var currentActionText = string.IsNullOrEmpty(currentActionContext.ActionSkillId) ? "*****" : currentActionContext.ActionSkillId;
            figureDebugInfo.SetMessage($"今のアクション： {currentActionText}[{currentActionContext.Option.ActionWeight}]");
            
            var nextActionContext = figure.NextActionContext;
            var nextActionText = string.IsNullOrEmpty(nextActionContext.ActionSkillId) ? "*****" : nextActionContext.ActionSkillId;
            figureDebugInfo.SetMessage($"次のアクション： {nextActionText}[{nextActionContext.Option.ActionWeight}]", false);
        }
    }

    private class MoveData : FigureDebugInfoBase
    {
        private FigureMover figureMover_;

        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            // Found on the root of this panel's hierarchy. ChangeDisplayState runs Init before
            // Update reaches the page's UpdateData, which reads it.
            figureMover_ = figureDebugInfo.transform.root.GetComponent<FigureMover>();
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            var moveVelocity = figure.MoveVelocity.ToUnity();
            var analogMoveSpeed = figure.AnalogMoveSpeed;
            var moveSpeed = figure.MoveSpeed;
            
            figureDebugInfo.SetMessage($"[移動情報]", isStartMessage: true);
            // Only x and z are shown, rounded half away from zero to 2 places, so 0.125 becomes
            // 0.13. The analog speed uses 3 places.
            figureDebugInfo.SetMessage($"移動加速： ({Math.Round(moveVelocity.x, 2, MidpointRounding.AwayFromZero)}, {Math.Round(moveVelocity.z, 2, MidpointRounding.AwayFromZero)})");
            figureDebugInfo.SetMessage($"移動速度： {Math.Round(analogMoveSpeed, 3, MidpointRounding.AwayFromZero)}");
            figureDebugInfo.SetMessage($"移動速度(キャラ速度)： {moveSpeed}");

            figureDebugInfo.SetMessage($"Velocity： {figureMover_.BeforeVelocity}");
            figureDebugInfo.SetMessage($"Gravity： {figureMover_.GravityAcceleration}");

            figureDebugInfo.SetMessage(colorMsg(figure.OnGround, $"接地： {figure.OnGround}"), false);
        }
    }

    private class AnimeData : FigureDebugInfoBase
    {
        private Animator animator_;
        private int baseLayerIndex_;
        private int upperBodyLayerIndex_;

        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            // The Animator and both layer indices are looked up once, each time the page is
            // chosen; the layer names must match the controller's.
            animator_ = figureDebugInfo.transform.root.GetComponent<Animator>();
            baseLayerIndex_ = animator_.GetLayerIndex("Base Layer");
            upperBodyLayerIndex_ = animator_.GetLayerIndex("UpperBodyLayer");
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {            
            // State names come from the panel's figure_ animator, while the transition checks
            // below use the Animator found in Init.
            CharacterAnimator charAnime = figureDebugInfo.figure_.CharaAnime;

            figureDebugInfo.SetMessage($"[アニメ情報]", isStartMessage: true);

            figureDebugInfo.SetMessage(colorMsg(charAnime.IsIdleFlag, $"IsIdle： {charAnime.IsIdleFlag}"));
            figureDebugInfo.SetMessage($"IdleState： {charAnime.IdleStateData.StateName}");
            figureDebugInfo.SetMessage($"UpperBodyState： {charAnime.UpperBodyStateData.StateName}");
            figureDebugInfo.SetMessage($"PoseState： {charAnime.PoseStateData.FullStateName}");
            figureDebugInfo.SetMessage($"OverrideIdleState： {charAnime.OverrideIdleStateData.FullStateName}");
            figureDebugInfo.SetMessage($"アニメ名： {charAnime.LastPlayStateData.FullStateName}");
            
            figureDebugInfo.SetMessage(colorMsg(charAnime.CurrentStateFinished, $"再生終了(Base)： {charAnime.CurrentStateFinished}"));
            figureDebugInfo.SetMessage(colorMsg(charAnime.UpperBodyStateFinished, $"再生終了(UpperBody)： {charAnime.UpperBodyStateFinished}"));

            var isInTransitionBase = animator_.IsInTransition(baseLayerIndex_);
            var isInTransitionUpper = animator_.IsInTransition(upperBodyLayerIndex_);
            figureDebugInfo.SetMessage(colorMsg(isInTransitionBase,  $"遷移(Base)： {isInTransitionBase}"));
            figureDebugInfo.SetMessage(colorMsg(isInTransitionUpper, $"遷移(UpperBody)： {isInTransitionUpper}"));

            figureDebugInfo.SetMessage($"[エモート]");
            figureDebugInfo.SetMessage($"アニメ名： {charAnime.Ex.LastPlayEmoteStateData.FullStateName}");
            figureDebugInfo.SetMessage(colorMsg(charAnime.Ex.IsPlayingEmote, $"再生中： {charAnime.Ex.IsPlayingEmote}"), false);
        }
    }

    private class SearchData : FigureDebugInfoBase
    {
        private bool receiveAlertSignalFlag_;
        
        private CancellationTokenSource onAlertSignalCts_;
        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            // Each alert cancels the previous timer before starting a new one, so the flag stays
            // true until one second after the latest alert.
            figureViewModel.OnAlertSignal.Subscribe((res) => {
                onAlertSignalCts_?.Cancel();
                onAlertSignalCts_ = new CancellationTokenSource();
                
                receiveAlertSignal(onAlertSignalCts_.Token).Forget();
            }).AddTo(figureDebugInfo.gameObject);
        }

        private async UniTaskVoid receiveAlertSignal(CancellationToken cancelToken)
        {
            receiveAlertSignalFlag_ = true;
            // A newer alert cancels this 1000 ms delay, so the line that clears the flag is
            // skipped and the newer task keeps the flag true.
            await UniTask.Delay(1000, cancellationToken: cancelToken);
            receiveAlertSignalFlag_ = false;
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"[索敵情報]", isStartMessage: true);
            
            // The colours are the reverse of colorMsg: red while an alert was received recently.
            var receiveMsg = receiveAlertSignalFlag_ ? "red" : "blue";
            figureDebugInfo.SetMessage($"警告受信状況： <color={receiveMsg}>{receiveAlertSignalFlag_}</color>");
            
            figureDebugInfo.SetMessage($"警告範囲： {figure.Template.SearchInfo.AlertRangeWhenInfight}");
            figureDebugInfo.SetMessage($"警告受信範囲： {figure.Template.SearchInfo.AlertReceiveRange}");
            figureDebugInfo.SetMessage($"索敵範囲： {figure.SearchInfo.Range}");
            figureDebugInfo.SetMessage($"索敵角度： {figure.SearchInfo.Angle}");
            
            // Distance from the start position to the current position, rounded to 2 places.
            var spaceFromTerritory = figure.StartPosition.Distance(figure.Position);
            figureDebugInfo.SetMessage($"縄張りからの距離： {Math.Round(spaceFromTerritory, 2, MidpointRounding.AwayFromZero)}", false);
        }
    }

    private class HitbackData : FigureDebugInfoBase
    {
        private HitbackEventResponse lastHitbackEventResponse_;
        
        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            // Only the latest hitback event is kept, and it stays on screen until a new one
            // arrives.
            figureViewModel.OnHitbackEvent.Subscribe(res => lastHitbackEventResponse_ = res).AddTo(figureDebugInfo.gameObject);
        }
        
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"[ヒットバック情報]", isStartMessage: true);

            // The none text is shown when no event has arrived or the event has no hitback info
            // id.
            if((lastHitbackEventResponse_ == null) || lastHitbackEventResponse_.HitbackInfoId.IsNullOrEmpty())
            {
                figureDebugInfo.SetMessage($"無し");
            }
            else
            {
                figureDebugInfo.SetMessage($"Level： {lastHitbackEventResponse_.HitbackLevel}");
                figureDebugInfo.SetMessage($"方向： {lastHitbackEventResponse_.Dir}");
                figureDebugInfo.SetMessage($"-----");

                var hitbackInfo = lastHitbackEventResponse_.HitbackInfo;
                figureDebugInfo.SetMessage($"アクションキャンセル： {hitbackInfo.ActionCancel}");
                figureDebugInfo.SetMessage($"相手に向く： {hitbackInfo.LookAtTarget}");
                figureDebugInfo.SetMessage($"死亡時有効： {hitbackInfo.ActiveEvenWhenDeath}");
                figureDebugInfo.SetMessage($"無敵有効： {hitbackInfo.UnmoveInvincible}");
                figureDebugInfo.SetMessage($"-----");
                figureDebugInfo.SetMessage($"水平移動： {hitbackInfo.MoveHorizontalDist} [{hitbackInfo.MoveHorizontalFrame} f]");
                figureDebugInfo.SetMessage($"水平イージング： {hitbackInfo.MoveHorizontalEase}");
                figureDebugInfo.SetMessage($"垂直移動： {hitbackInfo.MoveVerticalDist} [{hitbackInfo.MoveVerticalFrame} f]", false);
            }
        }
    }

    private class SkillHitData : FigureDebugInfoBase
    {
        private const int MAX_INDEX = 2;
        private DamageResponse lastDamageResponse_;
        private BeSkillHitResponse lastBeSkillHitResponse_;
        
        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            // The global skill-hit stream is filtered to events with a valid figure id equal to
            // this figure's, so hits on other figures do not replace the stored one.
            Quabetro.Middleware.GameMaster.FigureAll.OnBeSkillHit
                .Where(res => res.ValidFigureId && figureViewModel.Figure.IsSameFigureId(res.FigureId))
                .Subscribe(res => lastBeSkillHitResponse_ = res)
                .AddTo(figureDebugInfo.gameObject);

            figureViewModel.OnReceiveDamage.Subscribe(res => lastDamageResponse_ = res).AddTo(figureDebugInfo.gameObject);

            // Pages 0 to 2.
            figureDebugInfo.ActiveButton(MAX_INDEX);
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            int index = figureDebugInfo.PageIndex;
            
            figureDebugInfo.SetMessage($"[スキルヒット情報{index}]", isStartMessage: true);

            // Page 0 shows the last skill hit and page 2 the last damage; any other index writes
            // only the header.
            switch(index)
            {
                case 0: showBeSkillHit(figureDebugInfo, figure); break;
                case 2: showDamage(figureDebugInfo, figure); break;
            }

            figureDebugInfo.SetMessage("", false);
        }

        private void showBeSkillHit(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            if(lastBeSkillHitResponse_ == null)
            {
                figureDebugInfo.SetMessage($"無し");
            }
            else
            {
                var attackerName = "None";
                // The attacker is shown as None when the skill context has no valid owner figure.
                if(lastBeSkillHitResponse_.SkillContext.ValidOwnerFigure)
                {
                    var owner = lastBeSkillHitResponse_.SkillContext.OwnerFigure;
                    attackerName = $"[{owner.Id}]{owner.Template.Name}";
                }

                figureDebugInfo.SetMessage($"攻撃者： {attackerName}");
                figureDebugInfo.SetMessage($"アクションスキルID： {lastBeSkillHitResponse_.SkillContext.ActionSkillId}");
                figureDebugInfo.SetMessage($"部位： {lastBeSkillHitResponse_.HitParts}");
            }
        }

        private void showDamage(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            if(lastDamageResponse_ == null)
            {
                figureDebugInfo.SetMessage($"無し");
            }
            else
            {
                figureDebugInfo.SetMessage($"瀕死： {figure.IsDying}");
                // The figure that dealt the damage is looked up by its owner figure id when the
                // page is drawn.
                figureDebugInfo.SetMessage($"与ダメ者： {ReadField.GetFigure(lastDamageResponse_.OwnerFigureId).LogName}");
                figureDebugInfo.SetMessage($"Damage： {lastDamageResponse_.Damage}");
                figureDebugInfo.SetMessage($"DamageType： {lastDamageResponse_.DamageType}");
                figureDebugInfo.SetMessage($"Rep： {damageRepText(lastDamageResponse_.DamageRep)}");
            }
        }

        /// <summary>
        /// Kinds not listed here get the unregistered label.
        /// </summary>
        private string damageRepText(DamageResponse.Types.DamageRepType rep)
        {
            switch(rep)
            {
                case DamageResponse.Types.DamageRepType.NoneDamageRep:  return "無し";
                case DamageResponse.Types.DamageRepType.Damaged:        return "ダメージ";
                case DamageResponse.Types.DamageRepType.Blocked:        return "ブロック";
                default:                                                return "未登録";
            }
        }
    }

    private class StatusParamData : FigureDebugInfoBase
    {        
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            figureDebugInfo.SetMessage($"[ステータス情報]", isStartMessage: true);

            // Each base parameter line is written with its own newline.
            foreach (var param in figure.DebugBaseParam)
            {
                figureDebugInfo.SetMessage(param);
            }
        }
    }

    private class HateData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            // The header is written even when there are no lines. The lines go through the array
            // overload.
            var texts = figure.DebugHateTexts.ToArray();
            figureDebugInfo.SetMessage($"[ヘイト情報]", isStartMessage: true);
            if(!(texts.Length > 0))return;
            figureDebugInfo.SetMessage(texts);
        }
    }

    private class NeighborhoodData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            // Same pattern as the hate page, using the List overload.
            var around = figure.DebugAroundFigureTexts;
            figureDebugInfo.SetMessage($"[周辺情報]", isStartMessage: true);
            if(!(around.Count > 0))return;
            figureDebugInfo.SetMessage(around);
        }
    }

    private class StatusData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            // Unlike the array overload, each line here gets a trailing newline.
            var texts = figure.DebugStatusTexts.ToArray();
            figureDebugInfo.SetMessage("[状態情報]", isStartMessage: true);
            if(texts.Length == 0)return;

            foreach(var text in texts)
            {
                figureDebugInfo.SetMessage(text);
            }
        }
    }

    private class SpecialGaugeData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            // Same pattern as the hate page.
            var texts = figure.DebugPointGaugeTexts.ToArray();
            figureDebugInfo.SetMessage($"[特殊ゲージ]", isStartMessage: true);
            if(!(texts.Length > 0))return;
            figureDebugInfo.SetMessage(texts);
        }
    }

    private class OtherData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            var mapEventKey = figure.MapEventKey;
            figureDebugInfo.SetMessage($"[その他]", isStartMessage: true);
            // Only the first cooldown slot is shown; it is given the current game frame to work
            // out the frames remaining.
            figureDebugInfo.SetMessage($"クールタイム：{figure.CooldownSlot.Slots.ElementAt(0).RemainingFrame(Quabetro.Middleware.GameMaster.Frame)}");
            
            figureDebugInfo.SetMessage($"マップイベントキー：" + mapEventKey);
            figureDebugInfo.SetMessage($"[インタラクション情報]\n" + figure.DebugInteractionContext, false);
        }
    }

    private class AiData : FigureDebugInfoBase
    {
        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            // The header is always written; the target lines appear only while the figure is
            // targeting.
            figureDebugInfo.SetMessage("[ターゲット情報]", true, true);
            
            if(!figure.IsTargeting)return;

            figureDebugInfo.SetMessage($"名前　　　　　　　：" + figure.TargetFigure.Template.Name);
            figureDebugInfo.SetMessage($"ID　　　　　　　  ：{figure.TargetFigure.Id}");
            // The distance is the length of the position difference, rounded half away from zero
            // to one place.
            figureDebugInfo.SetMessage($"距離　　　　　　　：{Math.Round((figure.Position - figure.TargetFigure.Position).Magnitude, 1, MidpointRounding.AwayFromZero)}");
            figureDebugInfo.SetMessage($"方向　　　　　　　：{figure.TargetDirection}");
            figureDebugInfo.SetMessage($"ターゲット継続秒数：{figure.TargetGauge.Value}");
            figureDebugInfo.SetMessage($"モードの継続時間　：{figure.PlanGauge.RemainingFrameToZero}", false);
        }
    }

    private class InteractionContext : FigureDebugInfoBase
    {
        /// <summary>
        /// Set by the interaction event and cleared once drawn. The text is rewritten once per
        /// event and is otherwise left as it was.
        /// </summary>
        private bool needsUpdate_;
        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            figureViewModel.OnUpdateInteraction.Subscribe(_ => needsUpdate_ = true).AddTo(figureDebugInfo.gameObject);
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            if(!needsUpdate_)return;

            needsUpdate_ = false;
            figureDebugInfo.SetMessage("[インタラクション情報]", isStartMessage: true);
            figureDebugInfo.SetMessage(figure.DebugInteractionContext);
        }
    }

    private class ChangeParams : FigureDebugInfoBase
    {
        /// <summary>
        /// One category per page. Init enables pages 0 to Count - 1, which is 0 to 5.
        /// </summary>
        private List<string> list_ = new List<string>()
        {
            "基本",
            "攻撃力",
            "防御力",
            "攻撃力ダメージ",
            "被ダメージ",
            "その他",
        };
        /// <summary>
        /// Rebuilt on every frame: UpdateData fills it and then clears it, so Add never meets a key
        /// that is already there.
        /// </summary>
        private Dictionary<int, List<string>> changePrams_ = new Dictionary<int, List<string>>();
        public void Init(FigureDebugInfo figureDebugInfo, IFigureViewModel figureViewModel)
        {
            figureDebugInfo.ActiveButton(list_.Count - 1);
        }

        public void UpdateData(FigureDebugInfo figureDebugInfo, IReadOnlyFigureModel figure)
        {
            var index = 0;
            foreach(var l in list_)
            {
                // Keys follow list_ order, so key 1 holds the text for the second category.
                changePrams_.Add(index++, figure.DebugChangeParamText(l));
            }

            int pageIndex = figureDebugInfo.PageIndex;
            figureDebugInfo.SetMessage("[ChangeParams情報]", isStartMessage: true);
            
            // Only the current page's lines are written, through the List overload.
            figureDebugInfo.SetMessage(changePrams_[pageIndex]);
            
            changePrams_.Clear();
        }
    }
}
