/*
 * Describes an interaction target found on contact. It is valid only with a non-empty key, and
 * Info is looked up by that key on each access.
 */
namespace Game
{
	/// <summary>
	/// コリジョンにギミック、フィールドオブジェクトが接触した時に使用される情報
	/// </summary>
	public struct InteractionContext
	{
		public const string FIGURE_INTERACTION_KEY = ":Figure";

		public string InteractionKey;
		public int FigureId;
		public int MapId;
		public string Text;
		public float Distance;

		public InteractionContext None => new InteractionContext();

		/// <summary>
		/// インタラクション情報
		/// </summary>
		public Master.InteractionInfo Info => G.FindInteractionInfoByKey(InteractionKey);

		public bool IsValid => !string.IsNullOrEmpty(this.InteractionKey);

		/// <summary>
		/// Text is left out of this output.
		/// </summary>
		public override string ToString()
		{
			return $"InteractionKey: {InteractionKey}\n" +
				$"FigureId: {FigureId}\n" +
				$"MapId: {MapId}\n" +
				$"Distance: {Distance}";
		}
	}
}
