using System;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
	/// <summary>
	/// 柱オブジェクトに使用するデータセット
	/// </summary>
	[Serializable]
	public class PillarData<T>
	{
		/// <summary>
		/// 対象のタイルタイプ
		/// </summary>
		public Quabetro.Dungeon.Tiled.TileTypes TileType;

		/// <summary>
		/// オブジェクトを片面に纏めて作成
		/// </summary>
		[HorizontalLine(2, color: EColor.White)]
		public PropData<T> Single;

		/// <summary>
		/// オブジェクトを両面に纏めて作成
		/// </summary>
		[Space(10)]
		[HorizontalLine(2, color: EColor.Green)]
		public PropData<T> Double;

		/// <summary>
		/// 床にオブジェクトを設置するプロパティ
		/// </summary>
		[Space(10)]
		[HorizontalLine(2, color: EColor.Violet)]
		public PropData<T> Ground;
	}

	/// <summary>
	/// 壁オブジェクトに使用するデータセット
	/// </summary>
	[Serializable]
	public class WallData<T>
	{
		/// <summary>
		/// 対象のタイルタイプ
		/// </summary>
		public Quabetro.Dungeon.Tiled.TileTypes TileType;

		/// <summary>
		/// オブジェクトを片面に纏めて作成
		/// </summary>
		[HorizontalLine(2, color: EColor.White)]
		public PropData<T> Single;

		/// <summary>
		/// オブジェクトを両面に纏めて作成
		/// </summary>
		[Space(10)]
		[HorizontalLine(2, color: EColor.Green)]
		public PropData<T> Double;

		/// <summary>
		/// 配置オブジェクトのスケール
		/// </summary>
		[Space(10)] 
		[HorizontalLine(2, color: EColor.Blue)]
		public Vector3 Scale = Vector3.one;
	}

	/// <summary>
	/// 下部オブジェクトに使用するデータセット
	/// </summary>
	[Serializable]
	public class DownPartData<T>
	{
		/// <summary>
		/// 対象のタイルタイプ
		/// </summary>
		public Quabetro.Dungeon.Tiled.TileTypes TileType;

		/// <summary>
		/// 下部の配置オブジェクト
		/// </summary>
		[Space(10)]
		[HorizontalLine(2, color: EColor.Green)]
		public PropData<T> Datas;
	}
}
