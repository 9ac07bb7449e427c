/*
 * Pairs a context with one master combat action. An ActionKey of ":Auto" takes the key from the
 * context instead.
 */
namespace Game
{
	public struct CombatActionNode
	{
		public ICombatActionContext Context { get; }
		public Master.CombatAction CombatAction { get; }
		public string ActionKey => CombatAction.ActionKey == ":Auto" ? Context.ActionKey : CombatAction.ActionKey;

		public CombatActionNode(ICombatActionContext context, Master.CombatAction combatAction)
		{
			Context = context;
			CombatAction = combatAction;
		}
	}
}
