/*
 * Result of choosing a skill for a node. It is valid only with a non-empty skill id, and the
 * template is looked up on each access.
 */
using Master;

namespace Game
{
	public struct CombatActionResult
	{
		public bool IsValid => !string.IsNullOrEmpty(ActionSkillId);
		public string ActionSkillId { get; }
		public CombatActionNode Node { get; }

		public ActionSkillTemplate ActionSkill => G.FindActionSkillById(ActionSkillId);

		public CombatActionResult(string actionSkillId, CombatActionNode context)
		{
			ActionSkillId = actionSkillId;
			Node = context;
		}
	}
}
