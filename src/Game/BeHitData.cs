/*
 * Describes one received hit: the skill context id, the part that was hit and several positions.
 * IsValid checks only the context id, and the attacker is read through that context on each
 * access.
 */
namespace Game
{
    public struct BeHitData
    {
        public int SkillContextId;     // 被弾対象のスキルのコンテキストの情報
        public string BeHitParts;      // 攻撃対象のパーツ名

        public QuabetroVector3 SkillPosition; // スキルのワールド座標
        public QuabetroVector3 SkillFoward;   // スキルの前方向
        public QuabetroVector3 HitPosition;   // 衝突座標
        public QuabetroVector3 HurtPosition;  // ダメージ座標

        public bool IsValid => UniqueId.IsValid(SkillContextId);
        public int AttackFigureId => SkillContext.OwnerFigureId;
        public SkillContext SkillContext => Field.Instance.GetSkillContext(SkillContextId);
    }
}
