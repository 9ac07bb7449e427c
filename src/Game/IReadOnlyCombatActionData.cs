/*
 * Read-only lookup of a combat action node by its action key.
 */
namespace Game
{
   public interface IReadOnlyCombatActionData
   {
      CombatActionNode GetCombatAction( string actionKey );
   }
}
