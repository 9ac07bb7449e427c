/*
 * Holds the inputs for floor and wall theme processing, plus checks that decide whether a pattern
 * may be placed by reading the tiles around it. A caller sets StartPoint and Pattern, through
 * SetBaseData or the pillar constructor, and sets the avoid list. It then calls IsCanSpawnObject
 * with a layer. Any read tile whose type is in the avoid list rejects the spot, and an empty avoid
 * list accepts every spot. Each subclass decides which neighbouring cells to read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Quabetro.Dungeon.Map;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.ObjectData;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Quabetro.Dungeon.Theme
{
	public struct FloorTypeThemeProcessInput : IOwnerTypeInfo, IDungeonGenerator
	{
		public Tmx Tmx { get; set; }
		public Layer Map { get; set; }
		public UiMap MiniMap { get; set; }
		public Theme.HeightMapExtension.HeightMapExData HeightMapExData { get; set; }
		public IEnableGetThemeTypes OwnerTypeInfo { get; set; }
	}

	/// <summary>
	/// Because this is a struct, a copy shares the same set and dictionary instances as the
	/// original, but reassigning a field in the copy does not affect the original.
	/// </summary>
	public struct WallTypeThemeProcessInput : IOwnerTypeInfo, IDungeonGenerator
	{
		public Tmx Tmx { get; set; }
		public Layer Map { get; set; }
		public List<Layer> Maps { get; set; }
		public WallMap WallMap;
		
		public UiMap MiniMap { get; set; }

		public HashSet<TileTypes> GroupLog;
		
		public HashSet<Vector2Int> AllCornerTiles;

		public Dictionary<TileTypes, HashSet<Vector2Int>> AllEndTiles;

		public Dictionary<TileTypes, HashSet<Vector2Int>> AllDemarcationTiles;

		public ObjectData.IEnableGetThemeTypes OwnerTypeInfo { get; set; }

		public IFaceCheckData FaceCheckData;
		
		public Dictionary<Torch, GameObject> AllTorch { get; set; }
	}


	public abstract class AroundCheckProcess
	{
		public bool hasAnyChange = false;
		protected List<TileTypes> AvoidTypes = new List<TileTypes>();


		protected Vector2Int StartPoint = Vector2Int.zero;
		protected Pattern Pattern = null;

		public virtual bool DumpLogFile => false;

		public void SetBaseData(Vector2Int startPoint, Pattern pattern)
		{
			StartPoint = startPoint;
			Pattern = pattern;
		}

		public void SetAvoidTileTypes(List<TileTypes> avoidTileTypes)
		{
			// The list is stored by reference, so later changes the caller makes to it also affect
			// the checks.
			AvoidTypes = avoidTileTypes;
		}

		/// <summary>
		/// The base check rejects every spot.
		/// </summary>
		public virtual bool IsCanSpawnObject(Layer map)
		{
			return false;
		}
	}

	public class SingleWallAroundCheckProcess : AroundCheckProcess
	{
		protected bool IsHor = false;
		protected Vector2Int FaceDirection = Vector2Int.zero;

		public SingleWallAroundCheckProcess(bool isHor, Vector2Int faceDirection)
		{
			IsHor = isHor;
			FaceDirection = faceDirection;
		}

		public override bool IsCanSpawnObject(Layer map)
		{
			if (AvoidTypes.Count == 0) return true;

			// Only the y part of FaceDirection is used for horizontal walls and only the x part
			// for vertical ones. For example, horizontal with StartPoint (5,2), FaceDirection
			// (0,-1) and width 3 reads (5,1), (6,1) and (7,1).
			var wallCheckOffset = FaceDirection;
			if (IsHor)
			{
				// Pattern must be set first, because it is read once the avoid list is non-empty.
				for (var i = 0; i < Pattern.width; ++i)
				{
					if (AvoidTypes.Contains(map.GetTile(new Vector2Int(StartPoint.x + i, StartPoint.y + wallCheckOffset.y))))
					{
						return false;
					}
				}
			}
			else
			{
				for (var i = 0; i < Pattern.height; ++i)
				{
					if (AvoidTypes.Contains(map.GetTile(new Vector2Int(StartPoint.x + wallCheckOffset.x, StartPoint.y + i))))
					{
						return false;
					}
				}
			}

			return true;
		}
	}

	public class DoubleWallAroundCheckProcess : AroundCheckProcess
	{
		protected bool IsHor = false;


		public DoubleWallAroundCheckProcess(bool isHor)
		{
			IsHor = isHor;
		}

		public override bool IsCanSpawnObject(Layer map)
		{
			if (AvoidTypes.Count == 0) return true;

			if (IsHor)
			{
				// Reads the rows on both sides of the wall (offsets -1 and +1) and skips offset 0,
				// the wall row itself. For example, horizontal at (4,4) with width 2 reads (4,3),
				// (5,3), (4,5) and (5,5).
				for (int offset = -1; offset < 2; ++offset)
				{
					if (offset == 0) continue;
					
					for (var i = 0; i < Pattern.width; ++i)
					{
						var pos = new Vector2Int(StartPoint.x + i, StartPoint.y + offset);
						if (AvoidTypes.Contains(map.GetTile(pos))) return false;
					}
				}
			}
			else
			{
				for (int offset = -1; offset < 2; ++offset)
				{
					if (offset == 0) continue;
					
					for (var i = 0; i < Pattern.height; ++i)
					{
						var pos = new Vector2Int(StartPoint.x + offset, StartPoint.y + i);
						if (AvoidTypes.Contains(map.GetTile(pos))) return false;
					}
				}
			}

			return true;
		}
	}

	public class PillarWallAroundCheckProcess : AroundCheckProcess
	{
		protected TileTypes PillarType = TileTypes.Undefined;
		protected Vector2Int FaceDirection = Vector2Int.zero;

		public PillarWallAroundCheckProcess(Vector2Int startPoint, Pattern pattern, TileTypes pillarType)
		{
			StartPoint = startPoint;
			Pattern = pattern;
			PillarType = pillarType;
		}

		public void SetFaceDirection(Vector2Int faceDirection)
		{
			FaceDirection = faceDirection;
		}

		public override bool IsCanSpawnObject(Layer map)
		{
			if (AvoidTypes.Count == 0) return true;

			// The check depends on the pillar type, and the Pattern is not read. Types other than
			// the three torch types always pass.
			switch (PillarType)
			{
				case TileTypes.TorchGround:
					var checkLeft = new Vector2Int(StartPoint.x - 1, StartPoint.y);
					if (AvoidTypes.Contains(map.GetTile(checkLeft))) return false;

					var checkRight = new Vector2Int(StartPoint.x + 1, StartPoint.y);
					if (AvoidTypes.Contains(map.GetTile(checkRight))) return false;

					var checkDown = new Vector2Int(StartPoint.x, StartPoint.y - 1);
					if (AvoidTypes.Contains(map.GetTile(checkDown))) return false;

					var checkUp = new Vector2Int(StartPoint.x, StartPoint.y + 1);
					if (AvoidTypes.Contains(map.GetTile(checkUp))) return false;
					break;

				case TileTypes.TorchSingle:
					// FaceDirection stays at zero unless SetFaceDirection is called, and then this
					// reads StartPoint itself.
					var check = new Vector2Int(StartPoint.x, StartPoint.y) + FaceDirection;
					if (AvoidTypes.Contains(map.GetTile(check))) return false;
					break;

				case TileTypes.TorchDouble:
					var checkWall = new Vector2Int(StartPoint.x, StartPoint.y) + FaceDirection;
					if (AvoidTypes.Contains(map.GetTile(checkWall))) return false;

					// The cell opposite the face direction is checked as well, so both sides of
					// the double torch must be clear.
					var checkFloor = new Vector2Int(StartPoint.x, StartPoint.y) - FaceDirection;
					if (AvoidTypes.Contains(map.GetTile(checkFloor))) return false;
					break;
			}

			return true;
		}
	}

	public class CornerWallAroundCheckProcess : AroundCheckProcess
	{
		protected bool IsSingle = true;
		protected CornerTypes CornerType = CornerTypes.Undefined;

		protected Vector2Int CheckOffset = Vector2Int.zero;

		public CornerWallAroundCheckProcess(bool isSingle, CornerTypes cornerType)
		{
			IsSingle = isSingle;
			CornerType = cornerType;
		}

		public void SetCheckOffset(Vector2Int checkOffset)
		{
			CheckOffset = checkOffset;
		}

		public override bool IsCanSpawnObject(Layer map)
		{
			if (AvoidTypes.Count == 0) return true;

			// When IsSingle is false, every spot passes. CornerType is not read here.
			if (IsSingle)
			{
				var wallSingleOffset = new Vector2Int(StartPoint.x + CheckOffset.x, StartPoint.y + CheckOffset.y);
				for (var i = 0; i < Pattern.width; ++i)
				{
					var rowPoint = new Vector2Int(wallSingleOffset.x + i * CheckOffset.x, wallSingleOffset.y);
					// Starts one CheckOffset step away from StartPoint and walks width cells along
					// x and along y, each scaled by the offset. For example, StartPoint (0,0),
					// CheckOffset (1,-1) and width 2 read (1,-1), (2,-1) and (1,-2). A zero offset
					// component keeps that walk on the base cell.
					var columnPoint = new Vector2Int(wallSingleOffset.x, wallSingleOffset.y + i * CheckOffset.y);
					if (AvoidTypes.Contains(map.GetTile(rowPoint))) return false;
					if (AvoidTypes.Contains(map.GetTile(columnPoint))) return false;
				}
			}

			return true;
		}
	}
}
