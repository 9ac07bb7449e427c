/*
 * Kinds of marks shown on the UI map, from the player and fog of war through gates, chests and
 * traps to NPCs and shops, with zero meaning none.
 */
namespace Quabetro.MiniMap
{
    public enum UiMapMarkType
    {
        None = 0,
        Player = 1,
        FogOfWar = 2,
        Ground = 3,
        Gate = 4,
        Wall = 5,
        Chest = 6,
        EnemyDeath = 7,
        Trap = 8,
        OneWayDirection = 9,
        Campfire = 10,
        Npc = 11,
        Shop = 12,
    }
}
