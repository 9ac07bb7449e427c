/*
 * Outcome of a debuff stack update. None has zero stacks, is not full, and holds the element
 * enum's default value.
 */
#nullable enable

namespace Game
{
	/// <summary>
	/// アクション処理結果
	/// </summary>
	public struct DebuffStackResult
	{
		public static DebuffStackResult None => new DebuffStackResult();

		public int StackValue;
		public bool StackFull;
		public SkillElement SkillElement;
	}
}
