/*
 * Item-based context whose skill tree node is re-read from the figure on each access, so icon,
 * name, id and cooldown follow the figure's current node for that item.
 */
using Master;

#nullable enable

namespace Game
{
	public class ItemCombatActionContext : BaseSkillTreeNodeCombatActionContext
	{
		IReadOnlyFigureModel figure_;
		int itmeTemplateId_;
		protected override SkillTreeNode skillTreeNode => figure_.GetCurrentSkillTreeNode(G.FindItemById(itmeTemplateId_), null);

		public ItemCombatActionContext(int itmeTemplateId, string actionKey, IReadOnlyFigureModel figure) : base(actionKey)
		{
			itmeTemplateId_ = itmeTemplateId;
			figure_ = figure;
		}
	}
}
