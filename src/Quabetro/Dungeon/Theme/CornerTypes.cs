namespace Quabetro.Dungeon.Theme
{
	/// <summary>
	/// テーマの角の種類
	/// </summary>
	public enum CornerTypes
	{
		/// <summary>
		/// The corner type has not been set.
		/// </summary>
		Undefined,

		/// <summary>
		/// 右上方向に角がある
		/// </summary>
		UpRight,

		/// <summary>
		/// 右下方向に角がある
		/// </summary>
		DownRight,

		/// <summary>
		/// 左上方向に角がある
		/// </summary>
		UpLeft,

		/// <summary>
		/// 左下方向に角がある
		/// </summary>
		DownLeft,

		/// <summary>
		/// 左上部の内部の角
		/// </summary>
		InnerUpLeft,

		/// <summary>
		/// 左下部の内部の角
		/// </summary>
		InnerDownLeft,

		/// <summary>
		/// 右上部の内部の角
		/// </summary>
		InnerUpRight,

		/// <summary>
		/// 右下部の内部の角
		/// </summary>
		InnerDownRight,

		/// <summary>
		/// Ｔ字路
		/// </summary>
		TRoad,

		/// <summary>
		/// 交差点
		/// </summary>
		Cross,

		/// <summary>
		/// タイル1枚の壁の角
		/// </summary>
		WallGrid,
	}
}
