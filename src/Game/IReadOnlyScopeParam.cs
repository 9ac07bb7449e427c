/*
 * Read-only scope setting: a ScopeType, a ScopeSortType and a pattern string.
 */
namespace Game
{
    public interface IReadOnlyScopeParam
    {
        ScopeType Type { get; }
        ScopeSortType Sort { get;}
        string Ptn { get; }
    }
}
