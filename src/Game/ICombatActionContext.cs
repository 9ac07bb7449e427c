/*
 * Contract for combat-action sources, with a default cooldown of 0 and an empty action key for
 * implementers that omit them.
 */
namespace Game
{
	public interface ICombatActionContext
	{
		string CombatActionId { get; }
		string Icon { get; }
		string Name { get; }

		/// <summary>
		/// アクションリザーブまでのクールタイム
		/// </summary>
		int CooldownFrame { get => 0; }

		/// <summary>
		/// アクションリザーブまでのクールタイム(秒)
		/// </summary>
		int CooldownSeconds { get => (int)(CooldownFrame / GameSetting.Frame); }

		string ActionKey { get => ""; }
	}
}
