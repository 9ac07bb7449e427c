/*
 * Streams skill-driven events for a figure as observables, one per event kind, each carrying its
 * own response payload. The kinds cover skill and gimmick starts, range areas, movement and
 * rotation, and visuals such as effects, animation, materials and model visibility. They also
 * cover hit box and hurt box switching, collaboration and cooldowns. IObservableFigureViewModel
 * extends this interface.
 */
using System;
using Command;
using Game;

public interface ISkillEventViewModel
{
    IObservable<StartSkillEventResponse> OnStartSkillEvent { get; }
    IObservable<ActGimmickEventResponse> OnActGimmickEvent { get; }
    IObservable<RangeSkillEventResponse> OnRangeSkillEvent { get; }
    IObservable<RemoveRangeSkillEventResponse> OnRemoveRangeSkillEvent { get; }
    IObservable<MoveSkillEventResponse> OnMoveSkillEvent { get; }
    IObservable<RotateSkillEventResponse> OnRotateSkillEvent { get; }
    IObservable<EffectEventResponse> OnEffectEvent { get; }
    IObservable<HitbackEventResponse> OnHitbackEvent { get; }
    IObservable<ChangeIdleEventResponse> OnSetAnimLayerEvent { get; }
    IObservable<StopAnimEventResponse> OnStopAnimEvent { get; }
    IObservable<MaterialSettingEventResponse> OnMaterialSettingEvent { get; }
    IObservable<SetActiveModelEventResponse> OnSetActiveModelEvent { get; }
    IObservable<SetActiveHitBoxEventResponse> OnSetActiveHitBoxEvent { get; }
    IObservable<SetActiveHurtBoxEventResponse> OnSetActiveHurtBoxEvent { get; }
    IObservable<CollaboStartEventResponse> OnCollaboEvent { get; }
    IObservable<CooldownResponse> OnUpdateCooldown { get; }
}
