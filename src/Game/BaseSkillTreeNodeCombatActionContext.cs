/*
 * Exposes a skill tree node as a combat action context. Every interface member reads the node
 * supplied by the subclass, except ActionKey, which is fixed at construction.
 */
using Master;

#nullable enable

namespace Game
{
	public abstract class BaseSkillTreeNodeCombatActionContext : ICombatActionContext
	{
		const string USE_ACTION_SKILL_STYLE = "UseActionSkillInSkillSlot";

		private string actionKey_;
		protected abstract SkillTreeNode skillTreeNode { get; }

		public BaseSkillTreeNodeCombatActionContext(string actionKey)
		{
			actionKey_ = actionKey;
		}

		/// <summary>
		/// A null or empty node id falls back to USE_ACTION_SKILL_STYLE, so the combat-action
		/// lookup gets a non-empty id.
		/// </summary>
		string ICombatActionContext.CombatActionId => string.IsNullOrEmpty(skillTreeNode.CombatActionId) ? USE_ACTION_SKILL_STYLE : skillTreeNode.CombatActionId;
		string ICombatActionContext.Icon => skillTreeNode.Icon;
		string ICombatActionContext.Name => skillTreeNode.Name;
		int ICombatActionContext.CooldownFrame => skillTreeNode.CooldownFrame;
		string ICombatActionContext.ActionKey => actionKey_;
	}
}
