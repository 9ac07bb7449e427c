/*
 * Read-only view of one applied status: template and action skill ids, count, delay, active and
 * current frames, progress, category, display name and count checks.
 */
using Master;

namespace Game
{
    public interface IReadOnlyStatusData
    {
        string TemplateId { get; }
        int Count { get; }
        int DelayFrame { get; }
        int ActiveFrame { get; }
        int CurrentFrame { get; }
        string ActionSkillId { get; }
        bool Preactive { get; }
        StatusData.Types.Category Category { get; }
        StatusTemplate Template { get; }
        float Progress { get; }
        bool Active { get; }
        string DisplayName { get; }
        
        bool HasAboveCount(int count);
        bool HasSameCount(int count);
    }
}
