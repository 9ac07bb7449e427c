/*
 * Read-only view of a change parameter's value and its display text.
 */
namespace Game
{
    public interface IReadOnlyBaseChangeParam<T>
    {
        T Value { get; }

        string ToDisplayText();
    }
}
