
/// <summary>
/// Marker that generates a figure and flags player, boss and map-time spawning.
/// </summary>
interface IReadOnlyFigureMarker
{
    void Generate();
    bool IsPlayer { get; }
    bool IsBoss { get; }
    bool GenerateOnCreatedMap { get; }
    void ClearDummy();
}
