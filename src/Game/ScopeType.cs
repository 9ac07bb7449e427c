/*
 * Scope targets with NoneScopeType at 0; members cover self and party, specific figures, near and
 * around searches, front searches, MainCharacterFigure and SummonFigure.
 */
namespace Game
{
    public enum ScopeType
    {
        NoneScopeType,
        Hit,
        Self,
        Party,
        PartyMember,

        TargetFigure,

        PlayerFigure,

        BossFigure,
        
        NearMonster,
        NearHumanoid,
        NearMapObject,

        LowHpPartyMember,
        LastHitFigure, //　ヘイト管理(自分を攻撃したFigure)
        LastHurtFigure, // ヘイト管理(自分が攻撃したFigure)
        CollaboFigure,

        AroundFigure,
        AroundEnemy,
        AroundMonster,
        AroundHumanoid,
        AroundMapObject,

        FrontEnemy,
        FrontMonster,

        MainCharacterFigure,
        SummonFigure,
    }
}
