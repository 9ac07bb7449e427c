/*
 * Attribute bits with explicit power-of-two values, so several fit in one int: ImmovableStatus |
 * IgnoreWall gives 1 + 32 = 33, and a test with & recovers each bit.
 */
namespace Game
{
    public enum SkillAttributeType
    { 
        NoneSkillAttributeType = 0,
        ImmovableStatus = 1, // スキル使用中は移動不可
        IfCooldownSlotEmpty = 2, // クールダウンスロットが空なら,
        ReactionInvalidForAction = 4, // Action中は攻撃反応しない
        WalkingOnlyForAction = 8,
        AttackParryInvalid = 16,
        IgnoreWall = 32, // 壁を無視して効果を適用させます
        ExecutionIfNeeded = 64, // ステータス等の条件によって実行するものがStrippingの実行条件だったためこの名称にしていたが、今はSubSkillPossibleで使われている。よって名称とか違和感
        ImmediateAction = 128, // 即実行するアクション
        AvoidanceAction = 256, // 回避行動                    
        ResetChain = 512, // アクションチェインをリセットします
    }
    
}
