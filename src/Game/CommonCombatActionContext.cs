/*
 * Minimal context wrapping only a combat-action id. The icon is empty, the name is fixed, and
 * cooldown and action key use the interface defaults.
 */
using System;
using Master;
#nullable enable

namespace Game
{
	[Obsolete("一時対処で使っているため、使用を推奨しません (状態のアクション切り替え用)")]
	public class CommonCombatActionContext : ICombatActionContext
	{
		string combatActionId_;
		public CommonCombatActionContext(string combatActionId)
		{
			combatActionId_ = combatActionId;
		}

		string ICombatActionContext.CombatActionId => combatActionId_;
		string ICombatActionContext.Icon => "";
		string ICombatActionContext.Name => "状態アクション";
	}
}
