using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme
{
	/// <summary>
	/// 壁タイルに使用するパターンのパック
	/// </summary>
	[Serializable]
	public struct WallAllPartsPatternPack
	{
		/// <summary>
		/// メインとなるパターンデータの一覧
		/// </summary>
		public List<Pattern> BasePatternList;

		/// <summary>
		/// 内部パターンデータの一覧
		/// </summary>
		public List<CornerPattern> InnerPattern;

		/// <summary>
		/// 外部パターンデータの一覧
		/// </summary>
		public List<CornerPattern> OuterPattern;

		/// <summary>
		/// T字パターン
		/// </summary>
		public Pattern Troad;

		/// <summary>
		/// 十字パターン
		/// </summary>
		public Pattern Crossroad;

		/// <summary>
		/// サイズ順に小さい順で並べ替え
		/// </summary>
		public void SortLowToHigh()
		{
			// Orders by width only; height is ignored and patterns of equal width keep no
			// guaranteed order, since List.Sort is not stable.
			BasePatternList.Sort((a, b) => a.width.CompareTo(b.width));
			// Corner lists are keyed by the width of the nested Pattern, so every entry needs a
			// non-null Pattern or the comparer throws.
			InnerPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
			OuterPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
		}
	}

	/// <summary>
	/// ステージ生成時に出現する直線状のオブジェクト
	/// </summary>
	[Serializable]
	public struct StraightPatternPack
	{
		/// <summary>
		/// 片面だけの壁パーツの設定リスト
		/// </summary>
		[Header("片面の壁")] public List<Pattern> SinglePatternList;

		/// <summary>
		/// 両面のある壁パーツの設定リスト
		/// </summary>
		[Space(20)]
		[Header("両面の壁")] 
		public List<Pattern> DoublePatternList;

		[Header("壁の中に柱を作成するときの最小間隔")]
		public int MinSpawnPillarSpace;
		/// <summary>
		/// 壁の中に柱を生成する確率
		/// </summary>
		[Range(0, 100), Header("生成の確率")]
		public int SpawnPillarInWallProbability;

		/// <summary>
		/// 壁の中に柱
		/// </summary>
		[Header("壁の中に柱(片面)")]
		public Pattern PillarInWallSingle;
		
		/// <summary>
		/// 壁の中に柱
		/// </summary>
		[Header("壁の中に柱（両面）")]
		public Pattern PillarInWallDouble;

		/// <summary>
		/// サイズ順に小さい順で並べ替え
		/// </summary>
		public void SortLowToHigh()
		{
			// Any list left null in the inspector makes this throw, so both lists must be assigned
			// before sorting.
			SinglePatternList.Sort((a, b) => a.width.CompareTo(b.width));
			DoublePatternList.Sort((a, b) => a.width.CompareTo(b.width));
		}
	}

	/// <summary>
	/// ステージ生成時に出現する直線状のオブジェクト
	/// </summary>
	[Serializable]
	public struct StraightMiniMapPatternPack
	{
		/// <summary>
		/// 片面だけの壁パーツの設定リスト
		/// </summary>
		[Header("片面の壁")] public List<MiniMapPattern> SinglePatternList;

		/// <summary>
		/// 両面のある壁パーツの設定リスト
		/// </summary>
		[Space(20)]
		[Header("両面の壁")] 
		public List<MiniMapPattern> DoublePatternList;

		[Header("壁の中に柱を作成するときの最小間隔")]
		public int MinSpawnPillarSpace;
		/// <summary>
		/// 壁の中に柱を生成する確率
		/// </summary>
		[Range(0, 100), Header("生成の確率")]
		public int SpawnPillarInWallProbability;

		/// <summary>
		/// 壁の中に柱
		/// </summary>
		[Header("壁の中に柱(片面)")]
		public MiniMapPattern PillarInWallSingle;
		
		/// <summary>
		/// 壁の中に柱
		/// </summary>
		[Header("壁の中に柱（両面）")]
		public MiniMapPattern PillarInWallDouble;

		/// <summary>
		/// サイズ順に小さい順で並べ替え
		/// </summary>
		public void SortLowToHigh()
		{
			// Same width-only ordering as the GameObject pack, so the minimap and prop lists line
			// up only if their widths are authored the same.
			SinglePatternList.Sort((a, b) => a.width.CompareTo(b.width));
			DoublePatternList.Sort((a, b) => a.width.CompareTo(b.width));
		}
	}

	/// <summary>
	/// 曲がり角に使用するパターンのパック
	/// </summary>
	[Serializable]
	public struct CornerPatternPack
	{
		/// <summary>
		/// 単面の内部パターンのリスト
		/// </summary>
		[Header("Single")]
		public List<CornerPattern> SingleInnerPattern;

		/// <summary>
		/// 内部単面の外部パターンのリスト
		/// </summary>
		public List<CornerPattern> SingleOuterPattern;

		/// <summary>
		/// 二面の内部パターンのリスト
		/// </summary>
		[Header("Double")]
		[Space(15)]
		[HorizontalLine(2, color: EColor.Blue)]
		public List<CornerPattern> DoubleInnerPattern;

		/// <summary>
		/// 二面の外部パターンのリスト
		/// </summary>
		public List<CornerPattern> DoubleOuterPattern;

		/// <summary>
		/// サイズ順に小さい順で並べ替え
		/// </summary>
		public void SortLowToHigh()
		{
			// All four corner lists must be non-null and every entry must carry a Pattern.
			SingleInnerPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
			SingleOuterPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
			DoubleInnerPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
			DoubleOuterPattern.Sort((a, b) => a.Pattern.width.CompareTo(b.Pattern.width));
		}
	}

	/// <summary>
	/// 曲がり角に使用するパターンのパック
	/// </summary>
	[Serializable]
	public struct CornerMiniMapPatternPack
	{
		/// <summary>
		/// 単面の内部パターンのリスト
		/// </summary>
		[Header("Single")]
		public List<MiniMapPattern> SingleInnerPattern;

		/// <summary>
		/// 内部単面の外部パターンのリスト
		/// </summary>
		public List<MiniMapPattern> SingleOuterPattern;

		/// <summary>
		/// 二面の内部パターンのリスト
		/// </summary>
		[Header("Double")]
		[Space(15)]
		[HorizontalLine(2, color: EColor.Blue)]
		public List<MiniMapPattern> DoubleInnerPattern;

		/// <summary>
		/// 二面の外部パターンのリスト
		/// </summary>
		public List<MiniMapPattern> DoubleOuterPattern;

		/// <summary>
		/// サイズ順に小さい順で並べ替え
		/// </summary>
		public void SortLowToHigh()
		{
			// Minimap corner entries are MiniMapPattern themselves, so they sort on their own
			// width with no nested Pattern.
			SingleInnerPattern.Sort((a, b) => a.width.CompareTo(b.width));
			SingleOuterPattern.Sort((a, b) => a.width.CompareTo(b.width));
			DoubleInnerPattern.Sort((a, b) => a.width.CompareTo(b.width));
			DoubleOuterPattern.Sort((a, b) => a.width.CompareTo(b.width));
		}
	}
}
