/*
 * Read-only quaternion with X, Y, Z and W float components.
 */
namespace Game
{
    public interface IReadOnlyQuabetroQuaternion
    {
        float X { get; }
        float Y { get; }
        float Z { get; }
        float W { get; }
    }
}
