/*
 * A screen-edge indicator overlay for player party members. Awake moves the canvas to the scene
 * root, fits it to the screen and subscribes to figure creation, leave and ambient events.
 * Creation waits one second, builds an indicator through uiController_ and records it by figure
 * id. Leaving, or one of three ambient events, removes indicators from the controller and destroys
 * them.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;
using Ui.UiMediator.UiSetting;
using Quabetro.Middleware;
using StandardAssets.Vendor.OffScreenTargetIndicator;
using TimeSpan = System.TimeSpan;
using Command;

[RequireComponent(typeof(Canvas))]
public class TargetIndicatorView :
    MonoBehaviourEx, IMediatorSettingMember
{
    [Inject]
    private GameBoard gameBoard_;

    [Header("アイコンの画像アトラス")]
    [SerializeField]
    private SpriteAtlas spriteAtlas_;

    [Header("画面外制御コンポーネント")]
    [SerializeField]
    private UIController uiController_;

    [Header("Canvas のサイズを決めるもの")]
    [SerializeField]
    private CanvasScaler canvasScaler_;

    private Dictionary<int, TargetIndicator> targetIndicators_ =
        new Dictionary<int, TargetIndicator>();

    protected new void Awake()
    {
        // Detaching to the scene root stops the canvas from following its former parent.
        transform.SetParent(null);
        transform.SetSiblingIndex(transform.root.childCount);

        GetComponent<Canvas>().sortingOrder = 1;
        FittingScreen();

        // Icons are made only after the game has started, and only for the player's party members.
        GameMaster.GameBoard.OnCreateCharacter
            .Where(v =>
                   GameMaster.Instance.GameStarted &&
                   GameMaster.Player.Party.HasPartyMember(v.FigureId))
            .Subscribe(v => createIcon(v).Forget())
            .AddTo(gameObject);

        GameMaster.FigureAll.OnLeaveFromWorld
            .Subscribe(onLeaveFromWorld)
            .AddTo(gameObject);
        
        GameMaster.Instance.OnAmbientEventNotice
            .Subscribe(onAmbientEventNotice)
            .AddTo(gameObject);

        uiController_.MainCamera = Camera.main;
    }

    private void onAmbientEventNotice(AmbientEventType type)
    {
        switch (type)
        {
            case AmbientEventType.OnDeathElite:
            case AmbientEventType.OnReleased:
            case AmbientEventType.OffReleased:
                // This removes every recorded indicator. removeIndicator only reads the
                // dictionary, so iterating it here is unaffected.
                foreach (var t in targetIndicators_)
                {
                    removeIndicator(t.Key);
                }

                break;                    
        }
    }

    private void onLeaveFromWorld(LeaveFromWorldResponse res) =>
        removeIndicator(res.FigureId);

    public void FittingScreen()
    {
        // The reference resolution is set to the current screen size. FittingScreen is public so
        // it can be called again after a resize.
        canvasScaler_.referenceResolution = new Vector2(Screen.width, Screen.height);
        uiController_.ResizeIndicators();
    }

    private async UniTaskVoid createIcon(CreateFigureResponse res)
    {
        // The figure is looked up one second later. If it is gone by then, no indicator is made.
        await UniTask.Delay(TimeSpan.FromSeconds(1d));
        if (gameBoard_.TryGetFigure(res.FigureId, out var figure))
        {
            var sprite    = spriteAtlas_.GetSpriteSafe(figure.Template.Avatar.Icon);
            var indicator = uiController_.AddTargetIndicator(figure.Transform.gameObject, sprite);

            indicator.GetComponent<TargetIndicatorAnimator>().Initialize(res.FigureId);

            // A repeat creation for the same id overwrites the stored indicator.
            targetIndicators_[res.FigureId] = indicator;
        }
    }

    private void removeIndicator(int figureId)
    {
        // The dictionary entry is kept, so a later call for the same id can find an already
        // destroyed indicator. Unity's Equals(null) reports destroyed objects as null, which skips
        // Destroy in that case.
        if (targetIndicators_.TryGetValue(figureId, out var target))
        {
            uiController_.targetIndicators.Remove(target);

            if (!target.Equals(null) && !target.gameObject.Equals(null))
            {
                target.gameObject.Destroy();
            }
        }
    }

    /// <inheritdoc/>
    public UiMediatorControlTarget MediatorControlTarget { get; set; }

    /// <inheritdoc/>
    public Transform GetSelfTransform()
    {
        return transform;
    }
}
