/*
 * Context for a fixed skill tree node id. The node is looked up on each access, and the first
 * match is used.
 */
using Master;

#nullable enable


namespace Game
{
	public class SkillTreeNodeCombatActionContext : BaseSkillTreeNodeCombatActionContext
	{
		int skillTreeNodeId_;
		protected override SkillTreeNode skillTreeNode => G.FindSkillTreeNodeById(skillTreeNodeId_)[0];

		public SkillTreeNodeCombatActionContext(int skillTreeNodeId, string actionKey) : base(actionKey)
		{
			skillTreeNodeId_ = skillTreeNodeId;
		}
	}
}
