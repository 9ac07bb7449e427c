/*
 * Context for one weapon combat action. Icon and name are fetched from the item template on every
 * access, and cooldown and action key use the interface defaults.
 */
using Master;

namespace Game
{
	public class EquipmentCombatActionContext : ICombatActionContext
	{
		int itmeTemplateId_;
		string combatActionId_;

		ItemTemplate itemTemplate_ => G.FindItemById(itmeTemplateId_);

		public EquipmentCombatActionContext(int itmeTemplateId, string combatActionId)
		{
			itmeTemplateId_ = itmeTemplateId;
			combatActionId_ = combatActionId;
		}

		string ICombatActionContext.CombatActionId => combatActionId_;
		string ICombatActionContext.Icon => itemTemplate_.Icon;
		string ICombatActionContext.Name => itemTemplate_.Name;
	}
}
