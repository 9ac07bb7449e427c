/*
 * Placeholder context with an empty combat-action id, showing the icon and name of
 * ItemTemplate.NoneItem.
 */
using Master;

namespace Game
{
	public class NoneCombatActionContext : ICombatActionContext
	{
		ItemTemplate itemTemplate_ => ItemTemplate.NoneItem;

		string ICombatActionContext.CombatActionId => string.Empty;
		string ICombatActionContext.Icon => itemTemplate_.Icon;
		string ICombatActionContext.Name => itemTemplate_.Name;
	}
}
