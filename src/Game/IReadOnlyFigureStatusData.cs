/*
 * Answers status queries by effect attribute, by template id or by count, plus talk and levitation
 * flags and a Try-style lookup of one status.
 */
using Master;

namespace Game
{
    public interface IReadOnlyFigureStatusData
    {
        
        bool HasStatusEffectActive(StatusAttributeType type);
        bool HasStatusActive(string statusTemplateId);
        bool HasStatusAboveCount(string statusTemplateId, int count);
        bool HasStatusSameCount(string statusTemplateId, int count);
        bool CanTalk { get; }
        bool Levitation { get; }
        
        bool TryGetStatus(string statusTemplateId, out IReadOnlyStatusData statusData);
    }

    
}
