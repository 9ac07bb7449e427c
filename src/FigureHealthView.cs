/*
 * Keeps a figure's health bar in step with its health and decides each frame whether it is shown.
 * The event handlers only set flags and colours: damage, death and revival toggle isShowGauge_ and
 * the bar colour, the player's target updates set isPlayerTargeted_, HP updates reset the maximum
 * and life loss refreshes the life icons. Update combines the flags with the figure's state into
 * visibility and copies the current health into the bar.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Game;
using Ui.UiMediator.UiSetting;
using Quabetro.Middleware;

public class FigureHealthView : FigureCommandResponseHandler, IMediatorSettingMember
{
    public HorizontalGauge HealthBar;
    public Image LifeImage;
    List<Image> lifes_ = new List<Image>();
    bool isPlayerTargeted_;
    bool isShowGauge_ = false;

    public UiMediatorControlTarget MediatorControlTarget { get; set; }

    public Transform GetSelfTransform() => transform;

    /// <summary>
    /// Checked against the player's figure; death and revival use it to decide whether to hide or
    /// show the gauge again.
    /// </summary>
    bool isPlayerEnemy => GameMaster.Player.Figure.IsEnemy( figureData_.Id, false, true );

    void doDamage( Command.DamageResponse res )
    {
        // A damaged monster shows its gauge only while alive, so a killing hit leaves it hidden;
        // any other figure shows it after any damage.
        if( figureData_.IsMonster )
        {
            isShowGauge_ = figureData_.IsAlive;
            return;
        }

        isShowGauge_ = true;
    }

    void doUpdateTarget( Command.UpdateTargetResponse res )
    {
        // Only target changes by the player's figure count; the flag then says whether this figure
        // is its new target, so switching targets clears it.
        var isPlayerTarget = GameMaster.Player.Figure.IsSameFigureId( res.FigureId );
        if( !isPlayerTarget ) return;

        isPlayerTargeted_ = figureData_.IsSameFigureId( res.TargetFigureId );
    }

    void doDeath( int count )
    {
        // Yellow marks the dead figure; doRevive sets red again.
        HealthBar.SetColor( Color.yellow );

        // プレイヤーの敵なら
        if( isPlayerEnemy )
        {
            // ゲージ隠す
            isShowGauge_ = false;
        }
    }

    public override void SetupSubscribe()
    {

        GameMaster.FigureAll.OnDamage
            .Where( res => figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( doDamage )
            .AddTo( gameObject );

        GameMaster.FigureAll.OnUpdateTarget
            .Subscribe( doUpdateTarget )
            .AddTo( gameObject );

        GameMaster.FigureAll.OnDeath
            .Where( res => figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( _ => doDeath( 0 ) )
            .AddTo( gameObject );

        // 復活時は通常色に戻す
        GameMaster.FigureAll.OnRevive
            .Where( res => figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( _ => doRevive() )
            .AddTo( gameObject );

        GameMaster.FigureAll.OnUpdateHp
            .Where( res => figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( res =>
            {
                // Only the maximum is reset here; the current value is written every frame in
                // Update.
                var maxHp = figureViewModel_.Figure.MaxHealth;
                HealthBar.SetMax( maxHp );
                HealthBar.Redraw();
            } )
            .AddTo( gameObject );

        GameMaster.FigureAll.OnLoseLife
            .Where( res => figureData_.IsSameFigureId( res.FigureId ) )
            .Subscribe( updateLifeCount )
            .AddTo( gameObject );
    }

    void doRevive()
    {
        HealthBar.SetColor( Color.red );

        // プレイヤーの敵なら
        if( isPlayerEnemy )
        {
            // ゲージ再度表示
            isShowGauge_ = true;
        }
    }

    void updateHealthBar()
    {
        HealthBar.SetCurrent( figureData_.HealthGauge.Value );
    }

    void updateLifeCount(Command.LoseLifeCommand res)
    {
        var figure = figureViewModel_.Figure;

        // Icons at indices below the remaining Life stay on: Life 2 with three icons shows indices
        // 0 and 1.
        for( var i = 0; i < lifes_.Count; ++i )
        {
            lifes_[i].gameObject.SetActive(i < figure.Life);
        }
    }

    void showGauge()
    {
        // All four checks must pass: a character, targeted by the player or flagged by damage,
        // CanRevive, and within the player's surroundings.
        var show = figureData_.IsCharacter;

        // 行動対象か
        show &= isPlayerTargeted_ || isShowGauge_;

        // 生きている対象か
        show &= figureData_.CanRevive;

        // 探索エリア内か
        show &= GameMaster.Player.IsFigureExistingInAround( figure_.FigureId );

        HealthBar.gameObject.SetActiveEx( show );
    }

    void Update()
    {
        showGauge();

        updateHealthBar();
    }
}
