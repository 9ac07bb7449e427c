/*
 * Read-only relation entry: a parameter id and whether it is hostile.
 */
namespace Game
{
    public interface IReadOnlyEnemyRelation
    {
        string ParamId { get; }
        
        bool Hostility { get; }
    }
}
