/*
 * Bundles reservation settings. The constructor derives a base weight and the immediate-action
 * flag from the reserve type, and callers can add weight and set the input key afterwards.
 */
#nullable enable

namespace Game
{
	/// <summary>
	/// アクションをリザーブする際のオプションを定義する
	/// </summary>
	public struct ActionReserveOption
	{
		// 通常時用のリザーブタイプ
		public ActionReserveOption(
			ActionReserveType reserveType = ActionReserveType.Standard,
			int additionalActionWeight = 0
			)
		{
			ReserveType = reserveType;
			BaseActionWeight = 0;
			AdditionalActionWeight = additionalActionWeight;
			UseImmediateAction = false;
			ActionKey = string.Empty;

			// Standard keeps weight 0. Sequence gets 1. Reaction and BreakParts get 1 and also set
			// UseImmediateAction. Any other enum value keeps the defaults above.
			switch (reserveType)
			{
				case ActionReserveType.Standard:
					break;

				case ActionReserveType.Sequence:
					BaseActionWeight = 1;
					break;

				case ActionReserveType.Reaction:
				case ActionReserveType.BreakParts:
					BaseActionWeight = 1;
					UseImmediateAction = true;
					break;
			}
		}

		public readonly ActionReserveType ReserveType { get; }
		public readonly int BaseActionWeight { get; }
		public int AdditionalActionWeight;

		/// <summary>
		/// Example: Sequence with additionalActionWeight 2 gives 1 + 2 = 3.
		/// </summary>
		public int ActionWeight => BaseActionWeight + AdditionalActionWeight;

		/// <summary>
		/// 強制上書きを行う際に使用するタイミング
		/// </summary>
		public bool UseImmediateAction;

		/// <summary>
		/// アクションのインプットに使用するキー
		/// </summary>
		public string ActionKey;
	}
}
