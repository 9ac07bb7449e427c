/*
 * Numbers the event moments that can trigger conditions. They cover actions, skill hits and
 * guarded hits, damage, death and revival, hitback, status start and end, movement and landing,
 * stamina and toughness running out, collaboration, leaving the world, combat start and end, rest
 * and healing. Zero means none, and the values are contiguous up to 31.
 */
namespace Game
{
    public enum EventCondType
    {
        NoneEventCondType = 0,
        OnAction = 1,
        OnHitSkill = 2,
        OnBeHitSkill = 3,
        OnRevive = 4,
        OnDeath = 5,
        OnInflictDamage = 6,
        OnDamage = 7,
        OnLoseLife = 8,
        OnHitback = 9,
        OnAfterHitback = 10,
        OnUpdate = 11,
        OnActiveStatus = 12,
        OnInactiveStatus = 13,
        OnInactiveStatusByReset = 14, // リセットにより、削除可能フレームが経過することなく削除される
        OnInactiveStatusByFrame = 15, // 有効フレーム数が経過したことによる削除
        OnTacticsSignal = 16,
        OnIdling = 17,
        OnMoving = 18,
        OnLanding = 19,
        OnStartMoving = 20,
        OnStaminaEmpty = 21,
        OnToughnessEmpty = 22,
        OnActionCancel = 23, // 行動キャンセルしたとき
        OnCollaboStart = 24,
        OnCollaboEnd = 25,
        OnBeHitSkillWithGuard = 26,
        OnLeaveFromWorld = 27,
        OnStartInfight = 28, // 戦闘開始時
        OnEndInfight = 29, // 戦闘終了時
        OnRest = 30, // 休憩終了
        OnHeal = 31,
    }
}
