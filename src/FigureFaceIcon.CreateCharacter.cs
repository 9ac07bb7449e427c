/*
 * Sets up the face icon once the figure exists. The fixed parts (face sprite, name, HP getters,
 * skills) are filled once. After that, watchers and view-model streams redraw parts as they
 * change, and every subscription ends when this component is destroyed.
 */
using UniRx;

public partial class FigureFaceIcon
{
    /// <summary>
    /// 生成されたキャラクターの顔・名前・HP・状態を表示し、変化を購読する
    /// </summary>
    void onCreateCharacter(Command.CreateFigureResponse res)
    {
        figureViewModel_ = res.FigureViewModel;

        face_.UpdateSprite(faceAtlas_, figureData_.Template.Avatar.Icon);
        name_.text = figureData_.Template.Name;
        // The HP display gets getters rather than values, so it reads the figure's current maximum
        // and gauge each time it asks.
        hpUnitInfo_.SetMax(() => figureData_.MaxHealth);
        hpUnitInfo_.SetGetCurrentValue(() => figureData_.HealthGauge.Value);
        UpdateSkillSet();

        // ObserveEveryValueChanged checks the value every frame and sends the current one first,
        // so the revive counts draw at once.
        figureData_.ObserveEveryValueChanged(f => f.MaxLife).Subscribe(redrawMaxReviveCount).AddTo(this);
        figureData_.ObserveEveryValueChanged(f => f.Life).Subscribe(redrawReviveCount).AddTo(this);
        figureData_.ObserveEveryValueChanged(f => f.StaminaGauge.IsEmpty).Subscribe(onStaminaEmpty).AddTo(this);
        // Health changes and dying-state changes are merged into one status check.
        figureData_.ObserveEveryValueChanged(f => f.HealthGauge.Value).AsUnitObservable()
            .Merge(figureViewModel_.OnChangeDying.AsUnitObservable())
            .Subscribe(_ => checkStatusAlert()).AddTo(this);
        figureViewModel_.OnTargetedBySomeone.Subscribe(onTargetedBySomeone).AddTo(this);
        figureViewModel_.OnUpdateCooldown.Subscribe(onStartCoolDown).AddTo(this);
        figureViewModel_.OnDeath.Subscribe(onFigureDeath).AddTo(this);
        figureViewModel_.OnRevive.Subscribe(_ => onFigureRevive()).AddTo(this);

        isDead_ = figureData_.IsDeath;
        Show();
    }
}
