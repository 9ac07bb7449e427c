/*
 * Names ambient event points: adventure start, escape, game over, camp retry, elite and boss fight
 * start, end and death, player death, room entry, and the released pair. The values come from
 * declaration order, so inserting an entry shifts the numbers of all entries after it.
 */
namespace Quabetro.Middleware
{
    public enum AmbientEventType
    {
        OnAdventureStart,
        OnDungeonEscape,
        OnGameOver,
        OnRetryLastCamp,
        
        OnStartInfightElite,
        OnEndInfightElite,
        OnDeathElite,

        OnStartInfightBoss,
        OnEndInfightBoss,
        OnDeathBoss,

        OnDeathPlayer,

        OnPlayerEnteredRoom,
        OnReleased, OffReleased,
    }
}
