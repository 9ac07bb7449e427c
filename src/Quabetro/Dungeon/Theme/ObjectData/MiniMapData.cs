/*
 * Minimap settings assets, one per theme object kind. MiniMapData<T> holds the base cell object,
 * the sprite material, a scale ratio that defaults to (5, 5), and a pattern pack of type T. Each
 * subclass fixes T to its own pack and adds an asset-menu entry. The straight wall process reads
 * its single and double pattern lists and pillar patterns through Data.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
	public class MiniMapData<T> : ThemeCheckDataBase, IMakeMiniMapIconable
	{
		/// <summary>
		/// A serialized backing field that the inspector shows but does not allow editing.
		/// </summary>
		[field: SerializeField] [field: ReadOnly] public GameObject BaseCell { get; set; }
		[field: SerializeField] public Material SpriteMaterial { get; set; }
		[field: SerializeField] public Vector2 ScaleRatio { get; set; } = new Vector2(5, 5);
		/// <summary>
		/// The pattern pack that placement processes read; its type decides which lists are
		/// available.
		/// </summary>
		public T Data;
	}

	[Serializable, CreateAssetMenu(fileName = "WalkableFloorMiniMapData", menuName = "Theme/MiniMapData/Walkable Floor Theme Mini Map Data")]
	public class WalkableFloorThemeMiniMapData : MiniMapData<WalkableFloorMiniMapPatternPack>
	{
	}

	[Serializable, CreateAssetMenu(fileName = "NotWalkeAbleFloorMiniMapData", menuName = "Theme/MiniMapData/NotWalkeAble Floor Theme Mini Map Data")]
	public class NotWalkeAbleFloorThemeMiniMapData : MiniMapData<NotWalkableFloorMiniMapPatternPack>
	{
	}


	[Serializable,
	 UnityEngine.CreateAssetMenu(
		 fileName = "StraightMiniMapData", menuName = "Theme/MiniMapData/Straight Theme Mini Map Data"
	 )]
	public class StraightThemeMiniMapData : MiniMapData<StraightMiniMapPatternPack>
	{
	}

	[Serializable,
	 UnityEngine.CreateAssetMenu(
		 fileName = "CornerMiniMapData", menuName = "Theme/MiniMapData/Corner Theme Mini Map Data"
	 )]
	public class CornerThemeMiniMapData : MiniMapData<CornerMiniMapPatternPack>
	{
	}
	
	[Serializable,
	 UnityEngine.CreateAssetMenu(
		 fileName = "WallWithTorchThemeMiniMapData", menuName = "Theme/MiniMapData/WallWithTorch Data"
	 )]
	public class WallWithTorchThemeMiniMapData : MiniMapData<WallWithTorchMiniMapPatternPack>
	{
	}

	[Serializable,
	 UnityEngine.CreateAssetMenu(
		 fileName = "SpecialMiniMapData", menuName = "Theme/MiniMapData/Special Theme Mini Map Data"
	 )]
	public class SpecialThemeMiniMapData : MiniMapData<SpecialMiniMapPatternPack>
	{
	}
}
