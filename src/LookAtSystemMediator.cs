/*
 * Owns a figure's look-at system and connects it to the figure, the game board and a list of extra
 * rules. Init fills the serialized setting with the user object, an idle check and a lookup from
 * figure id to transform. It then builds the system through the factory and subscribes to weight
 * and idle changes. Last, it adds an automatic party-member rule where needed and sets up every
 * rule in the list. GetBeenLookedTransform gives other figures the point to look at on this one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UniRx;
using Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem;
using Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem.AdditionRule;
using Views.FigureResponseHandler.FigureIk.LookAt.Rule;
using Quabetro.Middleware;

/// <summary>
/// 注目システムを仲介するコンポーネント
/// </summary>
[DisallowMultipleComponent]
public class LookAtSystemMediator : MonoBehaviour
{
    /// <summary>
    /// 注目システムの設定
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("設定")]
    [NaughtyAttributes.DeepNaughty]
    private LookAtSystemSetting setting_;

    /// <summary>
    /// アイドル状態か
    /// </summary>
    [NaughtyAttributes.ShowNativeProperty]
    private bool IsIdle => setting_.IsIdleStateFunc?.Invoke() ?? false;

    /// <summary>
    /// Idle状態の変化を通知する
    /// </summary>
    private IObservable<bool> onIsIdleChange_ =>  this.ObserveEveryValueChanged(s => s.IsIdle);

    /// <summary>
    /// 追加ルールのリスト
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("追加ルールのリスト")]
    private List<BaseAdditionRule> additionRuleList_ = null;

    /// <summary>
    /// 注目システムの制御クラス
    /// </summary>
    private LookAtSystem lookAtSystem_ = null;
    /// <summary>
    /// Null until Init runs.
    /// </summary>
    public LookAtSystem LookAtSystem => lookAtSystem_;

    /// <summary>
    /// 注目された時の座標
    /// </summary>
    private BeenLookedPoint beenLookedPoint_ = null;

    /// <summary>
    /// 表示される weight割合
    /// </summary>
    [SerializeField, ProgressBar("Weight", 1f, EColor.White)]
    private float displayWeight_ = 0f;

    /// <summary>
    /// 現在の注目ステータス
    /// </summary>
    [NaughtyAttributes.ShowNonSerializedField]
    private string CurrentLookAtRule = string.Empty;

    /// <summary>
    /// Debugモードか
    /// </summary>
    private bool isDebugMode_ = false;

    /// <summary>
    /// デバッグ用の注目システムのターゲット
    /// </summary>
    [SerializeField]
    [NaughtyAttributes.Label("注目ターゲット")]
    [NaughtyAttributes.ShowIf(nameof(isDebugMode_))]
    private Transform debugLookTarget_ = null;

    private void updateDisplayWeight(float value)
    {
        // Mirrors the system's current look-at weight for display in the inspector.
        displayWeight_ = value;
    }

    /// <summary>
    /// 初期化をする
    /// </summary>
    /// <param name="user"></param>
    /// <param name="figure"></param>
    /// <param name="gameBoard"></param>
    public void Init(GameObject user, IReadOnlyFigure figure = null, GameBoard gameBoard = null)
    {
        // Both later arguments are optional. Without a figure the idle check stays unset and
        // IsIdle reads false. Without a game board, figure ids cannot be resolved and no addition
        // rules are set up.
        setting_.User = user;

        if (figure != null)
        {
            setting_.IsIdleStateFunc = () => figure.CharaAnime.IsIdleFlag && figure.Data.CanMoving;
        }

        if (gameBoard != null)
        {
            setting_.GetFigureTransformFunc = getFigureTransformFunc(gameBoard);
        }

        // The been-looked point is optional; if the component is missing the field stays null and
        // GetBeenLookedTransform falls back to the user's transform.
        user.TryGetComponent(out beenLookedPoint_);
        // All setting fields are filled before the factory receives the setting here.
        lookAtSystem_ = LookAtSystemFactory.GetLookAtSystem(setting_);

        // ObserveEveryValueChanged checks once per frame and emits the first value on subscribe,
        // so the display weight is set at once and then follows changes.
        lookAtSystem_ 
            .ObserveEveryValueChanged(v => v.CurrentLookAtWeight)
            .Subscribe(updateDisplayWeight)
            .AddTo(gameObject);

        // Every change of idle state, in either direction, makes the system recompute its actual
        // aim; the first emission also causes one recompute right after Init.
        onIsIdleChange_
            .Subscribe(_ => lookAtSystem_.UpdateActualAim())
            .AddTo(gameObject);

        setAdditionRule(figure, gameBoard);
    }

    /// <summary>
    /// id から Transform を取得する
    /// </summary>
    /// <returns></returns>
    private Func<int, Transform> getFigureTransformFunc(GameBoard gameBoard)
        => id 
            => {
                // The lookup runs at call time, so figures placed on the board after Init are
                // found. An unknown id gives null, and a figure with a BeenLookedPoint is looked
                // at through that point instead of its root.
                if (gameBoard.TryGetFigure(id, out var figure))
                {
                    if (figure.Transform.TryGetComponent(out BeenLookedPoint beenLookedPoint))
                    {
                        return beenLookedPoint.GetBeenLookedTransform();
                    }

                    return figure.Transform;
                }

                return null;
            };

    /// <summary>
    /// 追加ルールの設定
    /// </summary>
    /// <param name="figure"></param>
    /// <param name="gameBoard"></param>
    private void setAdditionRule(IReadOnlyFigure figure, GameBoard gameBoard)
    {
        if (gameBoard == null || figure == null) return;

        // The player's transform is read only once, here; if the player is not on the board, the
        // rules receive null.
        Transform playerTransform = null;
        if (gameBoard.TryGetFigure(GameMaster.Player.Figure.Id, out var player))
        { 
            playerTransform = player.Transform.TryGetComponent<BeenLookedPoint>(out var playerBeenLookedPoint) 
                ? playerBeenLookedPoint.GetBeenLookedTransform() 
                : player.Transform;
        }

        var ruleAttachInfo = new BaseAdditionRule.Info
        {
            LookAtSystem = lookAtSystem_,
            FigureData = figure.Data,
            PlayerTransform = playerTransform,
        };

        // Autoだったら追加ルールを Autoで追加する。
        autoAttachRule(figure);

        // The automatic rule is added before this loop, so it is set up together with the
        // serialized ones.
        foreach (BaseAdditionRule rule in additionRuleList_)
        {
            rule.SetUp(ruleAttachInfo);
        }
    }

    /// <summary>
    /// Auto追加設定のルールを追加する。
    /// </summary>
    private void autoAttachRule(IReadOnlyFigure figure)
    {
        // Only members of the player's party who are not the player get the automatic rule.
        if (!figure.Data.Party.ContainsPlayer || figure.Data.IsPlayer) return;

        // If a rule of that type is already in the list, no second one is added.
        if (!additionRuleList_.Any(r => r is PartyMemberLookAySystemAddition))
        {
            var partyMemberAddition = gameObject.AddComponentSingle<PartyMemberLookAySystemAddition>();
            additionRuleList_.Add(partyMemberAddition);
        }
    }

    private void Update()
    {
        if (lookAtSystem_ != null)
        {
            // Updated every frame for display in the inspector.
            CurrentLookAtRule = lookAtSystem_.CurrentRuleType.ToString();
        }
    }

    /// <summary>
    /// 注目された時の座標を取得する
    /// </summary>
    /// <returns></returns>
    public Transform GetBeenLookedTransform()
    {
        if (beenLookedPoint_ != null)
        {
            return beenLookedPoint_.GetBeenLookedTransform();
        }
        // Uses the user set in Init.
        return setting_.User.transform;
    }


    [ContextMenu("Debug Panel")]
    private void showDebugPanel()
    {
        // Shows the debug target field and the two debug buttons in the inspector.
        isDebugMode_ = true;
    }

    [NaughtyAttributes.Button("注目ターゲットを見る")]
    [NaughtyAttributes.ShowIf(nameof(isDebugMode_))]
    private void debugLookAt() => lookAtSystem_.SetHighPriorityLookAtAim(debugLookTarget_);

    [NaughtyAttributes.Button("注目しない")]
    [NaughtyAttributes.ShowIf(nameof(isDebugMode_))]
    private void debugCancelLookAt() => lookAtSystem_.RemoveHighPriorityLookAtAim();
}
