/*
 * Read-only view of one skill use: id, owner figure, hit count and action skill, with validity
 * flags for the context and its owner.
 */
using Master;

namespace Game
{
    public interface IReadOnlySkillContext
    {
        int Id { get; }
        bool Valid { get; }
        bool ValidOwnerFigure { get; }
        int OwnerFigureId { get; }
        int HitCount { get; }
        string ActionSkillId { get; }
        ActionSkillTemplate ActionSkill { get; }
        IReadOnlyFigureModel OwnerFigure { get; }
        bool IsSameOwnerFigureId(int figureId);
    }
}
