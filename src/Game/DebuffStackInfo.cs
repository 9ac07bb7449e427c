/*
 * Current debuff stacks for the four stacking elements. GetStackValueBySkillElement returns 0 for
 * any other element, including Standard and Magic.
 */
namespace Game
{
	/// <summary>
	/// デバフスタックの状態情報
	/// 攻撃データのものと違い変動する
	/// </summary>
	public struct DebuffStackInfo
	{
		/// <summary>
		/// Every stack starts at zero.
		/// </summary>
		public static DebuffStackInfo None => new DebuffStackInfo();
		public int FireStackValue;
		public int FrostStackValue;
		public int LightningStackValue;
		public int PoisonStackValue;

		public int GetStackValueBySkillElement(SkillElement skillElement)
		{
			switch(skillElement)
			{
				case SkillElement.Fire:
					return FireStackValue;
				case SkillElement.Frost:
					return FrostStackValue;
				case SkillElement.Lightning:
					return LightningStackValue;
				case SkillElement.Poison:
					return PoisonStackValue;
				default:
					return 0;
			}
		}
	}
}
