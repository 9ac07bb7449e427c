namespace Game
{
    /// <summary>
    /// What a skill event does. Stored as a number in master data (SkillEventCode field 1); no
    /// table of the numbers exists in the repository, so they follow the order the figure view
    /// model handles the events in, starting at 1. Data must be written with this table.
    /// </summary>
    public enum SkillEventType
    {
        NoneSkillEventType = 0,
        Log, Damage, DamageByRate, DamageByPartyPlan, DamageByParts, DebuffDamage, Heal, AddLife, SubLife,
        SetHate, AddHate, SubHate, Move, Rotate, Hitback, SetStatus, ResetStatus, AddStatus, SubStatus,
        AdvanceStatus, Reaction, Interaction, UseItemSlot, UseActionSlot, ActGimmick, PlayAction,
        PlayActionByScope, ActionReserve, SeqActionReserve, ExtraHit, RangeSkill, RoomSkill,
        RemoveRangeSkill, UpdateEventSkill, DirectAttack, Effect, RemoveEffect, SkillCancel, HitbackCancel,
        CameraShake, CameraFocus, TimeSpeed, Summon, PlaySe, PlayVoice, PlayBgm, ShortEvent, Cutin, Taunt,
        UpdateTargetWithRandom, SyncTarget, AddSearched, VanishFromSearch, ChangePlan, FullExGauge,
        ResetExGauge, AddExGauge, SubExGauge, SubStamina, EmptyDebuffStack, SetCooldown, EndPartyPlan,
        ChangeIdle, StopAnim, AddMat, RemoveMat, ChangeMat, SetActiveModel, SetActiveHitBox,
        SetActiveHurtBox, SetKeyCount, IncKeyCount, SetPlanTask, SetPlanTaskWhenStatus, AddPlanTask,
        SubPlanTask, Collabo, CollaboCancel, CollaboEnd, CollaboConstraintEnd, AddItemNum, SubItemNum,
        BehaviorSignal, AlertSignal, Rethink, Emoticon, Speak, MoveMap, DropItem, LeaveFromWorld,
    }
}
