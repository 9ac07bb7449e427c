/*
 * Read-only color with red, green, blue and alpha float components.
 */
namespace Game
{
    public interface IReadOnlyQuabetroColor
    {
        float R { get; }
        float G { get; }
        float B { get; }
        float A { get; }
    }
}
