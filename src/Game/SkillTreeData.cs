/*
 * Skill tree progress for one item. It counts as locked while the current node has the None node's
 * id.
 */
using Master;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	///　スキルツリーの進捗管理
	/// </summary>
	public class SkillTreeData
	{
		public int ItemId;

		public SkillTreeNode CurrentNode;

		public List<SkillTreeNode> Nodes;

		public bool IsLocked => CurrentNode.Id == SkillTreeNode.None.Id;
	}
}
