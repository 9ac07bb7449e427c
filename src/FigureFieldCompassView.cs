/*
 * Points a compass arc from the player's figure toward the figure a boss is targeting, and drives
 * a red blink and a heartbeat sound from that figure's health. Only the player's view subscribes.
 * A boss target update sets or clears target_, damage to the target picks the heartbeat level and
 * may start the blink loop, and death clears target_. Update turns the view each frame, decides
 * whether the arc shows, ends the blink above half health and sends heartbeat changes to the audio
 * system. The blink loop and Update share blinkGeneration_, and bumping it ends the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Cysharp.Threading.Tasks;
using Game;
using Quabetro.Middleware;

public class FigureFieldCompassView : FigureCommandResponseHandler
{
    public GameObject Arc;
    public CanvasGroup RedEffectCanvasGroup;

    /// <summary>
    /// The figure the boss is aiming at, kept only while it passes the IsMarcille check; null means
    /// no rotation, no blink and a stopped heartbeat.
    /// </summary>
    IReadOnlyFigure target_;
    /// <summary>
    /// Id of the boss whose latest target update set the compass, read through enemyTarget_ for the
    /// heartbeat distance check.
    /// </summary>
    int enemyTargetId_;
    /// <summary>
    /// Changing this value ends any running blink loop started with an older value.
    /// </summary>
    int blinkGeneration_;
    /// <summary>
    /// Looked up from the field on every access rather than stored.
    /// </summary>
    IReadOnlyFigureModel enemyTarget_ => GameMaster.ReadField.GetFigure(enemyTargetId_);

    /// <summary>
    /// Heartbeat level requested by damage handling; Update compares it with
    /// currentHeartBeatState_, the level last sent to the audio system.
    /// </summary>
    HeartBeat heartBeatState_;
    HeartBeat currentHeartBeatState_;
    enum HeartBeat
    {
        Stop,
        HeartBeat,
        FastHeartBeat,
    }
    RectTransform rectTransform_;

    [SerializeField]
    private RectTransform redEffectRectTransform_;

    [SerializeField]
    private RectTransform iconRectTransform_;
    /// <summary>
    /// Arc and red effect start hidden until a boss target update sets a target; the RectTransform
    /// is cached for the per-frame rotation.
    /// </summary>
    void Awake()
    {
        Arc.gameObject.SetActive( false );
        rectTransform_ = transform as RectTransform;
        RedEffectCanvasGroup.alpha = 0;
    }

    //---------------------------------------------------------------------------
    /**
    *  購読
    */
    //---------------------------------------------------------------------------
    public override void SetupSubscribe()
    {
        // Views of non-player figures never subscribe, so their target_ stays null.
        if( !figureData_.IsPlayer ) return;

        GameMaster.FigureAll.OnUpdateTarget
            .Subscribe( doUpdateTarget )
            .AddTo( gameObject );

        // A dead target is dropped, and on the next Update that stops the heartbeat and ends the
        // blink loop.
        GameMaster.FigureAll.OnDeath
            .Where( res => matchTarget( res.FigureId ) )
            .Subscribe( _ => target_ = null )
            .AddTo( gameObject );

        // The filter also keeps doDamage from reading a null target_.
        GameMaster.FigureAll.OnDamage
            .Where( res => matchTarget( res.FigureId ) )
            .Subscribe( doDamage )
            .AddTo( gameObject );
    }

     bool matchTarget( int id )
    {
        return target_ != null && target_.Data.IsSameFigureId( id );
    }

    /// <summary>
    /// Example: a health ratio of 0.2 requests FastHeartBeat, 0.4 requests HeartBeat and a fresh
    /// blink loop, and 0.6 leaves the requested level unchanged.
    /// </summary>
    void doDamage( Command.DamageResponse res )
    {
        if( target_.Data.HealthGauge.ValueRatio <= 0.25f )
        {
            heartBeatState_ = HeartBeat.FastHeartBeat;
        }
        else if( target_.Data.HealthGauge.ValueRatio <= 0.5f )
        {
            heartBeatState_ = HeartBeat.HeartBeat;
            // Each damage in the 25% to 50% band restarts the blink loop, ending any earlier one.
            blinkingAlpha( 8, 8, RedEffectCanvasGroup ).Forget();
        }
    }

    void doUpdateTarget( Command.UpdateTargetResponse res )
    {
        // res.FigureId is the figure whose target changed; updates from figures that are not
        // bosses leave the compass alone.
        var boss = GameMaster.ReadField.GetFigure( res.FigureId );
        if( boss.IsBoss )
        {
            // Ends any blink loop from the previous target before the new one is set up.
            blinkGeneration_++;
            enemyTargetId_ = res.FigureId;

            IReadOnlyFigure target;
            if( gameBoard_.TryGetFigure( res.TargetFigureId, out target ) &&
                // ターゲットがマルシェかどうか
                target.Data.TemplateId.IsMarcille()
            )
            {
                // アークを表示
                target_ = target;
                Arc.SetActiveEx( true );

                // The red effect is fully shown at once; the blink loop later switches it between
                // 1 and 0.2.
                RedEffectCanvasGroup.alpha = 1;
            }
            else
            {
                Arc.SetActiveEx( false );

                // マルシェを含んだターゲット以外は消去
                target_ = null;

                // Only the requested level changes here; Update sends the stop to the audio
                // system.
                heartBeatState_ = HeartBeat.Stop;
            }
        }
    }
    void Update()
    {
        var shouldStopHeartBeat = false;
        // Bumping the generation every frame while there is no target or it is above half health
        // keeps any blink loop from outliving a heal or a target loss.
        if( target_ == null || target_.Data.HealthGauge.ValueRatio > 0.5f )
        {
            blinkGeneration_++;
        }
        if( target_ != null )
        {
            // The whole view turns to face the target, and the icon and red effect get the
            // opposite rotation so they stay upright on screen.
            var angle = getAngleToTarget();
            rectTransform_.localEulerAngles = new Vector3( 0, 0, angle );

            // リメマはストーク中を強制的に逆回転させる
            {
                var effectRectTransform = redEffectRectTransform_;
                var iconRectTransform = iconRectTransform_;

                var eulerAngles = new Vector3( 0, 0, -angle );
                iconRectTransform.localEulerAngles = eulerAngles;
                effectRectTransform.localEulerAngles = eulerAngles;
            }

            bool isActive;

            // The arc shows only while the target is farther than 12 units from the player figure
            // and no collabo session owned by the player is active.
            isActive = !target_.Data.WithinDistance( figureData_.Position, 12f );
            isActive &= !GameMaster.ReadField.IsCollaboSessionActiveByOwner( figureData_.Id );
            Arc.SetActiveEx( isActive );

            // リメマの攻撃対象(エネミーのターゲット)が一定範囲にいるときは鼓動を止める
            if( enemyTarget_.WithinDistance( target_.Data.Position, 15f ) )
            {
            }
            else
            {
                // The heartbeat is kept only while the boss is within 15 units of its target;
                // farther away it is forced to stop, whatever level damage requested.
                shouldStopHeartBeat = true;
            }
        }
        else
        {
            shouldStopHeartBeat = true;
        }

        // Audio is called when the requested level differs from the one last applied, or when a
        // stop is needed while a beat plays. Example: requested FastHeartBeat, applied HeartBeat
        // and the boss in range plays the fast beat once and records it.
        if( heartBeatState_ != currentHeartBeatState_ ||
            ( shouldStopHeartBeat && currentHeartBeatState_ != HeartBeat.Stop ) )
        {
            currentHeartBeatState_ = shouldStopHeartBeat ? HeartBeat.Stop : heartBeatState_;
            switch( currentHeartBeatState_ )
            {
            case HeartBeat.Stop:
                AudioSystem.Instance.StopHeartBeat();
                break;
            case HeartBeat.HeartBeat:
                AudioSystem.Instance.PlayHeartBeat( AudioSystem.HeartBeatType.Normal );
                break;
            case HeartBeat.FastHeartBeat:
                AudioSystem.Instance.PlayHeartBeat( AudioSystem.HeartBeatType.Fast );
                break;
            }
        }
    }

    /// <summary>
    /// Switches the canvas group alpha until blinkGeneration_ moves past the value taken at start,
    /// or the view is destroyed. With 8 and 8 frames, alpha goes to 1 after 8 frames and back to
    /// 0.2 after 8 more, a 16-frame cycle. A loop ended during a wait writes nothing more, so the
    /// last alpha it wrote stays.
    /// </summary>
    private async UniTaskVoid blinkingAlpha(int delayFrame,int activeFrame,CanvasGroup canvasGroup)
    {
        var cts = this.GetCancellationTokenOnDestroy();
        // Taking a new generation ends any earlier loop, so only the newest loop keeps writing the
        // alpha.
        var generation = ++blinkGeneration_;
        while (generation == blinkGeneration_)
        {
            await UniTask.DelayFrame(delayFrame,cancellationToken:cts);
            if (generation != blinkGeneration_) return;

            canvasGroup.alpha = 1;
            await UniTask.DelayFrame(activeFrame,cancellationToken:cts);
            if (generation != blinkGeneration_) return;
            canvasGroup.alpha = 0.2f;
        }
    }

    //---------------------------------------------------------------------------
    /**
    *  ターゲットまでの角度を求める
    *  (注意:実際のモデルの角度とは違い、カメラから見たときの上を基準とした値を返す)
    */
    //---------------------------------------------------------------------------
    float getAngleToTarget()
    {
        // Only x and y of each viewport point are used for the angle; the target's z is used just
        // to detect a point behind the camera.
        var viewportPoint = Camera.main.WorldToViewportPoint( figure_.Transform.position );
        var myPosition = new QuabetroVector2(viewportPoint.x, viewportPoint.y);
        var targetViewportPoint = Camera.main.WorldToViewportPoint( target_.Transform.position );
        var targetPosition = new QuabetroVector2(targetViewportPoint.x, targetViewportPoint.y);

        // A point behind the camera has its viewport coordinates flipped; mirroring them around the
        // screen centre keeps the arc on the correct side.
        if( targetViewportPoint.z < 0 )
        {
            targetPosition = new QuabetroVector2( 1, 1 ) - targetPosition;
        }

        var delta = targetPosition - myPosition;
        var forwardVector = new QuabetroVector2(0, 1);
        // The signed angle from screen up to the player-to-target direction is negated before
        // Update uses it as the z rotation.
        var angle = QuabetroAngleCalculator.SignedAngle(forwardVector, delta);
        angle = -angle;
        return angle;
    }
}
