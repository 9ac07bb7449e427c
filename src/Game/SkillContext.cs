/*
 * Tracks one skill use: its owner figure, action skill template id and how many hits it has
 * landed. The owner and template are looked up through Field.Instance and G on each read.
 */
using Master;

namespace Game
{
    // スキルで使用するコンテキスト
    // - スキルが付与する効果の発動数と判定に使用する
    public class SkillContext : IReadOnlySkillContext
    {
        public int Id { get; set; }                      // システムが自動で振るID
        public int OwnerFigureId { get; set; }           // スキルIDを保有するフィギュアのID
        public int HitCount { get; private set; }        // ヒットした回数

        public void IncrementHitCount() => HitCount += 1;
        /// <summary>
        /// Always true when the template's IsValidMaxHitCount is true; otherwise MaxHitCount 3
        /// allows HitCount 0, 1 and 2.
        /// </summary>
        public bool Valid => ActionSkill.IsValidMaxHitCount || HitCount < ActionSkill.MaxHitCount; // 現在のヒット数がスキルのカウント数未満

        public bool ValidOwnerFigure => UniqueId.IsValid(OwnerFigureId);
        
        public string ActionSkillId { get; set; }        // アクションスキルのID
        public ActionSkillTemplate ActionSkill => G.FindActionSkillById(ActionSkillId); // アクションスキルのマスターデータ　
        public IReadOnlyFigureModel OwnerFigure => Field.Instance.GetFigure(OwnerFigureId);
                
        public bool IsSameOwnerFigureId(int figureId) => figureId == OwnerFigureId;
        
        /// <summary>
        /// Sets the owner figure and the skill id.
        /// </summary>
        public void Init(int ownerFigureId, string actionSkillTemplateId)
        {
            // Init leaves HitCount and Id unchanged, so a reused context keeps its earlier hit
            // total.
            OwnerFigureId = ownerFigureId;
            ActionSkillId = actionSkillTemplateId;
        }
    }
}
