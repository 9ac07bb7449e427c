/*
 * Layer holds one floor of the dungeon as a grid of integer tile ids, where 0 means empty, and it
 * answers tile-type queries on that grid. Its main work is to break runs of walls, floors, water,
 * edges and corners into rectangles or placement records for later processes. Many of these passes
 * are destructive. mergeWater, mergeWall, mergeFloor, findHorWall, cornerTypeProcess and the merge
 * helpers overwrite the cells they have consumed, with 0 or with a checkDataPack's
 * OnUsedToSetTileType. Later scans skip those cells, so the order of calls matters, and callers
 * that still need the original grid must work on a copy. createGroupByRule builds a scratch Layer
 * of marker values, assigns wall group ids through wallGroupProcess, and copies the non-zero
 * results into a WallMap. The static FindPlacedPosition searches a set of layers for a free
 * rectangle along a vector, then at random angles, then by sliding sideways.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Quabetro.Dungeon.Theme;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Dungeon.Tiled.MetaMap;
using UnityEngine;
using Logger = Quabetro.Dungeon.Logger;
using Object = UnityEngine.Object;

namespace Quabetro.Dungeon.Tiled
{
	public class Layer : GridData<int>, IGroupName, ILayer, IHierarchy, IHeight
	{
		public static int CeilingHeight => 4;
		
		/// <summary>
		/// Top-left cell of the first non-empty tile, set only by CalcAnchor; x is the column and y
		/// is the row of the flat data index.
		/// </summary>
		public Vector2Int Anchor;
		public string GroupName { get; set; } = Tmx.DefaultGroup;

		/// <summary>
		/// Matched against the enum names of a check pack's usable tile types in cornerTypeProcess,
		/// to decide whether inner corners get the shifted arm marking.
		/// </summary>
		private const string getFixTargetRegex = "(Edge|Handrail)";

		/// <summary>
		/// Value of an empty cell; isValid, IsVoid and GetTile all treat 0 as nothing placed.
		/// </summary>
		protected override int empty_ { get => 0; }

		public Layer()
		{
		}

		public Layer(int width, int depth)
		{
			Create(width, depth);
		}

		/// <summary>
		/// Only positive ids count as valid; 0 and any negative marker ids written by the merge
		/// helpers (for example -2 or -10) are treated as not valid by the base grid.
		/// </summary>
		protected override bool isValid(int v)
		{
			return v > 0;
		}

		public int Hierarchy { get; set; }
		public float HierarchyOffset { get; set; }
		public float UnityY => ((IHierarchy)this).Height + Height * Tmx.AreaHeight + HierarchyOffset;
		public float Height { get; set; }

		GridData<int> ILayer.grid_ => this;

		/// <summary>
		/// Finds the first non-zero value in the flat row-major data_ and converts its index into a
		/// column and row. When every cell is 0, firstNonZero is 0, IndexOf finds index 0 and the
		/// anchor becomes (0,0).
		/// </summary>
		public void CalcAnchor()
		{
			var firstNonZero = data_.FirstOrDefault(v => v != 0);
			var key = Array.IndexOf(data_, firstNonZero);

			// The index is split by Width, matching the row layout.
			this.Anchor.x = key % this.Width;
			// Example: Width 10 and flat index 23 give column 23 % 10 = 3 and row 23 / 10 = 2, so
			// Anchor is (3,2).
			this.Anchor.y = key / this.Width;
		}

		public bool IsWater(int x, int y)
		{
			var type = (TileTypes)Get(x, y);
			return type == TileTypes.WaterA;
		}

		/// <summary>
		/// Throws unless the requested type is a ground type, an edge type or Ground itself. The
		/// cell then counts as floor when it holds exactly that type, or when it holds Structure or
		/// StructureFog, so structures join every floor run that mergeFloor builds.
		/// </summary>
		public bool IsFloor(int x, int y, TileTypes type)
		{
			var t = (int)type;
			if(!t.IsGround() && !t.IsEdge() && !(type == TileTypes.Ground))
				throw new Exception(Game.Marker.D("typeは、床ではありません.").Text);
			var target = (TileTypes)Get(x, y);
			return target == type || target == TileTypes.Structure || target == TileTypes.StructureFog;
		}

		/// <summary>
		/// Row-major search from (0,0) that returns the first cell the predicate accepts. When
		/// nothing matches it returns default (0,0), which is also what a match at the origin
		/// returns; IsValidFirst is the helper that tells the two apart.
		/// </summary>
		public Vector2Int FirstGrid(Predicate<(int, int)> pred)
		{
			for(var y = 0; y < Depth; ++y)
			{
				for(var x = 0; x < Width; ++x)
				{
					if(pred((x, y)))
					{
						return new Vector2Int(x, y);
					}
				}
			}
			return default(Vector2Int);
		}

		/// <summary>
		/// Resumes a row-major search at last instead of the origin. start.x becomes 0 once a row
		/// reaches its last column, and since the inner loop reads start.x each time it restarts,
		/// later rows are scanned from column 0. A miss returns default (0,0), as FirstGrid does.
		/// </summary>
		public Vector2Int FirstGridWithLastStart(Vector2Int last, Predicate<(int, int)> pred)
		{
			var start = last;
			for(var y = start.y; y < Depth; ++y)
			{
				for(var x = start.x; x < Width; ++x)
				{
					if(x == Width - 1)
					{
						start.x = 0;
					}

					if(pred((x, y)))
					{
						return new Vector2Int(x, y);
					}
				}
			}
			return default(Vector2Int);
		}

		/// <summary>
		/// GetWalls, GetFloors and GetWaterts all consume the cells they report. The merge helpers
		/// write 0 into every cell they put into a rectangle, so after a call those tiles are gone
		/// from this layer.
		/// </summary>
		public HashSet<RectInt> GetWalls(GridData<int> wallMap)
		{
			var result = new HashSet<RectInt>();
			mergeWall(result, wallMap);
			return result;
		}
		public HashSet<RectInt> GetFloors(PaletteTable paletteTable_, TileTypes type)
		{
			var result = new HashSet<RectInt>();
			mergeFloor(result, paletteTable_, type);
			return result;
		}
		public HashSet<RectInt> GetWaterts()
		{
			var result = new HashSet<RectInt>();
			mergeWater(result);
			return result;
		}
		
		/// <summary>
		/// Greedy rectangle cover of WaterA cells. It takes the first water cell in row order,
		/// extends right to get the width, extends down while each whole row of that width is
		/// water, clears the cells it takes, adds the rectangle and recurses until FirstGrid finds
		/// no more water. The recursion depth equals the number of rectangles produced.
		/// </summary>
		void mergeWater(HashSet<RectInt> waters)
		{
			var start = FirstGrid((p) => IsWater(p.Item1, p.Item2));

			// A miss from FirstGrid comes back as (0,0), so this check ends the recursion both
			// when no water is left and when the first water cell found is the one at the origin.
			if(start == default(Vector2Int))
			{
				return;
			}

			var startX = start.x;
			var startZ = start.y;
			var area = new RectInt()
			{
				x = startX,
				y = startZ,
				width = 1,
				height = 1
			};

			var width = 0;
			// Clears each cell as it is counted. Example: water at x 4, 5 and 6 on row 2 and none
			// at x 7 gives width 3, with those three cells set to 0.
			for(int x = 0; IsWater(startX + x, startZ); ++x)
			{
				Set(startX + x, startZ, 0, false);
				width = x + 1;
			}

			area.width = width;

			//左上
			var height = 1;
			// A row below is taken only when all width cells are water. Example: width 3 with row
			// 3 fully water and row 4 missing one cell gives height 2.
			for(int z = startZ + 1; z < Depth; ++z)
			{
				if(!Enumerable.Range(startX, width).All(x => IsWater(x, z)))
				{
					break;
				}

				for(int x = startX; x < startX + width; ++x)
				{
					Set(x, z, 0, false);
				}

				++height;
			}

			area.height = height;

			waters.Add(area);
			// The recursion finds the next rectangle only because this one's cells were already
			// zeroed; without the clearing above, FirstGrid would return the same start forever.
			mergeWater(waters);

			return;
		}

		/// <summary>
		/// Wall cover that makes strips one cell thick. wallMap decides the orientation: when the
		/// cell to the right has the same wallMap value as the start, the run goes horizontally
		/// along this layer's walls; when the cell below matches, it goes vertically. Every taken
		/// cell is zeroed before recursing.
		/// </summary>
		void mergeWall(HashSet<RectInt> walls, GridData<int> wallMap)
		{
			var start = FirstGrid(p => IsWall(p.Item1, p.Item2));

			if(start == default(Vector2Int))
			{
				return;
			}

			var startX = start.x;
			var startZ = start.y;
			var type = wallMap.Get(startX, startZ);
			var area = new RectInt()
			{
				x = startX,
				y = startZ,
				width = 1,
				height = 1
			};

			// Example: wallMap holds 5 at (2,1) and (3,1), and the layer has walls at x 2, 3 and 4
			// on row 1. The run goes right, clears the three cells and gives width 3. The length
			// comes from IsWall on this layer, not from wallMap.
			if(wallMap.Get(startX + 1, startZ) == type)
			{
				for(int x = 0; IsWall(startX + x, startZ); ++x)
				{
					Set(startX + x, startZ, 0, false);
					area.width = x + 1;
				}
			}

			// The vertical run starts again at z 0, so when both checks pass, the start cell
			// (already cleared by the horizontal run) is no longer a wall and the loop stops at
			// once, keeping the height at 1.
			if(wallMap.Get(startX, startZ + 1) == type)
			{
				for(int z = 0; IsWall(startX, startZ + z); ++z)
				{
					Set(startX, startZ + z, 0, false);
					area.height = z + 1;
				}
			}
			else
			{
				// This branch runs whenever the cell below has a different wallMap value. It
				// clears the start cell, which the horizontal run has usually cleared already; for
				// an isolated wall cell it is the only clearing, and without it the recursion
				// would find the same cell again.
				Set(startX, startZ, 0, false);
			}

			walls.Add(area);
			mergeWall(walls, wallMap);

			return;
		}

		/// <summary>
		/// Like mergeWater, but the rectangles are also split wherever the palette changes.
		/// paletteTable_ may be null; then every GetPalette lookup yields null, all palettes
		/// compare equal, and only the floor type limits the rectangles.
		/// </summary>
		void mergeFloor(HashSet<RectInt> grounds, PaletteTable paletteTable_, TileTypes type)
		{
			var start = FirstGrid((p) => IsFloor(p.Item1, p.Item2, type));

			if(start == default(Vector2Int))
			{
				return;
			}

			var startX = start.x;
			var startZ = start.y;
			var area = new RectInt()
			{
				x = startX,
				y = startZ,
				width = 1,
				height = 1
			};

			var width = 0;
			var prevPalette = paletteTable_?.GetPalette(startX, startZ);
			var palette = prevPalette;
			// palette is read one cell ahead, after each cell is taken, so the loop stops at the
			// first cell whose palette differs from the one before it. Example: palettes A, A, B
			// along the row give width 2.
			for(int x = 0; IsFloor(startX + x, startZ, type) && prevPalette == palette; ++x)
			{
				prevPalette = palette;
				Set(startX + x, startZ, 0, false);
				width = x + 1;
				palette = paletteTable_?.GetPalette(startX + x + 1, startZ);
			}

			area.width = width;

			//左上
			var height = 1;
			for(int z = startZ + 1; z < Depth; ++z)
			{
				palette = paletteTable_?.GetPalette(startX, z);
				// Each lower row must match the type and the palette that prevPalette holds.
				// palette here is read from the row's first column and becomes prevPalette for the
				// next row.
				if(!Enumerable.Range(startX, width).All(x => IsFloor(x, z, type)
				                                             && paletteTable_?.GetPalette(x, z) == prevPalette))
				{
					break;
				}

				prevPalette = palette;

				for(int x = startX; x < startX + width; ++x)
				{
					Set(x, z, 0, false);
				}

				++height;
			}

			area.height = height;
			
			grounds.Add(area);
			mergeFloor(grounds, paletteTable_, type);
			
			return;
		}

		/// <summary>
		/// ファイルに出力する
		/// </summary>
		/// <param name="fileName"></param>
		public override void DumpToFile(string fileName, RectInt range = default)
		{
			// Writes only this layer through Util.DumpToFile; the range argument is not passed on,
			// so the whole grid is written.
			Util.DumpToFile(Enumerable.Empty<Layer>().Append(this), fileName);
		}

		/// <summary>
		/// 壁修正
		/// </summary>
		/// <param name="dir"></param>
		/// <exception cref="Exception"></exception>
		public void FixWall(Direction dir)
		{
			// The bounds are inclusive on both ends (<= below), so the ranges reach index
			// Depth or Width, one past the last cell. Get and Set handle out-of-range indices
			// there.
			int xStart, xEnd, yStart, yEnd;
			switch(dir)
			{
				case Direction.North:
					(xStart, xEnd, yStart, yEnd) = (0, Width, 0, 0);
					break;
				case Direction.South:
					(xStart, xEnd, yStart, yEnd) = (0, Width, Depth - 1, Depth - 1);
					break;
				case Direction.West:
					(xStart, xEnd, yStart, yEnd) = (0, 0, 0, Depth);
					break;
				case Direction.East:
					(xStart, xEnd, yStart, yEnd) = (Width - 1, Width - 1, 0, Depth);
					break;
				default:
					// Direction.None or any other value that is not one of the four sides has no
					// border to fix and throws.
					throw new Exception(Game.Marker.D("").Text);
			}

			for(int y = yStart; y <= yEnd; ++y)
			{
				for(int x = xStart; x <= xEnd; ++x)
				{
					var id = Get(x, y);
					if(id.IsWall())
					{
						// Adds 400 to each wall id found on the chosen border row or column and
						// leaves other ids alone. The last argument to Set is false, as in most
						// writes in this class.
						Set(x, y, id + 400, false);
					}
				}
			}
		}

		
		/// <summary>
		/// Scans the whole grid and replaces every id in 321..330, or any id of 999 and above, with
		/// 1. All other ids stay unchanged.
		/// </summary>
		public void Clean()
		{
			for(var z = 0; z < Depth; ++z)
			{
				for(var x = 0; x < Width; ++x)
				{
					var id = Get(x, z);
					if(id >= 321 && id <= 330 || id >= 999)
					{
						Set(x, z, 1, false);
					}
				}
			}
		}

		//GridDataのResetとGridDataItemのResetで区別がしにくかったのでこちらをオーバーライド
		public override void Clear()
		{
			// Only forwards to the base Clear; the override exists so Layer has its own Clear
			// entry point.
			base.Clear();
		}

		/// <summary>
		/// 空き地があるか
		/// </summary>
		/// <param name="x1"></param>
		/// <param name="z1"></param>
		/// <param name="x2"></param>
		/// <param name="z2"></param>
		/// <returns></returns>
		public bool IsVoid(int x1, int z1, int x2, int z2)
		{
			Logger.Log($"{Height}, {Hierarchy} の空き地検索: ({x1}, {z1}), ({x2}, {z2})", $"Layer.{nameof(IsVoid)}");
			// Negative corners fail at once. The two corners may be given in either order, since
			// they are swapped into ascending order below.
			if(x1 < 0 || z1 < 0 || x2 < 0 || z2 < 0)
			{
				return false;
			}

			if(x1 > x2)
			{
				(x1, x2) = (x2, x1);
			}
			if(z1 > z2)
			{
				(z1, z2) = (z2, z1);
			}

			// x2 and z2 are exclusive ends, so x2 == Width is allowed. Example: a 3x2 box at (5,4)
			// is checked as IsVoid(5,4,8,6) and covers columns 5..7 and rows 4..5.
			if(x2 > Width || z2 > Depth)
			{
				return false;
			}

			// The box is free only when every cell in it equals empty_; a zero-sized box (x1 == x2
			// or z1 == z2) never enters the loop and counts as free.
			for(var z = z1; z < z2; ++z)
			{
				for(var x = x1; x < x2; ++x)
				{
					if(Get(x, z) != empty_)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// For every cell holding 3, each of its eight neighbours that is 0 becomes 2 and is added
		/// to the returned list. The scan only reacts to 3s, so the 2s it writes never start
		/// another ring, and a neighbour shared by two 3s is listed once because the second visit
		/// sees 2.
		/// </summary>
		public List<Vector2Int> MappingWall()
		{
			var mapped = new List<Vector2Int>();
			void isMapping(int x, int y)
			{
				if(Get(x, y) == 0)
				{
					Set(x, y, 2);
					mapped.Add(new Vector2Int(x, y));
				}
			}
			
			for(var y = 0; y < Depth; ++y)
			{
				for(var x = 0; x < Width; ++x)
				{
					var tile = Get(x, y);
					if(tile == 3)
					{
						isMapping(x - 1, y - 1);
						isMapping(x, y - 1);
						isMapping(x + 1, y - 1);
						isMapping(x - 1, y);
						isMapping(x + 1, y);
						isMapping(x - 1, y + 1);
						isMapping(x, y + 1);
						isMapping(x + 1, y + 1);
					}
				}
			}

			return mapped;
		}

		/// <summary>
		/// Stamps id into the area covered by each grid in source.Map, shifted by source.Position.
		/// The first Set that fails either dumps this layer to a file and throws (when ignoreError
		/// is false) or logs a warning and stops the whole mapping, leaving earlier writes in
		/// place.
		/// </summary>
		public void Mapping(Tmx source, TileTypes id = TileTypes.Area1, bool ignoreError = true)
		{
			foreach(var layer in source.Map)
			{
				for(var z = 0; z < layer.Depth; ++z)
				{
					for(var x = 0; x < layer.Width; ++x)
					{
						if(!Set(x + source.Position.x, z + source.Position.z, (int)id))
						{
							var msg = Game.Marker.D(
								$"invalid positon, {x + source.Position.x}, {z + source.Position.z}\n{nameof(Width)}: {Width}, {nameof(Depth)}: {Depth}, size: {source.Size}").
								Text;
							if(!ignoreError)
							{
								DumpToFile("FaildMapping.tmx");
								throw new Exception(msg);
							}
							Logger.LogWarning(msg ?? "");
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// 設置位置の取得
		/// </summary>
		/// <param name="targets"></param>
		/// <param name="origin"></param>
		/// <param name="vector"></param>
		/// <param name="offset"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		public static (int x, int z) FindPlacedPosition(IEnumerable<Layer> targets, Vector3 origin, Vector3 vector, Vector3 offset, Vector2 size, IEnumerable<Direction> subDirs = null)
		{
			// The returned (x,z) is the corner of a size.x by size.y box. (0,0) is the failure
			// value, returned when no placement is found by the straight try, the angled tries or
			// the sideways slide.
			Logger.Log($"{origin}, {vector}, {offset}, {size}", $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
			var (x, z) = (0, 0);

			// The straight placement is tried 80% of the time, and always for vectors no longer
			// than twice Connection.DefaultWidth. The box corner sits at origin + vector - offset,
			// truncated to int.
			if(Randomizer.RandomProb(80) || vector.magnitude <= Connection.DefaultWidth * 2)
			{
				// 直線で検索
				(x, z) = ((int)(origin.x + vector.x - offset.x), (int)(origin.z + vector.z - offset.z));
				if(targets.All(v => (v.IsVoid(x, z, x + (int)size.x, z + (int)size.y))))
				{
					Logger.Log("直線で繋ぐ", $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
					return (x, z);
				}
			}

			// 直線が不成立の場合は、角度を曲げて検索
			var deg = new LotteryBox<int>(Enumerable.Range(-45, 91));
			do
			{
				var d = deg.Pick();

				var result = Quaternion.Euler(0f, d, 0f) * vector;

				(x, z) = ((int)(origin.x + result.x - offset.x), (int)(origin.z + result.z - offset.z));
			} while(targets.Any(v => !v.IsVoid(x, z, x + (int)size.x, z + (int)size.y)) && deg.CanPick);

			// When an angle fits, deg can usually still pick, so this block is skipped and the
			// rotated position is returned; only a failed angle search falls through to the
			// sideways slide.
			var slideDir = default(Direction);
			// それでも見つからない場合は処理を停止
			if(!deg.CanPick)
			{
				// With no subDirs, or with a random pick of Direction.None, the search gives up
				// and returns (0,0).
				if(subDirs == null
				   || (slideDir = Randomizer.RandomAt(subDirs)) == Direction.None)
				{
					return (0, 0);
				}

				// 垂直方向に少しだけ移動

				(x, z) = ((int)(origin.x + vector.x - offset.x), (int)(origin.z + vector.z - offset.z));
				var dir = vector.ToDirection();
				Logger.Log("水平探索候補. " + subDirs.ToText(","), $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
				Logger.Log($"確定. {(slideDir)}", $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
				// When the vector's own direction is among the allowed slide directions it
				// overrides the random pick, so the box is pushed further along the vector instead
				// of sideways.
				if(subDirs.Contains(dir))
				{
					Logger.Log($"{slideDir} に延伸. ", $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
					slideDir = dir;
				}

				// Steps one cell at a time in slideDir while the box overlaps something and its
				// corner stays inside the first target's width and depth less the box size.
				do
				{
					switch(slideDir)
					{
						case Direction.North:
							z--;
							break;
						case Direction.South:
							z++;
							break;
						case Direction.East:
							x++;
							break;
						case Direction.West:
							x--;
							break;
						default:
							throw new Exception(Game.Marker.D($"不正な方角:{slideDir}").Text);
					}
				} while(targets.Any(v => !v.IsVoid(x, z, x + (int)size.x, z + (int)size.y))
				        && CSharpExtensions.IsRange(x, 0, targets.First().Width - (int)size.x)
				        && CSharpExtensions.IsRange(z, 0, targets.First().Depth - (int)size.y));

				// After the slide, the box moves a further corridor length in the same direction,
				// and that final spot is checked once more; an overlap there resets the result to
				// (0,0).
				var length = MetaData.CalcCorridorLength();
				switch(slideDir)
				{
					case Direction.North:
						z -= length;
						break;
					case Direction.South:
						z += length;
						break;
					case Direction.East:
						x += length;
						break;
					case Direction.West:
						x -= length;
						break;
				}

				if(targets.Any(v => !v.IsVoid(x, z, x + (int)size.x, z + (int)size.y)))
				{
					Logger.Log("水平探索失敗.", $"{nameof(Layer)}.{nameof(FindPlacedPosition)}");
					(x, z) = (0, 0);
				}
			}

			return (x, z);
		}

		/// <summary>
		/// Tells a FirstGrid miss, which also returns (0,0), apart from a real hit: it is true only
		/// when the point is (0,0) and that cell holds Undefined.
		/// </summary>
		public bool IsValidFirst(Vector2Int first)
		{
			return first.IsZero() && IsTargetType(first.x, first.y, TileTypes.Undefined);
		}

		public bool IsWall(int x, int y)
		{
			return Get(x, y).IsWall();
		}

		/// <summary>
		/// Outside the grid, only Undefined counts as a match, so border checks for Undefined treat
		/// the outside as Undefined.
		/// </summary>
		public bool IsTargetType(int x, int z, TileTypes type)
		{
			if(!(x >= 0 && x < Width) || !(z >= 0 && z < Depth))
			{
				return type == TileTypes.Undefined;
			}

			return Get(x, z) == (int)type;
		}

		/// <summary>
		/// Returns 1 or 0 so callers can add neighbour hits, as getCornerParts does with the has*
		/// counts; outside the grid it always returns 0, even when types contains Undefined.
		/// </summary>
		public int IsTargetTypesToInt(int x, int z, IEnumerable<TileTypes> types)
		{
			if(!(x >= 0 && x < Width) || !(z >= 0 && z < Depth))
			{
				return 0;
			}

			return IsTargetType(x, z, types) ? 1 : 0;
		}

		/// <summary>
		/// Maps both an out-of-range position and an empty cell to Undefined, so callers cannot
		/// tell the border from an empty tile.
		/// </summary>
		public TileTypes GetTile(Vector2Int position)
		{
			if(!(position.x >= 0 && position.x < Width) || !(position.y >= 0 && position.y < Depth))
			{
				return TileTypes.Undefined;
			}
			var tileId = Get(position.x, position.y);
			if(tileId.Equals(empty_))
			{
				return TileTypes.Undefined;
			}
			return (TileTypes)tileId;
		}

		/// <summary>
		/// Out of range, the compared value stays 0, so an off-grid cell matches only when types
		/// contains the enum member whose value is 0. types is enumerated again on every step
		/// through Count and ElementAt.
		/// </summary>
		public bool IsTargetType(int x, int z, IEnumerable<TileTypes> types)
		{
			var targetType = 0;

			if(!(x >= 0 && x < Width) || !(z >= 0 && z < Depth))
			{
			}
			else
			{
				targetType = Get(x, z);
			}

			for(var i = 0; i < types.Count(); i++)
			{
				if(targetType == (int)types.ElementAt(i))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Collects the distinct raw ids of the whole grid and then casts them, so ids with no
		/// named TileTypes member are also returned.
		/// </summary>
		public HashSet<TileTypes> GetMapAllTileTypes()
		{
			var result = new HashSet<int>();
			for(int z = 0; z < Depth; z++)
			{
				for(int x = 0; x < Width; x++)
				{
					result.Add(Get(x, z));
				}
			}
			return result.Select(i => (TileTypes)i).ToHashSet();
		}


		/// <summary>
		/// The scan keeps the smallest matching x and z in x and y, and the largest matching x and
		/// z in width and height. After padding, width and height are used as exclusive end
		/// coordinates rather than sizes, which is how createGroupByRule and WriteTargetIdTo loop
		/// over the result.
		/// </summary>
		public RectInt GetFitRect(TileTypes[] checkTypes, int extarRange = 0)
		{
			var fitRect = new RectInt(Width, Depth, 0, 0);

			for(int z = Depth - 1; z >= 0; z--)
			{
				for(int x = Width - 1; x >= 0; x--)
				{
					if(IsTargetType(x, z, checkTypes))
					{
						fitRect.x = Mathf.Min(fitRect.x, x);
						fitRect.y = Mathf.Min(fitRect.y, z);
						fitRect.width = Mathf.Max(fitRect.width, x);
						fitRect.height = Mathf.Max(fitRect.height, z);
					}
				}
			}

			// Example: matches spanning x 3..5 and z 2..4 with extarRange 1 give x = max(3-1-1,0)
			// = 1 and width = min(5+1+1,Width) = 7, so x runs 1..6. With no match, x starts at
			// Width and width at 0, giving x = Width-2-extarRange and an end of 1+extarRange.
			fitRect.x = Mathf.Max(fitRect.x - 1 - extarRange, 0);
			fitRect.y = Mathf.Max(fitRect.y - 1 - extarRange, 0);
			fitRect.width = Mathf.Min(fitRect.width + 1 + extarRange, Width);
			fitRect.height = Mathf.Min(fitRect.height + 1 + extarRange, Depth);

			return fitRect;
		}


		/// <summary>
		/// Lists matching cells in row-major order (z outer, x inner); the merge helpers depend on
		/// this order to start each rectangle at its lowest row and leftmost column. Returns
		/// whether any cell matched.
		/// </summary>
		public bool GetUseableTiles(TileTypes[] useTileTypes, out List<Vector2Int> gotResult)
		{
			gotResult = new List<Vector2Int>();

			for(int z = 0; z < Depth; z++)
			{
				for(int x = 0; x < Width; x++)
				{
					if(IsTargetType(x, z, useTileTypes))
					{
						gotResult.Add(new Vector2Int(x, z));
					}
				}
			}

			return gotResult.Count() != 0;
		}


		/// <summary>
		/// Splits one wall strip into pieces chosen from patternList, walking cells column by
		/// column in a scratch map. Each piece is a rectangle in strip-local coordinates, paired
		/// with its pattern index. Pillar positions are added to pillarSetupDate as zero-thickness
		/// rectangles along the way. Tall strips (height greater than width) have every pattern
		/// rotated.
		/// </summary>
		public HashSet<KeyValuePair<RectInt, int>> GetWallPartsFromWallRect(RectInt wallRect, List<Pattern> patternList, HashSet<RectInt> pillarSetupDate, int minSpawnPillarSpace)
		{
			var parts = new HashSet<KeyValuePair<RectInt, int>>();

			bool isNeedRotation = wallRect.width < wallRect.height;

			int wallWidth = Mathf.Max(wallRect.width, 1);
			int wallHeigh = Mathf.Max(wallRect.height, 1);

			// The usable ends are rounded down to even numbers, so pieces wider than one cell
			// cannot cover the last cell of an odd strip. Example: width 5 gives an end of 4, so
			// only single-cell fills can cover column 4.
			int PillarSpaceWidthEnd = wallWidth % 2 == 0 ? wallWidth : wallWidth - 1;
			int PillarSpaceHeighEnd = wallHeigh % 2 == 0 ? wallHeigh : wallHeigh - 1;

			if(wallWidth == 0 || wallHeigh == 0)
			{
				return parts;
			}

			// Map2d marks filled cells with a non-zero value; any non-zero cell is skipped by the
			// main loop and blocks checkCanPlaceWallPart.
			int[,] Map2d = new int[wallWidth, wallHeigh];

			// Fallback two-cell piece, made one-by-two on rotated strips; it is recorded as
			// pattern index 1.
			var filherPattern = new Pattern()
			{
				width = 2,
				height = 1
			};
			if(isNeedRotation)
			{
				filherPattern = new Pattern()
				{
					width = 1,
					height = 2
				};
			};

			var Index = new Pattern()
			{
				width = 0,
				height = 0
			};

			// Index.width is the column and Index.height the row. A step moves down the column by
			// nextRange cells and wraps to the top of the next column once past the bottom, so a
			// horizontal strip of height 1 advances one column per step whatever the range.
			void nextIndex(int nextRange)
			{
				if(Index.width > wallWidth)
				{
					return;
				}

				Index.height += nextRange;
				if(Index.height >= wallHeigh)
				{
					Index.height = 0;
					Index.width++;
				}
			};

			// -1 ends mean the full size. A 1x1 wall accepts only patterns no bigger than 1x1.
			// Otherwise a piece fails when any of its cells lies beyond an end greater than 1, or
			// on an already filled cell.
			bool checkCanPlaceWallPart(Pattern pattern, Pattern currentIndex, int reachWidthEnd, int reachHeighEnd)
			{
				if(reachWidthEnd == -1)
				{
					reachWidthEnd = wallWidth;
				}
				if(reachHeighEnd == -1)
				{
					reachHeighEnd = wallHeigh;
				}
				if(wallWidth == 1 && wallHeigh == 1)
				{
					return pattern.width <= wallWidth && pattern.height <= wallHeigh;
				}

				for(int x = 0; x < pattern.width; x++)
				{
					for(int y = 0; y < pattern.height; y++)
					{
						// Ends of 0 or 1 disable the bound check on that axis, so in a strip one
						// cell thick the other axis alone limits the piece. Indexing Map2d past
						// its size then throws, and the catch below ends the split early.
						if((reachHeighEnd > 1 && currentIndex.height + y >= reachHeighEnd)
							|| (reachWidthEnd > 1 && currentIndex.width + x >= reachWidthEnd))
						{
							return false;
						}
						if(Map2d[currentIndex.width + x, currentIndex.height + y] != 0)
						{
							return false;
						}
					}
				}
				return true;
			};

			// Stamps the piece's width into every cell it covers (or its height for a zero-width
			// piece) and records the piece; only non-zero values matter for later checks.
			void fillerMap(int startX, int startY, int fillWidth, int fillHeigh, int currentPatternIndex)
			{
				if(fillWidth > 0 && fillHeigh > 0)
				{
					for(int x = 0; x < fillWidth; x++)
					{
						for(int y = 0; y < fillHeigh; y++)
						{
							Map2d[startX + x, startY + y] = fillWidth;
						}
					}
				}
				else
				{
					for(int y = 0; y < fillHeigh; y++)
					{
						Map2d[startX, startY + y] = fillHeigh;
					}
				}
				parts.Add(new KeyValuePair<RectInt, int>(new RectInt()
				{
					x = startX,
					y = startY,
					width = fillWidth,
					height = fillHeigh
				}, currentPatternIndex));
			};

			int count = 0;
			try
			{
				while(Index.width < wallWidth)
				{
					if(Map2d[Index.width, Index.height] == 0)
					{
						// A random pattern index is drawn starting at 1, so patternList[0] is
						// never picked here. Placement then falls back to the two-cell filler and
						// finally to a 1x1 piece recorded as index 0.
						int randomPatternIndex = Randomizer.RandomRange(1, patternList.Count - 1);
						Pattern RandomSelectPattern = patternList[randomPatternIndex];
						// On a tall strip the picked pattern is swapped to height x width, so it
						// runs along the strip's length.
						if(isNeedRotation)
						{
							RandomSelectPattern = new Pattern()
							{
								width = RandomSelectPattern.height,
								height = RandomSelectPattern.width
							};
						}
						if(checkCanPlaceWallPart(RandomSelectPattern, Index, PillarSpaceWidthEnd, PillarSpaceHeighEnd))
						{
							fillerMap(Index.width, Index.height, RandomSelectPattern.width, RandomSelectPattern.height, randomPatternIndex);
							nextIndex(RandomSelectPattern.width);
						}
						else if(checkCanPlaceWallPart(filherPattern, Index, PillarSpaceWidthEnd, PillarSpaceHeighEnd))
						{
							RandomSelectPattern = filherPattern;
							fillerMap(Index.width, Index.height, filherPattern.width, filherPattern.height, 1);
							nextIndex(filherPattern.width);
						}
						else
						{
							RandomSelectPattern = new Pattern()
							{
								height = 1,
								width = 1
							};
							fillerMap(Index.width, Index.height, 1, 1, 0);
							nextIndex(1);
						}
						// Runs after every placement, whichever of the three branches placed the
						// piece.
						checkIsCanSpawnPillar(ref count, isNeedRotation, minSpawnPillarSpace, Index, PillarSpaceWidthEnd, PillarSpaceHeighEnd, RandomSelectPattern, pillarSetupDate, parts);
					}
					else
					{
						nextIndex(1);
					}
				}
			}
			catch(Exception e)
			{
				// Any exception, such as an index past Map2d, only gets logged; the pieces found
				// so far are still returned.
				UnityEngine.Debug.Log(e);
			}

			return parts;
		}


		/// <summary>
		/// counter adds the placed piece's length along the strip. When it reaches
		/// minSpawnPillarSpace (and some piece exists), counter resets and a pillar is recorded
		/// just past the piece, unless that point reaches the even end. Example:
		/// minSpawnPillarSpace 4 and pieces of length 2, 2 give a pillar after the second piece. A
		/// value of 0 or less disables pillars.
		/// </summary>
		void checkIsCanSpawnPillar(ref int counter, bool isNeedRotation, int minSpawnPillarSpace, Pattern index, int widthEnd, int heighEnd, Pattern gotPattern, HashSet<RectInt> pillarData, HashSet<KeyValuePair<RectInt, int>> parts)
		{
			if(minSpawnPillarSpace <= 0)
			{
				return;
			}
			counter += isNeedRotation ? gotPattern.height : gotPattern.width;
			if(counter >= minSpawnPillarSpace && parts.Count > 0)
			{
				counter = 0;
				if(isNeedRotation)
				{
					if(index.height + gotPattern.height >= heighEnd)
					{
						return;
					}
				}
				else
				{
					if(index.width + gotPattern.width >= widthEnd)
					{
						return;
					}
				}
				if(isNeedRotation)
				{
					// On rotated strips the pillar rectangle has width 0 and height 1, otherwise
					// width 1 and height 0, with its corner at the cell after the piece.
					pillarData.Add(new RectInt(index.width + gotPattern.width, index.height + gotPattern.height, 0, 1));
				}
				else
				{
					pillarData.Add(new RectInt(index.width + gotPattern.width, index.height + gotPattern.height, 1, 0));
				}
			}
		}

		/// <summary>
		/// Public entry for wall grouping; it only forwards to createGroupByRule.
		/// </summary>
		public void MakeGroup(Tmx tmx, WallMap wallMap, TileTypes[] checkDataPack)
		{
			createGroupByRule(tmx, wallMap, checkDataPack);
		}

		/// <summary>
		/// Writes group ids into wallMap for the wall tiles of this layer. Marker values 666, 777,
		/// 888 and 999 (with 555 and 444 from rewriting) are placed in a scratch grid next to run
		/// ends, pruned and rewritten by neighbour rules, extended into runs, and then handed to
		/// wallGroupProcess, which replaces marker sequences with wallMap group ids. Only non-zero
		/// scratch cells inside the fit rectangle are copied back.
		/// </summary>
		void createGroupByRule(Tmx tmx, WallMap wallMap, TileTypes[] useableTileTypes)
		{
			var enableLog = false;
			// Scratch grid of the same size; this layer is only read during grouping, apart from
			// the wallMap output.
			var gridData = new Layer()
			{
				Hierarchy = wallMap.Hierarchy
			};
			gridData.Create(Width, Depth);

			//ここにグループを識別するIDが入ります
			var groupIdList = new List<int>() { 0 };

			// The whole pass is limited to the bounding box of useableTileTypes, padded by 2 cells
			// (the 1 built into GetFitRect plus extarRange 1); markers outside it are never
			// written or copied.
			var topLeftFitRect = GetFitRect(useableTileTypes, extarRange: 1);
			if(enableLog)
			{
				wallMap.DumpToFile("WallMapId_Orinigal.txt", topLeftFitRect);
				DumpToFile("WallMapId_Orinigal.txt", topLeftFitRect);
			}

			// The first pass starts from cells holding the enum value 0, since a new one-element
			// array holds its default member; the second pass swaps in floor, water and abyss
			// types.
			var startCheckTypes = new TileTypes[1];
			var nextCheckTypes = new TileTypes[2] { TileTypes.WallA, TileTypes.WallWithTorch };
			var checkState = true;
			var OutSideFixedWallPoints = new HashSet<KeyValuePair<Vector2Int, int>>();

			// Runs at most twice. Pass one marks, prunes and runs the first wallGroupProcess, then
			// sets checkState false. Pass two marks and prunes again from the new start types and
			// leaves at the checkState test before grouping; its markers are grouped after the
			// loop.
			while(true)
			{
				// 準備 : 固定タイルの終点に、前後方向の探査格納位置を設定
				// 垂直なら、終点の右左
				// 水平なら、終点の頭と足元
				for(int y = topLeftFitRect.y; y < topLeftFitRect.height; y++)
				{
					for(int x = topLeftFitRect.x; x < topLeftFitRect.width; x++)
					{
						// For each start cell, setEndTile marks the wall cell just left of it with
						// 777 and the one just right with 666, provided that wall cell is still 0
						// in gridData.
						if(checkIsUsableTile(x, y, gridData) && IsTargetType(x, y, startCheckTypes))
						{
							setEndTile(x, y, 1, gridData, nextCheckTypes);
							setEndTile(x, y, -1, gridData, nextCheckTypes);
						}
					}
				}

				// 準備 : 固定タイルの始点に、前後の探査格納位置を設定
				// 水平なら、始点の右左
				// 垂直なら、始点の頭と足元
				for(int x = topLeftFitRect.x; x < topLeftFitRect.width; x++)
				{
					for(int y = topLeftFitRect.y; y < topLeftFitRect.height; y++)
					{
						// Second scan, column by column: setStratTile marks the wall cell below a
						// start cell with 888 and the one above with 999.
						if(checkIsUsableTile(x, y, gridData) && IsTargetType(x, y, startCheckTypes))
						{
							setStratTile(x, y, -1, gridData, nextCheckTypes);
							setStratTile(x, y, 1, gridData, nextCheckTypes);
						}
					}
				}

				if(enableLog)
				{
					gridData.DumpToFile("WallMapId_OutsideProcessBeforeRemoveInnderData.txt", topLeftFitRect);
				}

				// 予約地点から削除 : 始点の右左、終点の頭と足元に固定タイルが連続している場所は、光の照射方向が矛盾するので無効
				// 上下左右に隣接する予約地点が、それぞれx+=1方向用、x-=1方向用、y−=1方向用、y+=1方向用の場合に無効と判断する
				for(int z = topLeftFitRect.y; z < topLeftFitRect.height; z++)
				{
					for(int x = topLeftFitRect.x; x < topLeftFitRect.width; x++)
					{

						// Neighbours come from the scratch grid, not from this layer, so they
						// reflect the markers placed in this pass and any earlier one.
						var leftId = gridData.Get(x - 1, z);
						var rightId = gridData.Get(x + 1, z);
						var upTopId = gridData.Get(x, z - 1);
						var bottomId = gridData.Get(x, z + 1);
						var currentId = gridData.Get(x, z);
						switch(currentId)
						{
							case 666:
							case 777:
							case 888:
							case 999:
								{
									// A marker with no marked neighbour on any side is lifted out
									// into OutSideFixedWallPoints and cleared here; the
									// run-extension step after the loop handles it instead of the
									// pattern grouping.
									if(leftId == 0 && rightId == 0 && upTopId == 0 && bottomId == 0)
									{
										OutSideFixedWallPoints.Add(new KeyValuePair<Vector2Int, int>(new Vector2Int(x, z), currentId));
										gridData.Set(x, z, 0, false);
										continue;
									}
									break;
								}
						}

						// Only WallA and WallWithTorch cells of this layer take part in the
						// rewrite rules below.
						if(!IsTargetType(x, z, nextCheckTypes))
						{
							continue;
						}

						// checkIsUsableTile is false for the four marker values, so this branch
						// rewrites an existing marker from its neighbours, and the else-if chain
						// below turns an unmarked wall cell into a marker. Later cells in the same
						// scan already see the rewritten values.
						if(!checkIsUsableTile(x, z, gridData))
						{
							switch(currentId)
							{
								case 888:
									if(rightId == 999 && bottomId == 777)
									{
										gridData.Set(x, z, 555, false);
									}
									break;
								case 999:
									if(leftId == 888 && rightId == 888)
									{
										gridData.Set(x, z, 888, false);
									}
									if(leftId == 999 && upTopId == 777)
									{
										gridData.Set(x, z, 666, false);
									}
									break;
								case 777:
									if(upTopId == 666 && bottomId == 666)
									{
										gridData.Set(x, z, 666, false);
									}
									break;
								case 666:
									if(upTopId == 777 && rightId == 888)
									{
										gridData.Set(x, z, 888, false);
									}
									break;
							}
						}
						else if ((leftId == 999 && bottomId == 666) || (bottomId == 777 && rightId == 999))
						{
							gridData.Set(x, z, 999, false);
						}
						else if ((upTopId == 777 && rightId == 888) || (rightId == 999 && bottomId == 777))
						{
							gridData.Set(x, z, 777, false);
						}
						else if((upTopId == 999 && (leftId == 888 || rightId == 888)))
						{
							gridData.Set(x, z, 444, false);
						}
						else if((upTopId == 666 && leftId == 888))
						{
							gridData.Set(x, z, 888, false);
						}
					}
				}


				if(!checkState)
				{
					break;
				}
				if(enableLog)
				{
					gridData.DumpToFile("WallMapId_OutsideProcessBefore.txt", topLeftFitRect);
				}


				// Each list is a sequence of marker values that wallGroupProcess may follow from
				// one cell to the next; a group starts on a cell equal to a list's first element.
				var pList2 = new List<int>() { 888 };
				var pList3 = new List<int>() { 999 };
				var pList4 = new List<int>() { 999, 666 };
				var pList5 = new List<int>() { 999, 888 };
				var pList6 = new List<int>() { 888, 444, 888 };
				var pList7 = new List<int>() { 888, 777, 666, 999 };
				var pList8 = new List<int>() { 666, 999, 888 };
				var pList9 = new List<int>() { 777, 666, 999 };
				var pList10 = new List<int>() { 777, 999, 666 };
				var pList11 = new List<int>() { 666 };

				var pList12 = new List<int>() { 666, 999 };
				var pList13 = new List<int>() { 777, 999 };

				// 各パタンの探査状況を指定
				wallGroupProcess(wallMap, gridData, new List<List<int>>()
				{
					pList2,
					pList3,
					pList4,
					pList5,
					pList6,
					pList7,
					pList8,
					pList9,
					pList10,
					pList11,
					pList12,
					pList13
				},
				topLeftFitRect, groupIdList, enableLog);

				if(enableLog)
				{
					gridData.DumpToFile("WallMapId_OutsideProcessAfter.txt", topLeftFitRect);
				}


				// From here on the loop runs only to re-mark and prune from floor-type starts;
				// checkState false makes it break before the grouping above runs again.
				checkState = false;
				startCheckTypes = new TileTypes[6]{TileTypes.FloorA, TileTypes.FloorB, TileTypes.FloorC,
					TileTypes.FloorA, TileTypes.WaterA ,TileTypes.Abyss};
			}



			// Each isolated marker lifted out during pruning is grown into runs; the value decides
			// whether the runs go horizontally (writing 999) or vertically (writing 777), and
			// whether the run may continue across non-wall cells.
			foreach(var pData in OutSideFixedWallPoints)
			{
				switch(pData.Value)
				{
					case 777:
						markHorizontalRun(pData.Key, -1, 999, false, gridData, nextCheckTypes);
						markHorizontalRun(pData.Key, 1, 999, true, gridData, nextCheckTypes);
						break;
					case 666:
						markHorizontalRun(pData.Key, 1, 999, false, gridData, nextCheckTypes);
						break;
					case 888:
						markVerticalRun(pData.Key, 1, 777, false, gridData, nextCheckTypes);
						markVerticalRun(pData.Key, -1, 777, true, gridData, nextCheckTypes);
						break;
					case 999:
						markVerticalRun(pData.Key, 1, 777, false, gridData, nextCheckTypes);
						markVerticalRun(pData.Key, -1, 777, false, gridData, nextCheckTypes);
						break;
				}
			}

			// For each door, run extension starts from the door's start and end cells on its axis
			// when those scratch cells are still 0, and runs both ways with allowFloor true.
			foreach(var dir in tmx.GetObjects<Door>())
			{
				switch(dir.Axis)
				{
					case AxisTypes.Horizontal:
						var left = new Vector2Int(dir.Start.x, (int)dir.Position.z);
						var right = new Vector2Int(dir.End.x, (int)dir.Position.z);
						if(gridData.Get(left.x, left.y) == 0)
						{
							markHorizontalRun(left, -1, 999, true, gridData, nextCheckTypes);
							markHorizontalRun(left, 1, 999, true, gridData, nextCheckTypes);
						}
						if(gridData.Get(right.x, right.y) == 0)
						{
							markHorizontalRun(right, -1, 999, true, gridData, nextCheckTypes);
							markHorizontalRun(right, 1, 999, true, gridData, nextCheckTypes);
						}
						break;
					case AxisTypes.Vertical:
						var top = new Vector2Int((int)dir.Position.x, dir.Start.z);
						var end = new Vector2Int((int)dir.Position.x, dir.End.z);

						if(gridData.Get(top.x, top.y) == 0)
						{
							markVerticalRun(top, 1, 777, true, gridData, nextCheckTypes);
							markVerticalRun(top, -1, 777, true, gridData, nextCheckTypes);
						}
						if(gridData.Get(end.x, end.y) == 0)
						{
							markVerticalRun(end, 1, 777, true, gridData, nextCheckTypes);
							markVerticalRun(end, -1, 777, true, gridData, nextCheckTypes);
						}
						break;
				}
			}

			if(enableLog)
			{
				gridData.DumpToFile("WallMapId_InsideProcessBefore.txt", topLeftFitRect);
			}

			var pList99 = new List<int>() { 999 };
			var pList100 = new List<int>() { 999, 555 };
			var pList101 = new List<int>() { 888, 555, 999, 888 };
			var pList102 = new List<int>() { 777, 888, 999 };
			var pList103 = new List<int>() { 888 };
			var pList104 = new List<int>() { 777 };
			var pList105 = new List<int>() { 666 };
			wallGroupProcess(wallMap, gridData, new List<List<int>>()
			{
				pList99,
				pList100,
				pList101,
				pList102,
				pList103,
				pList104,
				pList105
			},
			topLeftFitRect, groupIdList, enableLog);

			if(enableLog)
			{
				gridData.DumpToFile("WallMapId_InsideProcessAfter.txt", topLeftFitRect);
			}

			// Copies every non-zero scratch value into wallMap inside the fit rectangle; cells
			// left at 0 keep their existing wallMap value.
			for(var x = topLeftFitRect.x; x < topLeftFitRect.width; x++)
			{
				for(var z = topLeftFitRect.y; z < topLeftFitRect.height; z++)
				{
					var value = gridData.Get(x, z);
					if(value == 0)
					{
						continue;
					}
					wallMap.Set(x, z, value);
				}
			}
			// Clears and drops the scratch grid and id list; groupIdList is filled by
			// wallGroupProcess but not read after it in this method.
			gridData.Clear();
			gridData = null;
			groupIdList.Clear();
			groupIdList = null;
			if(enableLog)
			{
				wallMap.DumpToFile("WallMapId_done.txt", topLeftFitRect);
			}
		}

		/// <summary>
		/// Scans fitRect row by row for cells whose marker begins one of the patterns, gets a new
		/// group id from wallMap.AutoSet, follows matching markers horizontally (or first down,
		/// then back left), and writes the group id over every collected cell. checkIndex,
		/// lastTileValue, tileValue and currentPatterns are shared by the local functions and reset
		/// between groups.
		/// </summary>
		void wallGroupProcess(WallMap wallMap, GridData<int> gridData, List<List<int>> patterns, RectInt fitRect, List<int> groupIdList,
			bool enableLog = false)
		{
			int checkIndex = 0;
			var allPatterns = patterns;
			var currentPatterns = new List<List<int>>();

			// A walk in horizontalProcess or verticalProcess gives up after more than 8
			// zero-valued matches in a row.
			var maxZeroCount = 8;
			int lastTileValue = 0;
			int tileValue = 0;
			// Both components are 1, so the first look is always to the right (x+1) and down
			// (z+1).
			var nextDir = Vector2Int.one;
			//当たり判定を置いている場所を河辺りに見立てて、
			//川上から下流に探査しています
			for(var z = fitRect.y; z < fitRect.height; z++)
			{
				for(var x = fitRect.x; x < fitRect.width; x++)
				{
					//x,zの部分で当たり判定を設置しているので
					//x,z位置にたまたま床があっても調査しない
					var id = gridData.Get(x, z);
					// Also narrows currentPatterns to the lists whose element at checkIndex equals
					// this id; the walks below only consult those lists. None of the lists passed
					// in this class contain 0, so empty cells never start a group.
					if(!canCurrentIDMatchWithPatterns(id))
					{
						continue;
					}

					lastTileValue = id;
					var list = new List<Vector2Int>();
					// wallMap.AutoSet supplies the id for this group; the start cell is always
					// part of the group it opens.
					var groupId = wallMap.AutoSet(x, z);
					//グループIdを追加
					groupIdList.Add(groupId);
					list.Add(new Vector2Int(x, z));

					var xDir = nextDir.x;
					var yDir = nextDir.y;

					var nextXId = gridData.Get(x + xDir, z);
					var nextZId = gridData.Get(x, z + yDir);

					// canNextToPos asks whether a neighbour's value is the next element of some
					// current pattern. When it is, checkIndex is advanced before the walk, so the
					// walk matches the neighbour against the second element. A 555 start always
					// takes the downward branch.
					var nextIsFloor_x = canNextToPos(nextXId);
					var nextIsFloor_z = canNextToPos(nextZId);
					//探査順番:x方向から

					if(nextXId > 0 && lastTileValue != 555)
					{
						if(nextIsFloor_x)
						{
							checkIndex++;
							lastTileValue = nextXId;
						}

						// Walks right from the start along the row; afterwards the shared state is
						// reset and the collected cells get the group id.
						horizontalProcess(new Vector2Int(x, z), 1, list, lastTileValue);

						resetProcessInfo();

						saveToWallMap(groupId, list);
					}
					else if(nextZId > 0)
					{
						if(nextIsFloor_z)
						{
							checkIndex++;
							lastTileValue = nextZId;
						}

						// Goes down first; the returned step count sets the row from which
						// horizontalProcess then walks leftward.
						var count = verticalProcess(new Vector2Int(x, z), list, lastTileValue);
						horizontalProcess(new Vector2Int(x, z + count), -1, list, lastTileValue);

						resetProcessInfo();

						saveToWallMap(groupId, list);
					}
				}
			}

			// Rebuilds currentPatterns from all patterns at the current checkIndex; checkIndex is
			// 0 here except right after a branch that left it raised.
			bool canCurrentIDMatchWithPatterns(int id)
			{
				var validPatterns = new List<List<int>>();
				for(int i = 0; i < allPatterns.Count; ++i)
				{
					if(checkIndex < allPatterns[i].Count)
						if(allPatterns[i][checkIndex] == id)
						{
							validPatterns.Add(allPatterns[i]);
							if(enableLog)
							{
								UnityEngine.Debug.Log("useablePattern:" + string.Join(',', allPatterns[i]));
							}
						}
				}

				currentPatterns = validPatterns.ToList();
				return validPatterns.Count > 0;
			}

			// Matches id against the element at checkIndex of each current pattern;
			// Mathf.Approximately on int values converted to float acts as equality for these
			// small ids.
			bool idToBeCheckMatchWithPattern(int id, out int tileValue)
			{
				tileValue = id;
				if(enableLog)
				{
					UnityEngine.Debug.Log("Current Index:" + checkIndex);
				}

				for(int i = 0; i < currentPatterns.Count; ++i)
				{
					if(checkIndex < currentPatterns[i].Count)
					{
						if(enableLog)
						{
							UnityEngine.Debug.Log("Number to check:" + currentPatterns[i][checkIndex] + " | TargetId: " + id);
						}

						if(Mathf.Approximately(currentPatterns[i][checkIndex], id))
						{
							return true;
						}
					}
				}

				return false;
			}
			//指定された値が次の判定対象になるか
			bool canNextToPos(int id)
			{
				// Looks one element ahead. For a one-element pattern at index 0, any other
				// positive id also counts as next, so a single-value pattern can run into a
				// different marker.
				var checkNextId = checkIndex + 1;

				if(enableLog)
				{
					UnityEngine.Debug.Log($"CheckNextId:{checkNextId}");
				}

				for(int i = 0; i < currentPatterns.Count; ++i)
				{
					if(checkNextId < currentPatterns[i].Count)
					{
						if(enableLog)
						{
							UnityEngine.Debug.Log($"Next number to check:{currentPatterns[i][checkNextId]} | checkId:{id} | checkResult:{Mathf.Approximately(currentPatterns[i][checkNextId], id)}");
						}

						if(Mathf.Approximately(currentPatterns[i][checkNextId], id))
						{
							return true;
						}
					}
					else
					{
						//同じタイルIDのグループがExcelで入力されていてしまった場合に備えて、最て
						if(checkIndex == 0
						   && currentPatterns[i].Count == 1
						   && currentPatterns[i][checkIndex] != id
						   && id > 0
						)
						{
							return true;
						}
					}
				}

				return false;
			}

			// Writes the group id over the collected cells, so later scan positions no longer see
			// their markers and do not start another group on them.
			void saveToWallMap(int groupId, List<Vector2Int> tileData)
			{
				if(tileData.Count == 0)
				{
					return;
				}
				if(enableLog)
				{
					UnityEngine.Debug.Log($"========= setGroip:{groupId} =========");
				}
				for(var i = 0; i < tileData.Count; ++i)
				{
					gridData.Set(tileData[i].x, tileData[i].y, groupId, false);
				}
			}

			// Resetting checkIndex to 0 is required before the next start cell, because
			// canCurrentIDMatchWithPatterns selects patterns by the element at checkIndex.
			void resetProcessInfo()
			{
				lastTileValue = 0;
				checkIndex = 0;
			}

			// 光を地上に照射している場合に、入射点に向かって進む
			void horizontalProcess(Vector2Int startPoint, int checkDirection, List<Vector2Int> groupTileds, int lastValue)
			{
				//収束対象の値をローカル変数に保存
				lastTileValue = lastValue;

				// x is the offset from startPoint and grows by checkDirection (1 right, -1 left)
				// each step.
				var x = checkDirection;
				var currentMaxZeroCount = 0;
				//次の探査地点tileの値を応急に保存する
				//水平
				while(idToBeCheckMatchWithPattern(gridData.Get(startPoint.x + x, startPoint.y), out tileValue))
				{
					// Positive matches join the group and reset the zero streak; zero matches only
					// count toward the limit.
					if(tileValue > 0)
					{
						currentMaxZeroCount = 0;
						groupTileds.Add(new Vector2Int(startPoint.x + x, startPoint.y));
					}
					else
					{
						currentMaxZeroCount++;
						if(currentMaxZeroCount > maxZeroCount)
						{
							return;
						}
					}

					// A repeat of the last value steps on, and checkIndex advances only when the
					// following cell differs and is the pattern's next element. Example: pattern
					// 888,444,888 over cells 888,888,444 keeps index 0 through the first two cells
					// and moves to index 1 when 444 comes next.
					if(lastTileValue == tileValue)
					{
						x += checkDirection;
						var value = gridData.Get(startPoint.x + x, startPoint.y);
						if(value != lastTileValue)
						{
							if(canNextToPos(value))
							{
								if(lastTileValue != value)
								{
									lastTileValue = value;
								}
								checkIndex++;
							}
						}
						continue;
					}
					else
					{
						//引用したときに次の値を見なくていいように、最後に発見した値を保管
						lastTileValue = tileValue;
						// A new value is stored as the last one; the walk continues only when the
						// following cell is the pattern's next element, otherwise it stops.
						x += checkDirection;

						if(canNextToPos(gridData.Get(startPoint.x + x, startPoint.y)))
						{
							checkIndex++;
						}
						else
						{
							break;
						}
					}
				}
			}

			// 下水に流れる光を照射している場合に、厳しい入射点まで進む 
			//垂直
			int verticalProcess(Vector2Int startPoint, List<Vector2Int> groupTileds, int lastValue)
			{
				//収束対象の値をローカル変数に保存
				lastTileValue = lastValue;

				// y is the downward offset and also the return value; the caller's leftward
				// horizontal walk starts at startPoint.y + y.
				var y = 1;
				var currentMaxZeroCount = 0;
				while(idToBeCheckMatchWithPattern(gridData.Get(startPoint.x, startPoint.y + y), out tileValue))
				{
					// The cell to the right of each visited cell is checked; when it is positive
					// and either the next pattern element or the same value, the index advances
					// and the vertical walk stops so the horizontal walk can take over.
					var isAlreadyHumanConnect = gridData.Get(startPoint.x + 1, startPoint.y + y);
					var isNextToCheck = isAlreadyHumanConnect > 0
						&& (canNextToPos(isAlreadyHumanConnect) || isAlreadyHumanConnect == tileValue);
					if(tileValue > 0)
					{
						currentMaxZeroCount = 0;
						groupTileds.Add(new Vector2Int(startPoint.x, startPoint.y + y));
					}
					else
					{
						currentMaxZeroCount++;
						if(currentMaxZeroCount > maxZeroCount)
						{
							break;
						}
					}

					if(isNextToCheck)
					{
						if(tileValue != isAlreadyHumanConnect)
						{
							lastTileValue = isAlreadyHumanConnect;
						}
						checkIndex++;
						break;
					}
					// While the value repeats, the walk moves down. A positive cell to the left of
					// the new position adds that position to the group and ends the walk, adopting
					// the left value when it equals the new cell's.
					if(lastTileValue == tileValue)
					{
						y += 1;
						var x = gridData.Get(startPoint.x, startPoint.y + y);

						var leftX = gridData.Get(startPoint.x - 1, startPoint.y + y);

						if(x != lastTileValue)
						{
							if(canNextToPos(x))
							{
								if(lastTileValue == 0)
								{
									lastTileValue = x;
								}
								checkIndex++;
							}
							if(leftX > 0)
							{
								groupTileds.Add(new Vector2Int(startPoint.x, startPoint.y + y));
								if(tileValue != leftX && x == leftX)
								{
									lastTileValue = leftX;
								}
								break;
							}
						}
					}
					else
					{
						//引用したときに次の値を見なくていいように、最後に発見した値を保管
						lastTileValue = tileValue;


						y += 1;
						if(canNextToPos(gridData.Get(startPoint.x, startPoint.y + y)))
						{
							checkIndex++;
						}
						else
						{
							break;
						}
					}
				}
				return y;
			}
		}


		/// <summary>
		/// 物理対応コンポーネント追加場所を特定する.
		/// </summary>
		bool checkIsUsableTile(int x, int z, GridData<int> gridData)
		{
			// True for every value except the four markers 666, 777, 888 and 999, so it answers
			// whether a scratch cell is still free of a marker.
			var id = gridData.Get(x, z);
			return id != 666
				&& id != 777
				&& id != 888
				&& id != 999;
		}


		/// <summary>
		/// 物理対応コンポーネント追加.
		/// </summary>
		/// 
		/// <param name="startPoint"></param>
		/// <param name="direction"></param>
		/// <param name="setValue"></param>
		/// <param name="allowFloor"></param>
		void markHorizontalRun(Vector2Int startPoint, int direction, int setValue, bool allowFloor, GridData<int> gridData, TileTypes[] nextCheckTypes)
		{
			// Writes setValue along the row from startPoint in direction, keeping on while the
			// next cell is 0 in the scratch grid and is a wall type of this layer (or any cell
			// when allowFloor is set). At each step, unmarked wall cells directly above and below
			// start vertical runs of 777, so a run also marks walls branching off it.
			var currL = 0;
			var pos = new Vector2Int(startPoint.x + currL, startPoint.y);
			var currV = gridData.Get(pos.x, pos.y);
			do
			{
				gridData.Set(pos.x, pos.y, setValue, false);

				//次のポイントを探査
				currL += direction;
				pos = new Vector2Int(startPoint.x + currL, startPoint.y);

				var otherSidePos1 = new Vector2Int(startPoint.x + currL, startPoint.y - 1);
				var otherSidePos2 = new Vector2Int(startPoint.x + currL, startPoint.y + 1);

				currV = gridData.Get(pos.x, pos.y);
				// 666 and 777 at the next cell are overwritten with setValue, but since such a
				// cell is not 0 the loop then returns, so a run ends on the marker it meets.
				if(currV == 666 || currV == 777)
				{
					gridData.Set(pos.x, pos.y, setValue, false);
				}

				if(IsTargetType(otherSidePos1.x, otherSidePos1.y, nextCheckTypes)
				   && checkIsUsableTile(otherSidePos1.x, otherSidePos1.y, gridData)
				   && gridData.Get(otherSidePos1.x, otherSidePos1.y) == 0)
				{
					markVerticalRun(otherSidePos1, -1, 777, false, gridData, nextCheckTypes);
				}
				if(IsTargetType(otherSidePos2.x, otherSidePos2.y, nextCheckTypes)
				   && checkIsUsableTile(otherSidePos2.x, otherSidePos2.y, gridData)
				   && gridData.Get(otherSidePos2.x, otherSidePos2.y) == 0)
				{
					markVerticalRun(otherSidePos2, 1, 777, false, gridData, nextCheckTypes);
				}

				// Stops at any marked or non-zero cell and at the grid border; checkIsPosValid
				// guards the border because IsTargetType treats off-grid cells as value 0.
				if(!(checkIsUsableTile(pos.x, pos.y, gridData) && currV == 0) || !checkIsPosValid(pos))
				{
					return;
				}
			} while((IsTargetType(pos.x, pos.y, nextCheckTypes) && currV == 0) || (allowFloor && currV == 0));
		}

		/// <summary>
		/// The vertical partner of markHorizontalRun. A cell where a horizontal branch leaves is
		/// set to 888 so the junction stays marked.
		/// </summary>
		void markVerticalRun(Vector2Int startPoint, int direction, int setValue, bool allowFloor, GridData<int> gridData, TileTypes[] nextCheckTypes)
		{
			// Mutually recursive with markHorizontalRun; every call marks its own cells before
			// branching and only branches into cells still 0, which keeps the two from walking the
			// same cell twice.
			var currL = 0;
			var pos = new Vector2Int(startPoint.x, startPoint.y + currL);
			const int oriTypeValue = 888;
			const int wallTypeValue = 999;
			var currV = gridData.Get(pos.x, pos.y);

			do
			{
				gridData.Set(pos.x, pos.y, setValue, false);

				//次のポイントを探査
				currL += direction;
				pos = new Vector2Int(startPoint.x, startPoint.y + currL);

				var otherSidePos1 = new Vector2Int(startPoint.x - 1, startPoint.y + currL);
				var otherSidePos2 = new Vector2Int(startPoint.x + 1, startPoint.y + currL);

				currV = gridData.Get(pos.x, pos.y);

				// When a wall branches off to the left or right, the branch cell in this column is
				// set to 888 before the horizontal run of 999 starts from the neighbour.
				if(IsTargetType(otherSidePos1.x, otherSidePos1.y, nextCheckTypes)
				   && checkIsUsableTile(otherSidePos1.x, otherSidePos1.y, gridData)
				   && gridData.Get(otherSidePos1.x, otherSidePos1.y) == 0)
				{
					gridData.Set(pos.x, pos.y, oriTypeValue, false);
					markHorizontalRun(otherSidePos1, -1, wallTypeValue, false, gridData, nextCheckTypes);
				}
				if(IsTargetType(otherSidePos2.x, otherSidePos2.y, nextCheckTypes)
				   && checkIsUsableTile(otherSidePos2.x, otherSidePos2.y, gridData)
				   && gridData.Get(otherSidePos2.x, otherSidePos2.y) == 0)
				{
					gridData.Set(pos.x, pos.y, oriTypeValue, false);
					markHorizontalRun(otherSidePos2, 1, wallTypeValue, false, gridData, nextCheckTypes);
				}

				if(!(checkIsUsableTile(pos.x, pos.y, gridData) && currV == 0) || !checkIsPosValid(pos))
				{
					return;
				}
			} while((IsTargetType(pos.x, pos.y, nextCheckTypes) && currV == 0) || (allowFloor && currV == 0));
		}

		/// <summary>
		/// Plain bounds check; the Get and Set calls used with it on the scratch grid do not stop
		/// the run at the border by themselves.
		/// </summary>
		bool checkIsPosValid(Vector2Int position)
		{
			if(!(position.x >= 0 && position.x < Width && position.y >= 0 && position.y < Depth))
			{
				return false;
			}

			return true;
		}

		//垂直
		void setEndTile(int x, int y, int x_direction, GridData<int> gridData, TileTypes[] nextCheckTypes)
		{
			// Marks the wall cell on the side opposite x_direction; x_direction 1 looks at x-1 and
			// writes 777, and -1 looks at x+1 and writes 666. A cell already marked keeps its
			// marker.
			var nextPoint = new Vector2Int(x - x_direction, y);
			if(IsTargetType(nextPoint.x, nextPoint.y, nextCheckTypes) && gridData.Get(nextPoint.x, nextPoint.y) == 0)
			{
				gridData.Set(nextPoint.x, nextPoint.y, x_direction == 1 ? 777 : 666, false);
			}
		}

		//水平
		void setStratTile(int x, int y, int y_direction, GridData<int> gridData, TileTypes[] nextCheckTypes)
		{
			// Marks the wall cell at y + y_direction: below (y+1) gets 888 and above (y-1) gets
			// 999, again only when the scratch cell is still 0.
			var nextPoint = new Vector2Int(x, y + y_direction);
			if(IsTargetType(nextPoint.x, nextPoint.y, nextCheckTypes) && gridData.Get(nextPoint.x, nextPoint.y) == 0)
			{
				gridData.Set(nextPoint.x, nextPoint.y, y_direction == 1 ? 888 : 999, false);
			}
		}

		/// <summary>
		/// GetStraight, GetCorner and GetSpecial time their pass, log the seconds and swallow any
		/// exception, so a failure returns only the results gathered before it. All three overwrite
		/// processed cells with the pack's OnUsedToSetTileType.
		/// </summary>
		public HashSet<KeyValuePair<RectInt, CornerPattern>> GetStraight(StraightPatternPack straightPatternPack, ThemeWallCheckData cornerCheckDataPack)
		{
			var resultData = new HashSet<KeyValuePair<RectInt, CornerPattern>>();
			try
			{
				var logicStopWatch = new Stopwatch();
				logicStopWatch.Start();
				getStraightParts(resultData, straightPatternPack, cornerCheckDataPack);
				logicStopWatch.Stop();
				Logger.Log($"getStraightParts Logicの処理時間：{(logicStopWatch.ElapsedMilliseconds / 1000f)}", "DungeonGenerator");

			}
			catch(Exception e)
			{

				UnityEngine.Debug.Log(e);
			}
			return resultData;
		}

		public HashSet<KeyValuePair<RectInt, CornerCallBackData>> GetCorner(WallTypeThemeProcessInput ProcessData, CornerPatternPack cornerPatternPack, CornerMiniMapPatternPack minimapPatternPack, ThemeWallCheckData cornerCheckDataPack)
		{
			var resultData = new HashSet<KeyValuePair<RectInt, CornerCallBackData>>();
			try
			{
				var logicStopWatch = new Stopwatch();
				logicStopWatch.Start();
				getCornerParts(ProcessData, resultData, cornerPatternPack, minimapPatternPack, cornerCheckDataPack);
				logicStopWatch.Stop();
				Logger.Log($"getCornerParts Logicの処理時間：{(logicStopWatch.ElapsedMilliseconds / 1000f)}", "DungeonGenerator");
			}
			catch(Exception e)
			{
				UnityEngine.Debug.Log(e);
			}
			return resultData;
		}


		public HashSet<KeyValuePair<RectInt, CornerCallBackData>> GetSpecial(WallTypeThemeProcessInput processData, SpecialPatternPack specialPatternPack, SpecialMiniMapPatternPack specialMiniMapPatternPack, ThemeWallCheckData cornerCheckDataPack)
		{
			var resultData = new HashSet<KeyValuePair<RectInt, CornerCallBackData>>();
			try
			{
				var logicStopWatch = new Stopwatch();
				logicStopWatch.Start();
				getSpecialParts(processData, resultData, specialPatternPack, specialMiniMapPatternPack, cornerCheckDataPack);
				logicStopWatch.Stop();
				Logger.Log($"GetSpecial Logicの処理時間：{(logicStopWatch.ElapsedMilliseconds / 1000f)}", "DungeonGenerator");

			}
			catch(Exception e)
			{

				UnityEngine.Debug.Log(e);
			}
			return resultData;
		}


		public HashSet<RectInt> GetFloorPartsIncludeWall(ThemeFloorCheckData checkData)
		{
			var resultData = new HashSet<RectInt>();

			//最後に復元するデータを作成
			var needSetTileList = checkData.NeedSetBackToDefaultTypes.ToDictionary(i => i, (o) =>
			{ return new List<Vector2Int>(); });
			try
			{
				// Cells of types listed in NeedSetBackToDefaultTypes are marked -10 during merging
				// and their positions recorded in needSetTileList; other merged cells become 481.
				mergeGroundWithWall(default, resultData, checkData.TypesForProcess.ToArray(), needSetTileList);
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError(e.Message);
			}



			// Restores each recorded cell to the type it held before the merge; cells merged as
			// 481 keep that value, so they stay out of later scans.
			foreach(var needToBeSetTile in needSetTileList)
			{
				var (key, value) = needToBeSetTile;
				var tileType = key;
				var gotData = value;
				foreach(var data in gotData)
				{
					Set(data.x, data.y, (int)tileType, false);
				}
			}

			return resultData;
		}

		/// <summary>
		/// 指定した地点のタイルIDを書き換えます
		/// </summary>
		/// <param name="targetId">置き換え元のID</param>
		/// <param name="newId">置き換え先のID</param>
		/// <param name="fitRect">指定の範囲内で書き換えたい時は範囲を指定してください</param>
		public void WriteTargetIdTo(int targetId, int newId, RectInt fitRect = default)
		{
			// A default rect means the whole layer. As with GetFitRect results, width and height
			// are read as exclusive end coordinates, so a rect from (2,2) of width 5 covers x
			// 2..4.
			if(fitRect.Equals(default(RectInt)))
			{
				fitRect.width = Width;
				fitRect.height = Depth;
			}
			for(int z = fitRect.y; z < fitRect.height; z++)
			{
				for(int x = fitRect.x; x < fitRect.width; x++)
				{
					if(Get(x, z) == targetId)
					{
						Set(x, z, newId, false);
					}
				}
			}
		}

		/// <summary>
		/// Splits a floor rectangle into pieces like GetWallPartsFromWallRect, but the last
		/// (largest) pattern is tried first at every free cell, then a random pattern from index 2
		/// up, then a 2x2 filler (index 1), then 1x1 (index 0). Strips one cell wide or tall are
		/// cut into 1x1 pieces only.
		/// </summary>
		public HashSet<KeyValuePair<RectInt, int>> GetGroundPartsFromRect(RectInt groundRect, List<Pattern> patternList)
		{
			var parts = new HashSet<KeyValuePair<RectInt, int>>();

			int floorWidth = groundRect.width;
			int floorHeigh = groundRect.height;

			int RemainingFloorWidth = floorWidth;
			int RemainingFloorHeigh = floorHeigh;

			bool isNeedSliceTileCount = groundRect.width == 1 || groundRect.height == 1;

			if(floorWidth == 0 || floorHeigh == 0)
			{
				return parts;
			}

			int[,] map2dArray = new int[floorWidth, floorHeigh];
			var filherPattern = new Pattern()
			{
				width = 2,
				height = 2
			};

			var Index = new Pattern()
			{
				width = 0,
				height = 0
			};

			// Assumes patternList has at least three entries, since random picks start at index 2
			// and the largest is taken as the last one.
			var currentPatternIndex = patternList.Count - 1;

			var maxRandomPattern = patternList[currentPatternIndex];

			// Same walk as in the wall version: down the current column by nextRange cells,
			// wrapping to the top of the next column.
			void nextIndex(int nextRange)
			{
				if(Index.width > floorWidth)
				{
					return;
				}

				Index.height += nextRange;
				if(Index.height >= floorHeigh)
				{
					Index.height = 0;
					Index.width++;
				}
			}

			// Unlike the wall check, both ends are always enforced, so a piece may never cross the
			// rectangle's size.
			bool checkCanPlaceTilePart(Pattern pattern, Pattern currentIndex, int reachWidthEnd, int reachHeighEnd)
			{
				if(reachWidthEnd == -1)
				{
					reachWidthEnd = floorWidth;
				}
				if(reachHeighEnd == -1)
				{
					reachHeighEnd = floorHeigh;
				}
				for(int y = 0; y < pattern.height; y++)
				{
					for(int x = 0; x < pattern.width; x++)
					{
						if(currentIndex.width + x >= reachWidthEnd
							|| currentIndex.height + y >= reachHeighEnd
						)
						{
							return false;
						}

						if(map2dArray[currentIndex.width + x, currentIndex.height + y] != 0)
						{
							return false;
						}
					}
				}
				return true;
			};

			void fillerMap(int startX, int startY, int fillWidth, int fillHeigh, int currentPatternIndex)
			{
				if(fillWidth > 0 && fillHeigh > 0)
				{
					for(int y = 0; y < fillHeigh; y++)
					{
						for(int x = 0; x < fillWidth; x++)
						{
							map2dArray[startX + x, startY + y] = fillWidth;
						}
					}

				}
				else
				{
					for(int y = 0; y < fillHeigh; y++)
					{
						map2dArray[startX, startY + y] = fillHeigh;
					}
				}

				parts.Add(new KeyValuePair<RectInt, int>(new RectInt()
				{
					x = startX,
					y = startY,
					width = fillWidth,
					height = fillHeigh
				}, currentPatternIndex));
			};

			try
			{
				while(Index.width < floorWidth)
				{
					if(map2dArray[Index.width, Index.height] == 0)
					{
						if(isNeedSliceTileCount)
						{
							fillerMap(Index.width, Index.height, 1, 1, 0);
							nextIndex(1);
						}
						else
						{
							//最終地点以外のパターン
							int randomPatternIndex = Randomizer.RandomRange(2, currentPatternIndex);
							// The random pick is made before the largest pattern is tried, but it
							// is only used when the largest one does not fit.
							Pattern RandomSelectPattern = patternList[randomPatternIndex];

							if(checkCanPlaceTilePart(maxRandomPattern, Index, RemainingFloorWidth, RemainingFloorHeigh))
							{
								fillerMap(Index.width, Index.height, maxRandomPattern.width, maxRandomPattern.height, currentPatternIndex);
								nextIndex(maxRandomPattern.width);
							}
							else if(checkCanPlaceTilePart(RandomSelectPattern, Index, RemainingFloorWidth, RemainingFloorHeigh))
							{
								fillerMap(Index.width, Index.height, RandomSelectPattern.width, RandomSelectPattern.height, randomPatternIndex);
								nextIndex(RandomSelectPattern.width);
							}
							else
							{
								if(checkCanPlaceTilePart(filherPattern, Index, RemainingFloorWidth, RemainingFloorHeigh))
								{
									fillerMap(Index.width, Index.height, filherPattern.width, filherPattern.height, 1);
									nextIndex(filherPattern.width);
								}
								else
								{
									fillerMap(Index.width, Index.height, 1, 1, 0);
									nextIndex(1);
								}
							}
						}
					}
					else
					{
						nextIndex(1);
					}
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.Log(e);
			}

			return parts;
		}

		public HashSet<RectInt> GetNotWalkableTiles(ThemeFloorCheckData checkData)
		{
			var resultData = new HashSet<RectInt>();
			// -2 marks merged cells so later rectangles skip them; WriteTargetIdTo then turns
			// every -2 in the whole layer into checkData.TileType.
			var usedTileId = -2;
			mergeTargetTypeToBlocks(resultData, checkData.TypesForProcess.ToArray(), usedTileId);
			WriteTargetIdTo(usedTileId, (int)checkData.TileType);

			return resultData;
		}


		/// <summary>
		/// Sorts wall tiles (ids 61..80 and WallA) into end tiles and demarcation tiles per type. A
		/// null dictionary argument is replaced by a local one, so results are then kept only
		/// inside this call.
		/// </summary>
		public void GetAllWallEndTile(
			List<Vector2Int> mappedTiles,
			Dictionary<TileTypes, HashSet<Vector2Int>> endTiles,
			Dictionary<TileTypes, HashSet<Vector2Int>> demarcationTiles
		)
		{
			if(endTiles == null)
			{
				endTiles = new Dictionary<TileTypes, HashSet<Vector2Int>>();
			}
			if(demarcationTiles == null)
			{
				demarcationTiles = new Dictionary<TileTypes, HashSet<Vector2Int>>();
			}

			var getTypes = new List<TileTypes>();
			foreach(TileTypes x in Enum.GetValues(typeof(TileTypes)))
			{
				if(((int)x >= 61 && (int)x <= 80)
				|| x == TileTypes.WallA)
				{
					getTypes.Add(x);
				}
			}

			var longProcessTiles = new List<TileTypes>();
			longProcessTiles.AddRange(new TileTypes[]{
				TileTypes.FixedWall,
				TileTypes.Structure,
				TileTypes.WallWithTorch
			});

			// copyUseableTypes holds every other wall type, so a neighbour of a different wall
			// type marks the tile as a demarcation.
			foreach(var type in getTypes)
			{
				var copyUseableTypes = getTypes.ToList();
				if(copyUseableTypes.Contains(type))
				{
					copyUseableTypes.Remove(type);
				}
				var othetUnusedType = new TileTypes[2] { TileTypes.Undefined, TileTypes.Void };
				if(GetUseableTiles(new TileTypes[1] { type }, out List<Vector2Int> mainPoints))
				{
					foreach(var point in mainPoints)
					{
						var isValidPoint = false;
						var isOtherWallType = false;
						var isUnusedSide = false;
						var allSidePoint = new List<Vector2Int>();
						// x = -1 checks the left and the lower (0,-1) neighbours, x = 1 the right
						// and upper ones. The first neighbour of another wall type, or an
						// Undefined or Void neighbour, stops the checks; an Undefined or Void one
						// drops the tile from both results.
						for(int x = -1; x < 2; x++)
						{
							if(x == 0)
							{
								continue;
							}
							var sidePointX = GetTile(point + new Vector2Int(x, 0));
							if(copyUseableTypes.Contains(sidePointX))
							{
								isOtherWallType = true;
								break;
							}
							else if(othetUnusedType.Contains(sidePointX))
							{
								isUnusedSide = true;
								break;
							}
							else if(sidePointX == type)
							{
								allSidePoint.Add(new Vector2Int(x, 0));
							}
							var sidePointY = GetTile(point + new Vector2Int(0, x));
							if(copyUseableTypes.Contains(sidePointY))
							{
								isOtherWallType = true;
								break;
							}
							else if(othetUnusedType.Contains(sidePointY))
							{
								isUnusedSide = true;
								break;
							}
							else if(sidePointY == type)
							{
								allSidePoint.Add(new Vector2Int(0, x));
							}
						}

						if(isUnusedSide)
						{
							continue;
						}

						// An end tile needs exactly one same-type neighbour. diffPoint is the cell
						// on the opposite side; it must not be FixedWall, Structure or
						// WallWithTorch, must not be in mappedTiles, and no cell of the block
						// around the tile may be in mappedTiles.
						if(!isOtherWallType)
						{
							if(allSidePoint.Count != 1)
							{
								continue;
							}
							var diffPoint = point - allSidePoint.First();
							var lastDiffPoint = GetTile(diffPoint);

							if(longProcessTiles.Contains(lastDiffPoint)
							   || mappedTiles.Contains(diffPoint))
							{
								continue;
							}

							var isMappedAround = false;
							for(int z = -1; z < 2; z++)
							{
								// The skip tests compare diffPoint's absolute coordinates with the
								// offsets -1..1, so they only take effect for tiles next to the
								// origin; elsewhere the full 3x3 block is checked.
								if(diffPoint.y != 0 && diffPoint.y == z)
								{
									continue;
								}
								for(int x = -1; x < 2; x++)
								{
									if(diffPoint.x != 0 && diffPoint.x == x)
									{
										continue;
									}
									if(mappedTiles.Contains(point + new Vector2Int(x, z)))
									{
										isMappedAround = true;
									}
								}
							}

							if(isMappedAround)
							{
								continue;
							}

							isValidPoint = true;
						}

						// Every tile reaching this point that did not qualify as an end, including
						// those next to another wall type, is recorded as a demarcation tile.
						if(isValidPoint)
						{
							if(!endTiles.ContainsKey(type))
							{
								endTiles.Add(type, new HashSet<Vector2Int> { point });
							}
							else
							{
								endTiles[type].Add(point);
							}
						}
						else
						{
							if(!demarcationTiles.ContainsKey(type))
							{
								demarcationTiles.Add(type, new HashSet<Vector2Int> { point });
							}
							else
							{
								demarcationTiles[type].Add(point);
							}
						}
					}

				}
			}
		}

		/// <summary>
		/// Records an edge or handrail tile (ids 101..140, EdgeA, HandrailA) when any of its four
		/// neighbours is a different type from that same family. As in GetAllWallEndTile, a null
		/// argument is replaced locally.
		/// </summary>
		public void GetAllEdgeEndTile(Dictionary<TileTypes, HashSet<Vector2Int>> tiles)
		{
			if(tiles == null)
			{
				tiles = new Dictionary<TileTypes, HashSet<Vector2Int>>();
			}
			var edgeTypes = new List<TileTypes>();
			foreach(TileTypes x in Enum.GetValues(typeof(TileTypes)))
			{
				if(((int)x >= 101 && (int)x <= 120) || x == TileTypes.EdgeA
				|| ((int)x >= 121 && (int)x <= 140) || x == TileTypes.HandrailA)
				{
					edgeTypes.Add(x);
				}
			}

			foreach(var type in edgeTypes)
			{
				var copyUseableTypes = edgeTypes.ToList();
				if(copyUseableTypes.Contains(type))
				{
					copyUseableTypes.Remove(type);
				}
				if(GetUseableTiles(new TileTypes[1] { type }, out List<Vector2Int> mainPoints))
				{
					foreach(var point in mainPoints)
					{
						var up = GetTile(point + Vector2Int.up);
						var down = GetTile(point + Vector2Int.down);
						var left = GetTile(point + Vector2Int.left);
						var right = GetTile(point + Vector2Int.right);

						if(!copyUseableTypes.IsContainsAnyElements(new TileTypes[] { up, down, left, right }))
						{
							continue;
						}
						else
						{
							if(!tiles.ContainsKey(type))
							{
								tiles.Add(type, new HashSet<Vector2Int> { point });
							}
							else
							{
								tiles[type].Add(point);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Corners are tiles of the wall family with two perpendicular neighbours of the family and
		/// no straight-through pair.
		/// </summary>
		public void GetAllWallCorner(HashSet<Vector2Int> tiles)
		{
			var wallTypes = new List<TileTypes>();
			foreach(TileTypes x in Enum.GetValues(typeof(TileTypes)))
			{
				if(((int)x >= 61 && (int)x <= 80)
				|| x == TileTypes.WallA)
				{
					wallTypes.Add(x);
				}
			}

			checkIsCorner(wallTypes, tiles);
		}

		public void GetAllEdgeCorner(HashSet<Vector2Int> tiles)
		{

			var edgeTypes = new List<TileTypes>();
			foreach(TileTypes x in Enum.GetValues(typeof(TileTypes)))
			{
				if(((int)x >= 101 && (int)x <= 120) || x == TileTypes.EdgeA
				|| ((int)x >= 121 && (int)x <= 140) || x == TileTypes.HandrailA)
				{
					edgeTypes.Add(x);
				}
			}

			checkIsCorner(edgeTypes, tiles);
		}

		/// <summary>
		/// Example: family neighbours above and to the left only make a corner; above and below (or
		/// left and right) are skipped even when a third side also matches.
		/// </summary>
		private void checkIsCorner(List<TileTypes> useableTiles, HashSet<Vector2Int> tiles)
		{
			if(GetUseableTiles(useableTiles.ToArray(), out List<Vector2Int> mainPoints))
			{
				foreach(var point in mainPoints)
				{
					var up = useableTiles.Contains(GetTile(point + Vector2Int.up));
					var down = useableTiles.Contains(GetTile(point + Vector2Int.down));
					var left = useableTiles.Contains(GetTile(point + Vector2Int.left));
					var right = useableTiles.Contains(GetTile(point + Vector2Int.right));
					if((up && down) || (left && right))
					{
						continue;
					}
					else if((up && left) ||
					(up && right) ||
					(down && left) ||
					(down && right))
					{
						tiles.Add(point);
					}
				}
			}
		}

		/// <summary>
		/// For each usable tile not yet overwritten, measures the straight run it starts and adds
		/// one rectangle with a facing pattern. findHorWall and findVetWall overwrite the run with
		/// OnUsedToSetTileType, which is what makes the check below skip the cells already covered.
		/// </summary>
		void getStraightParts(HashSet<KeyValuePair<RectInt, CornerPattern>> datas, StraightPatternPack cornerPatternPack, ThemeWallCheckData checkDataPack)
		{
			if(GetUseableTiles(checkDataPack.UseableTileTypes, out List<Vector2Int> mainPoints))
			{
				foreach(var point in mainPoints)
				{
					if(!IsTargetType(point.x, point.y, checkDataPack.UseableTileTypes))
					{
						continue;
					}

					var useableDirectionData = new UseableDirectionData();
					// A tile with two or more usable neighbours here logs an error and ends the
					// whole pass, leaving the remaining tiles unprocessed.
					switch(getPointUseableDirectionCount(point, checkDataPack, out useableDirectionData, false))
					{
						case 4:
							errorMessage(false, checkDataPack.TileType, point, "十字", nameof(getStraightParts));
							return;
						case 3:
							errorMessage(false, checkDataPack.TileType, point, "T字", nameof(getStraightParts));
							return;
						case 2:
							errorMessage(false, checkDataPack.TileType, point, "L字", nameof(getStraightParts));
							return;
					}

					var area = new RectInt(point.x, point.y, 1, 1);
					var direction = new CornerPattern()
					{
						Pattern = new Pattern(),
						CornerType = CornerTypes.Undefined
					};

					// Both searches share area and direction: the horizontal one sets the width,
					// the vertical one the height, and each sets the facing via checkFaceDirection
					// when it finds a run.
					findHorWall(point, ref area, checkDataPack, ref direction);
					findVetWall(point, ref area, checkDataPack, ref direction);

					// A lone tile takes its facing from the first neighbour in FaceToTileTypes
					// (up, down, right, left, encoded as height or width of plus or minus 1);
					// failing that, a code of 2 marks a tile facing both ways on one axis.
					if(area.width == 1 && area.height == 1)
					{
						int rightX = point.x + 1;
						int leftX = point.x - 1;
						int bottomY = point.y - 1;
						int topY = point.y + 1;
						if(IsTargetType(point.x, topY, checkDataPack.FaceToTileTypes))
						{
							direction.Pattern.height = 1;
						}
						else if(IsTargetType(point.x, bottomY, checkDataPack.FaceToTileTypes))
						{
							direction.Pattern.height = -1;
						}
						else if(IsTargetType(rightX, point.y, checkDataPack.FaceToTileTypes))
						{
							direction.Pattern.width = 1;
						}
						else if(IsTargetType(leftX, point.y, checkDataPack.FaceToTileTypes))
						{
							direction.Pattern.width = -1;
						}
						else
						{
							var optionals = new TileTypes[2] { checkDataPack.TileType, checkDataPack.OnUsedToSetTileType };
							if(
								(IsTargetType(point.x, bottomY, checkDataPack.FaceToTileTypes)
								&& IsTargetType(point.x, topY, checkDataPack.FaceToTileTypes))
								||
								(IsTargetType(leftX, point.y, optionals)
								&& IsTargetType(rightX, point.y, optionals))
							)
							{

								direction.Pattern.width = 2;
							}
							else if(
								(IsTargetType(leftX, point.y, checkDataPack.FaceToTileTypes)
								&& IsTargetType(rightX, point.y, checkDataPack.FaceToTileTypes))
								||
								(IsTargetType(point.x, bottomY, optionals)
								&& IsTargetType(point.x, topY, optionals))
								)
							{
								direction.Pattern.height = 2;
							}
						}
					}
					datas.Add(new KeyValuePair<RectInt, CornerPattern>(area, direction));
				}
			}
		}

		/// <summary>
		/// Finds corner tiles and picks corner patterns for them, then calls cornerTypeProcess,
		/// which writes the results and overwrites the cells. Types are collected first into
		/// dataSet and only processed after the scan, so overwriting does not change which
		/// neighbours later tiles see during the scan.
		/// </summary>
		void getCornerParts(WallTypeThemeProcessInput ProcessData, HashSet<KeyValuePair<RectInt, CornerCallBackData>> datas, CornerPatternPack cornerPatternPack, CornerMiniMapPatternPack minimapPatternPack, ThemeWallCheckData checkDataPack)
		{

			// Edge and handrail types, and OutsideDarkWall, count as edges; lengthToCornerPattern
			// then shortens outer corner patterns by one cell.
			var isEdgeData = ((int)checkDataPack.TileType >= 101 && (int)checkDataPack.TileType <= 120) || checkDataPack.TileType == TileTypes.EdgeA
			       || ((int)checkDataPack.TileType >= 121 && (int)checkDataPack.TileType <= 140) || checkDataPack.TileType == TileTypes.HandrailA;
			var isEdge = isEdgeData || checkDataPack.TileType == TileTypes.OutsideDarkWall;

			// Any of these families counts as a border neighbour when the default case below tests
			// tiles that lie on a corner list.
			var useTypes = new List<TileTypes>();
			foreach(TileTypes x in Enum.GetValues(typeof(TileTypes)))
			{
				if(((int)x >= 61 && (int)x <= 80) || x == TileTypes.WallA
				|| ((int)x >= 101 && (int)x <= 120) || x == TileTypes.EdgeA
				|| ((int)x >= 121 && (int)x <= 140) || x == TileTypes.HandrailA
				|| ((int)x >= 461 && (int)x <= 480) || x == TileTypes.FixedWall || (int)x == 404 || (int)x == 405)
				{
					useTypes.Add(x);
				}
			}
			// True only when the pack reports itself equal to null; every use below then leaves
			// the minimap lists empty.
			var isMinimapExist = minimapPatternPack.Equals(null);

			if(GetUseableTiles(checkDataPack.UseableTileTypes, out List<Vector2Int> mainPoints))
			{
				var dataSet = new HashSet<cornerData>();

				foreach(var point in mainPoints)
				{
					var temps = new tempCornerData()
					{
						Type = CornerTypes.Undefined,
						PatternData = new List<CornerPattern>(),
						MinimapData = new List<MiniMapPattern>(),
						IsEdge = isEdge
					};
					var useableDirectionData = new UseableDirectionData();
					// Two usable neighbours make a corner. Example: neighbours left and up give
					// DownLeft, or InnerDownRight when the diagonal cell (x-1,y+1) holds an avoid
					// type. For edges, a three-neighbour tile is reset to Undefined before the
					// error is logged.
					switch(getPointUseableDirectionCount(point, checkDataPack, out useableDirectionData, false))
					{
						case 4:
							errorMessage(isEdge, checkDataPack.TileType, point, "十字", nameof(getCornerParts));
							break;
						case 3:
							if(isEdge)
							{
								Set(point.x, point.y, (int)TileTypes.Undefined, false);
							}
							errorMessage(isEdge, checkDataPack.TileType, point, "T字", nameof(getCornerParts));
							break;
						case 2:
							if(useableDirectionData.hasLeft + useableDirectionData.hasUp > 1)
							{
								if(IsTargetTypesToInt(point.x - 1, point.y + 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerDownRight;
								}
								else
								{
									temps.Type = CornerTypes.DownLeft;
								}
							}
							else if(useableDirectionData.hasRight + useableDirectionData.hasUp > 1)
							{
								if(IsTargetTypesToInt(point.x + 1, point.y + 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerDownLeft;
								}
								else
								{
									temps.Type = CornerTypes.DownRight;
								}
							}
							else if(useableDirectionData.hasLeft + useableDirectionData.hasDown > 1)
							{
								if(IsTargetTypesToInt(point.x - 1, point.y - 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerUpRight;
								}
								else
								{
									temps.Type = CornerTypes.UpLeft;
								}
							}
							else if(useableDirectionData.hasRight + useableDirectionData.hasDown > 1)
							{
								if(IsTargetTypesToInt(point.x + 1, point.y - 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerUpLeft;
								}
								else
								{
									temps.Type = CornerTypes.UpRight;
								}
							}

							// These range tests rely on the inner corner types being declared
							// between InnerDownRight and InnerUpLeft, and the outer ones between
							// DownLeft and UpRight, in CornerTypes.
							if((int)temps.Type >= (int)CornerTypes.InnerDownRight && (int)temps.Type <= (int)CornerTypes.InnerUpLeft)
							{
								temps.PatternData = cornerPatternPack.SingleInnerPattern;
								if(!isMinimapExist)
								{
									temps.MinimapData = minimapPatternPack.SingleInnerPattern;
								}
							}
							else if((int)temps.Type >= (int)CornerTypes.DownLeft && (int)temps.Type <= (int)CornerTypes.UpRight)
							{
								temps.PatternData = cornerPatternPack.SingleOuterPattern;
								if(!isMinimapExist)
								{
									temps.MinimapData = minimapPatternPack.SingleOuterPattern;
								}
							}
							if(temps.Type != CornerTypes.Undefined)
							{
								dataSet.Add(new cornerData { Data = new KeyValuePair<Vector2Int, tempCornerData>(point, temps), DirectionData = null });
							}
							break;
						default:
							// Tiles with 0 or 1 usable neighbours (or ones next to an already used
							// tile, which report 0) are treated as corners only when they appear
							// in ProcessData.AllCornerTiles; their neighbour flags then come from
							// the wider border type list.
							if(!ProcessData.AllCornerTiles.Contains(point))
							{
								break;
							}
							//二つ以上すべでの方向に隣のタイルに置いてある値が入っている

							//下

							var left = new Vector2Int(point.x - 1, point.y);
							var right = new Vector2Int(point.x + 1, point.y);
							var up = new Vector2Int(point.x, point.y + 1);
							var down = new Vector2Int(point.x, point.y - 1);

							var leftIsBorderLine = IsTargetTypesToInt(left.x, left.y, useTypes);
							var rightIsBorderLine = IsTargetTypesToInt(right.x, right.y, useTypes);
							var upIsBorderLine = IsTargetTypesToInt(up.x, up.y, useTypes);
							var downIsBorderLine = IsTargetTypesToInt(down.x, down.y, useTypes);

							var data = new UseableDirectionData()
							{
								hasLeft = leftIsBorderLine,
								hasRight = rightIsBorderLine,
								hasUp = upIsBorderLine,
								hasDown = downIsBorderLine
							};

							if((data.hasLeft + data.hasUp) > 1)
							{
								if(IsTargetTypesToInt(point.x - 1, point.y + 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerDownRight;
								}
								else
								{
									temps.Type = CornerTypes.DownLeft;
								}
							}
							else if((data.hasRight + data.hasUp) > 1)
							{
								if(IsTargetTypesToInt(point.x + 1, point.y + 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerDownLeft;
								}
								else
								{
									temps.Type = CornerTypes.DownRight;
								}
							}
							else if((data.hasLeft + data.hasDown) > 1)
							{
								if(IsTargetTypesToInt(point.x - 1, point.y - 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerUpRight;
								}
								else
								{
									temps.Type = CornerTypes.UpLeft;
								}
							}
							else if((data.hasRight + data.hasDown) > 1)
							{
								if(IsTargetTypesToInt(point.x + 1, point.y - 1, checkDataPack.AvoidTileTypes) > 0)
								{
									temps.Type = CornerTypes.InnerUpLeft;
								}
								else
								{
									temps.Type = CornerTypes.UpRight;
								}
							}
							// For these tiles only the first single inner or outer pattern is
							// offered, so no random choice is made among patterns.
							var aPattern = new List<CornerPattern>() { cornerPatternPack.SingleInnerPattern.First() };
							var rPattern = new List<CornerPattern>() { cornerPatternPack.SingleOuterPattern.First() };

							var aMiniPattern = isMinimapExist ? new List<MiniMapPattern>() : new List<MiniMapPattern>() { minimapPatternPack.SingleInnerPattern.First() };
							var rMiniPattern = isMinimapExist ? new List<MiniMapPattern>() : new List<MiniMapPattern>() { minimapPatternPack.SingleOuterPattern.First() };

							if((int)temps.Type >= (int)CornerTypes.InnerDownRight && (int)temps.Type <= (int)CornerTypes.InnerUpLeft)
							{
								temps.PatternData = aPattern;
								if(!isMinimapExist)
								{
									temps.MinimapData = aMiniPattern;
								}
							}
							else if((int)temps.Type >= (int)CornerTypes.DownLeft && (int)temps.Type <= (int)CornerTypes.UpRight)
							{
								temps.PatternData = rPattern;
								if(!isMinimapExist)
								{
									temps.MinimapData = rMiniPattern;
								}
							}
							if(temps.Type != CornerTypes.Undefined)
							{
								dataSet.Add(new cornerData { Data = new KeyValuePair<Vector2Int, tempCornerData>(point, temps), DirectionData = data });
							}
							break;
					}
				}

				// The recomputed direction data is replaced by the stored one for default-case
				// tiles, so their corner arms are measured from the wider neighbour test.
				foreach(var item in dataSet)
				{
					UseableDirectionData currentData;
					getPointUseableDirectionCount(item.Data.Key, checkDataPack, out currentData, false);
					if(item.DirectionData != null)
					{
						currentData = item.DirectionData;
					}
					cornerTypeProcess(item.Data.Key, datas, cornerPatternPack, checkDataPack, item.Data.Value, currentData, checkDataPack.TileType);
				}
			}
		}

		/// <summary>
		/// OutsideDarkWall never logs. checkResult selects the longer message used when the tile
		/// was forced to NULL.
		/// </summary>
		void errorMessage(bool checkResult, TileTypes tileType, Vector2Int position, string patternName, string processName)
		{
			if(tileType == TileTypes.OutsideDarkWall)
			{
				return;
			}
			if(checkResult)
			{
				global::Logger.LogError($"[{tileType}] {processName} Process！！！\n {position}　 {patternName}のパタンが見つかりました " +
				                $"パーツが足りないから この位置のタイル情報をNULLに強制変更します", $"{nameof(TmxTileReplacer)}");
			}
			else
			{
				global::Logger.LogError($"[{tileType}] {processName} Process！！！\n {position}　 {patternName}のパタンが見つかりました", $"{nameof(TmxTileReplacer)}");
			}
		}


		/// <summary>
		/// Doors are processed first, so their corner props are already in usedTilePropDic when the
		/// wall grid pass checks neighbours. T-junctions and crossroads follow; T tiles with a
		/// usable diagonal are deferred to the wall grid pass, and crossings with one are skipped.
		/// </summary>
		void getSpecialParts(WallTypeThemeProcessInput processData, HashSet<KeyValuePair<RectInt, CornerCallBackData>> datas, SpecialPatternPack specialPatternPack, SpecialMiniMapPatternPack specialMiniMapPatternPack, ThemeWallCheckData checkDataPack)
		{
			var usedTilePropDic = new Dictionary<Vector2Int, int>();
			var allTPoints = new HashSet<Vector2Int>();
			var afterProcessWallGridTile = new HashSet<Vector2Int>();


			//ドアの判定
			DoorSpecialCorner(processData.Tmx, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);

			// T-junctions go into allTPoints, which GetWallGrid later reads to decide where wall
			// grid props may go.
			if(GetUseableTiles(checkDataPack.UseableTileTypes, out List<Vector2Int> mainPoints))
			{
				foreach(var point in mainPoints)
				{
					var useableDirectionData = new UseableDirectionData();
					switch(getPointUseableDirectionCount(point, checkDataPack, out useableDirectionData, checkNineSlice: true))
					{
						case 3:
							if(useableDirectionData.hasAnyNineSliceObject)
							{
								afterProcessWallGridTile.Add(point);
							}
							else
							{
								tRoadTypeProcess(point, datas, allTPoints, specialPatternPack, specialMiniMapPatternPack, checkDataPack, useableDirectionData);
							}
							break;
						case 4:
							if(useableDirectionData.hasAnyNineSliceObject)
							{
								continue;
							}
							crossRoadTypeProcess(point, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, useableDirectionData);
							break;
					}
				}
			}
			// The local sets are handed over here and dropped afterwards; nothing built in this
			// method outlives the call except datas and the overwritten cells.
			GetWallGrid(processData.Tmx, datas, afterProcessWallGridTile, allTPoints,
				specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
			usedTilePropDic = null;
			allTPoints = null;
			afterProcessWallGridTile = null;
		}

		/// <summary>
		/// Chooses wall grid tiles among the usable tiles, using neighbour runs, T points, props
		/// already placed, and cells mapped by placed objects. It then spreads the choice to usable
		/// tiles whose neighbours link them to chosen tiles, until a pass adds nothing. Without
		/// WallGrid props it does nothing.
		/// </summary>
		void GetWallGrid(Tmx tmx, HashSet<KeyValuePair<RectInt, CornerCallBackData>> datas, HashSet<Vector2Int> afterProcessWallGridTile, HashSet<Vector2Int> allTPoints,
			SpecialPatternPack specialPatternPack, SpecialMiniMapPatternPack specialMiniMapPatternPack,
			ThemeWallCheckData checkDataPack, Dictionary<Vector2Int, int> usedTilePropDic)
		{
			if(specialPatternPack.WallGrid.Props == null || specialPatternPack.WallGrid.Props.Count == 0)
			{
				return;
			}

			var wallGridTile = new HashSet<Vector2Int>();
			if(GetUseableTiles(checkDataPack.UseableTileTypes, out List<Vector2Int> mainPoints))
			{
				//隙間パタンを探査する際に4方向確認するので、設置物がおいてあるかそうでないかのタイル情報は絶対に見なくていい設定値になっている
				//見るべきは、通常位置の地形データ　
				//下処理
				var gridCornerCheckData = checkDataPack.Clone();
				// The cloned check data also counts already used cells as usable, so neighbour
				// counts and run lengths include tiles consumed by earlier passes.
				gridCornerCheckData.UseableTileTypes = checkDataPack.UseableTileTypes.Concat(new TileTypes[1] { checkDataPack.OnUsedToSetTileType }).ToArray();




				//isMappingで設置されたオブジェクトのタイル情報を取得
				var mappedGridData = tmx.GetObjects<IMappable>()
				                        .Where((i) => i.MappedTile.Count > 0)
				                        .SelectMany((i) => i.MappedTile)
				                        .Select(i => i.Value)
				                        .ToList();




				// Here up is y-1 and down is y+1, the reverse of getPointUseableDirectionCount,
				// where up is y+1.
				foreach(var first in mainPoints)
				{
					//チェック地点からの四方の座標を取得
					var left = new Vector2Int(first.x - 1, first.y);
					var right = new Vector2Int(first.x + 1, first.y);
					var up = new Vector2Int(first.x, first.y - 1);
					var down = new Vector2Int(first.x, first.y + 1);

					//一つの方向分に壁や地形のパタンが入ってるか否か
					var leftIsBorderLine = IsTargetType(left.x, left.y, checkDataPack.UseableTileTypes);
					var rightIsBorderLine = IsTargetType(right.x, right.y, checkDataPack.UseableTileTypes);
					var upIsBorderLine = IsTargetType(up.x, up.y, checkDataPack.UseableTileTypes);
					var downIsBorderLine = IsTargetType(down.x, down.y, checkDataPack.UseableTileTypes);

					var isLeftTPoints = allTPoints.Contains(left);
					var isRightTPoints = allTPoints.Contains(right);
					var isUpTPoints = allTPoints.Contains(up);
					var isDownTPoints = allTPoints.Contains(down);
					// A neighbour that belongs to a T-junction blocks a prop from being placed
					// here on its own; the conditions below test this together with the border
					// flags.
					var cantSpawnObjectHere = isLeftTPoints || isRightTPoints || isUpTPoints || isDownTPoints;

					var isUsedLeftPropTile = usedTilePropDic.ContainsKey(left);
					var isUsedRightPropTile = usedTilePropDic.ContainsKey(right);
					var isUsedUpPropTile = usedTilePropDic.ContainsKey(up);
					var isUsedDownPropTile = usedTilePropDic.ContainsKey(down);

					//四方行の座標を確認して、壁もしくは地形の座標の存在を確認
					var result = new UseableDirectionData();

					// getPointUseableDirectionCount returns 0 when any neighbour already holds
					// OnUsedToSetTileType, so tiles next to used cells fall into case 0.
					switch(getPointUseableDirectionCount(first, gridCornerCheckData, out result))
					{
						//壁もしくは地形の座標が二方向の場合
						case 2:

							//絶対に取得してはいけないのは二方向が背中合わせの状態になってる場合
							//例１:一番左と一番右にあり、上下が壁もしくは地形ではないレイアウト
							//例２:一番上と一番下にあり、一番右か一番左が壁もしくは地形ではないレイアウト
							//除外対象は初めから除いておく
							if(result.hasLeft > 0 && result.hasRight > 0
							   || result.hasUp > 0 && result.hasDown > 0)
							{
								continue;
							}

							bool shouldUpOrDown, shouldLeftOrRight, crossSection, upOrDown,
									validUpOrDownEdge, validLeftOrRightEdge;
							{
								// Each flag is true for a run length of 1..3 in one direction; the
								// lengths include the tile itself, as getLengthWithDirection
								// counts it.
								var length = result.downLength;
								//下に必定して壁・地形が続いているか
								shouldUpOrDown = length is >= 1 and <= 3;
								length = result.upLength;
								//上に必定して壁・地形が続いているか
								shouldLeftOrRight = length is >= 1 and <= 3;
								length = result.leftLength;
								//左に必定して壁・地形が続いているか
								crossSection = length is >= 1 and <= 3;
								length = result.rightLength;
								//右に必定して壁・地形が続いているか
								upOrDown = length is >= 1 and <= 3;

								//左の壁・地形の対角線に必定して壁・地形が続いているか
								validUpOrDownEdge = result.downLength > 2 && (result.leftLength > 2 || result.rightLength > 2);
								//右の壁・地形の対角線に必定して壁・地形が続いているか
								validUpOrDownEdge |= result.upLength > 2 && (result.leftLength > 2 || result.rightLength > 2);


								// processCollidableAreaDialog steps along a direction for up to
								// its run length, and no more than four cells, checking both sides
								// for usable tiles or placed props.
								validLeftOrRightEdge = processCollidableAreaDialog(result.downLength, Vector2Int.down, Vector2Int.left);
								validLeftOrRightEdge |= processCollidableAreaDialog(result.upLength, Vector2Int.up, Vector2Int.left);
								validLeftOrRightEdge |= processCollidableAreaDialog(result.leftLength, Vector2Int.left, Vector2Int.up);
								validLeftOrRightEdge |= processCollidableAreaDialog(result.rightLength, Vector2Int.right, Vector2Int.up);

								bool processCollidableAreaDialog(int length, Vector2Int checkDirection, Vector2Int checkSide)
								{
									if(length == 0)
									{
										return false;
									}

									// Every direction is limited by its own length, and at most
									// four steps are checked.
									for(int i = 0; i < length; i++)
									{
										// Example: length 2, checkDirection left and checkSide up
										// test the cells above and below the tile itself and those
										// above and below the cell to its left.
										var nextDesX = first + (checkDirection * i) + checkSide;
										var nextAsX = first + (checkDirection * i) - checkSide;

										var nextIsBorderLine = IsTargetType(nextDesX.x, nextDesX.y, gridCornerCheckData.UseableTileTypes);
										nextIsBorderLine |= IsTargetType(nextAsX.x, nextAsX.y, gridCornerCheckData.UseableTileTypes);
										nextIsBorderLine |= usedTilePropDic.ContainsKey(nextDesX);
										nextIsBorderLine |= usedTilePropDic.ContainsKey(nextAsX);

										if(nextIsBorderLine)
										{
											return true;
										}

										if(i >= 3)
										{
											break;
										}
									}
									return false;
								}
							}

							//縦に長く探査した結果と横に長く探査した結果が同じ
							//手前から縦に長く続いているか
							//どこに位置をずらしても長いの
							if((shouldUpOrDown && (crossSection || upOrDown)) || (shouldLeftOrRight && (crossSection || upOrDown)))
							{
								// A tile that passes the length tests is still rejected when the
								// long diagonal runs exist but no side contact was found.
								if(validUpOrDownEdge && !validLeftOrRightEdge)
								{
									break;
								}
								afterProcessWallGridTile.Add(first);
							}
							//縦に長く探査した結果
							//手前から縦に長く続いているか
							//どこに位置をずらしても長いの
							else if
							(
							    (shouldUpOrDown && (result.leftLength >= 3 || result.rightLength >= 3))
							    || (result.downLength >= 3 && (crossSection || upOrDown))
							    || (result.upLength >= 3 && (crossSection || upOrDown))
							    || (shouldLeftOrRight && (result.leftLength >= 3 || result.rightLength >= 3))
							)
							{
								if(validUpOrDownEdge && !validLeftOrRightEdge)
								{
									break;
								}
								afterProcessWallGridTile.Add(first);
							}
							//横に長く探査した結果が足りない
							//それぞれの方向の壁・地形が続いているか
							//それぞれの方向の壁・地形の位置が横にずれてるか
							//それぞれの方向の壁・地形の位置斜めにずれてるか

							else
							{
								break;

							}
							break;
						//壁もしくは地形の座標が一方向の場合
						case 1:
							//指定の方向に壁・地形が続いているか
							if(result.hasUp > 0 && result.hasDown <= 0
							   || (result.hasUp == 0 && result.hasDown > 0))
							{
								// In this branch the up and down flags (y+1 and y-1 in the count)
								// pair with mapped or T cells to the left and right, each only
								// when the run on the opposite side is 0.
								var realDown = first + Vector2Int.right;
								var realUp = first + Vector2Int.left;
								//地形作りのときのみ
								if((mappedGridData.Contains(realUp) || allTPoints.Contains(realUp))
								   && result.rightLength == 0)
								{
									afterProcessWallGridTile.Add(first);
								}
								else if((mappedGridData.Contains(realDown) || allTPoints.Contains(realDown))
								   && result.leftLength == 0)
								{
									afterProcessWallGridTile.Add(first);
								}
							}
							//指定の方向に壁・地形が続いているか
							else if((result.hasLeft > 0 && result.hasRight <= 0
							   || result.hasLeft == 0 && result.hasRight > 0))
							{
								var realDown = first + Vector2Int.down;
								var realUp = first + Vector2Int.up;
								//地形作りのときのみ
								if((mappedGridData.Contains(realUp) || allTPoints.Contains(realUp))
								   && result.downLength == 0)
								{
									afterProcessWallGridTile.Add(first);
								}
								else if((mappedGridData.Contains(realDown) || allTPoints.Contains(realDown))
								   && result.upLength == 0)
								{
									afterProcessWallGridTile.Add(first);
								}
							}

							//隙間が2チャンク無ければ生成しない新しい条件を設置
							if(((leftIsBorderLine && !rightIsBorderLine && !isUsedRightPropTile && !isRightTPoints)
							    || (rightIsBorderLine && !leftIsBorderLine && !isUsedLeftPropTile && !isLeftTPoints)
							    || (upIsBorderLine && !downIsBorderLine && !isUsedDownPropTile && !isDownTPoints)
							    || (downIsBorderLine && !upIsBorderLine && !isUsedUpPropTile && !isUpTPoints))
							   && cantSpawnObjectHere)
							{
								afterProcessWallGridTile.Add(first);
							}
							break;

						//壁もしくは地形の座標が一つもない場合
						case 0:

							//隙間が置くに２チャンク続いているか
							//もしくはそうでないならば、壁もしくは地形や次の対象地形の繋がりがあるか
							if(((leftIsBorderLine && !rightIsBorderLine && !isUsedRightPropTile && !isRightTPoints)
							    || (rightIsBorderLine && !leftIsBorderLine && !isUsedLeftPropTile && !isLeftTPoints)
							    || (upIsBorderLine && !downIsBorderLine && !isUsedDownPropTile && !isDownTPoints)
							    || (downIsBorderLine && !upIsBorderLine && !isUsedUpPropTile && !isUpTPoints))
							   && cantSpawnObjectHere)
							{
								afterProcessWallGridTile.Add(first);
							}
							else
							{
								//水平方向が埋まっていて、垂直があいてる条件
								//更に垂直方に地形以外のタイルのがあるかないか
								//垂直方に地形以外のタイルのが無ければそもそも設置できない
								if((leftIsBorderLine || rightIsBorderLine) && (isUpTPoints || isDownTPoints)
								   || (leftIsBorderLine || rightIsBorderLine) && (isUsedDownPropTile || isUsedUpPropTile)
								   || (upIsBorderLine || downIsBorderLine) && (isLeftTPoints || isRightTPoints)
								   || (upIsBorderLine || downIsBorderLine) &&
								   (isUsedRightPropTile || isUsedLeftPropTile)
								)
								{
									afterProcessWallGridTile.Add(first);
								}
								else if((leftIsBorderLine || rightIsBorderLine) && (upIsBorderLine || downIsBorderLine))
								{
									afterProcessWallGridTile.Add(first);
								}
							}
							break;
					}
				}

				// Every tile chosen so far gets its prop now, so usedTilePropDic is filled before
				// the spreading pass reads it.
				foreach(var item in afterProcessWallGridTile)
				{
					wallGridTile.Add(item);
					wallGridTypeProcess(item, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
				}



				// The spreading pass repeats while any tile was added; each round first removes
				// chosen tiles from mainPoints, so a tile is picked at most once and the loop ends
				// when a full round adds nothing.
				bool checkState;
				do
				{
					checkState = false;
					mainPoints.RemoveAll(i => wallGridTile.Contains(i));
					foreach(var mainPoint in mainPoints.ToList())
					{
						var left = new Vector2Int(mainPoint.x - 1, mainPoint.y);
						var right = new Vector2Int(mainPoint.x + 1, mainPoint.y);
						var up = new Vector2Int(mainPoint.x, mainPoint.y - 1);
						var down = new Vector2Int(mainPoint.x, mainPoint.y + 1);

						var isLeftGrid = wallGridTile.Contains(left);
						var isRightGrid = wallGridTile.Contains(right);
						var isUpGrid = wallGridTile.Contains(up);
						var isDownGrid = wallGridTile.Contains(down);

						var leftIsSpawned = IsTargetType(left.x, left.y, checkDataPack.OnUsedToSetTileType);
						var rightIsSpawned = IsTargetType(right.x, right.y, checkDataPack.OnUsedToSetTileType);
						var upIsSpawned = IsTargetType(up.x, up.y, checkDataPack.OnUsedToSetTileType);
						var downIsSpawned = IsTargetType(down.x, down.y, checkDataPack.OnUsedToSetTileType);

						// Each term pairs a chosen neighbour with a usable or already used cell in
						// a perpendicular direction, so a tile joins when it bridges a chosen tile
						// and another wall cell.
						var checkHorWallGrid = isUpGrid && mainPoints.Contains(left);
						checkHorWallGrid |= upIsSpawned && mainPoints.Contains(right);
						checkHorWallGrid |= isUpGrid && isRightGrid;

						checkHorWallGrid |= isLeftGrid && mainPoints.Contains(up);
						checkHorWallGrid |= isLeftGrid && upIsSpawned;
						checkHorWallGrid |= isLeftGrid && mainPoints.Contains(down);
						checkHorWallGrid |= isLeftGrid && isUpGrid;

						checkHorWallGrid |= isDownGrid && mainPoints.Contains(left) || isDownGrid && mainPoints.Contains(right);
						checkHorWallGrid |= isDownGrid && isRightGrid || isDownGrid && isLeftGrid;
						checkHorWallGrid |= isDownGrid && rightIsSpawned || isDownGrid && leftIsSpawned;

						checkHorWallGrid |= isRightGrid && mainPoints.Contains(up) || isRightGrid && mainPoints.Contains(down);
						checkHorWallGrid |= isRightGrid && downIsSpawned;



						if(checkHorWallGrid)
						{
							wallGridTypeProcess(mainPoint, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
							wallGridTile.Add(mainPoint);
							checkState = true;
							continue;
						}
					}
				} while(checkState);
			}
		}

		/// <summary>
		/// Places a wall grid prop on the cell just outside each door end flagged as a corner, when
		/// that cell is usable; horizontal doors look left of Start and at End on the row, vertical
		/// ones above Start and at End in the column.
		/// </summary>
		void DoorSpecialCorner(Tmx tmx, HashSet<KeyValuePair<RectInt, CornerCallBackData>> datas, SpecialPatternPack specialPatternPack, SpecialMiniMapPatternPack specialMiniMapPatternPack, ThemeWallCheckData checkDataPack, Dictionary<Vector2Int, int> usedTilePropDic)
		{
			foreach(var item in tmx.GetObjects<Door>())
			{
				switch(item.Axis)
				{
					case AxisTypes.Horizontal:
						if(item.IsLeftCorner)
						{
							var leftCorner = new Vector2Int(item.Start.x - 1, (int)item.Position.z);
							if(IsTargetType(leftCorner.x, leftCorner.y, checkDataPack.UseableTileTypes))
							{
								wallGridTypeProcess(leftCorner, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
							}
						}
						if(item.IsRightCorner)
						{
							var rightCorner = new Vector2Int(item.End.x, (int)item.Position.z);
							if(IsTargetType(rightCorner.x, rightCorner.y, checkDataPack.UseableTileTypes))
							{
								wallGridTypeProcess(rightCorner, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
							}
						}
						break;
					case AxisTypes.Vertical:
						if(item.IsLeftCorner)
						{
							var topCorner = new Vector2Int((int)item.Position.x, item.Start.z - 1);
							if (IsTargetType(topCorner.x, topCorner.y, checkDataPack.UseableTileTypes))
							{
								wallGridTypeProcess(topCorner, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
							}
						}
						if(item.IsRightCorner)
						{
							var bottomCorner = new Vector2Int((int)item.Position.x, item.End.z);
							if (IsTargetType(bottomCorner.x, bottomCorner.y, checkDataPack.UseableTileTypes))
							{
								wallGridTypeProcess(bottomCorner, datas, specialPatternPack, specialMiniMapPatternPack, checkDataPack, usedTilePropDic);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Counts the four neighbours that are usable types and fills direction flags and run
		/// lengths. If any neighbour already holds OnUsedToSetTileType, everything stays 0 and 0 is
		/// returned, so tiles touching used cells are never taken as corners or junctions.
		/// </summary>
		int getPointUseableDirectionCount(Vector2Int startCheckPoint, IFaceCheckData checkDataPack, out UseableDirectionData resultData, bool checkNineSlice = false)
		{
			var count = 0;
			resultData = new UseableDirectionData();

			var left = GetTile(new Vector2Int(startCheckPoint.x - 1, startCheckPoint.y));
			var right = GetTile(new Vector2Int(startCheckPoint.x + 1, startCheckPoint.y));
			var up = GetTile(new Vector2Int(startCheckPoint.x, startCheckPoint.y + 1));
			var down = GetTile(new Vector2Int(startCheckPoint.x, startCheckPoint.y - 1));

			// Here up means y+1 and down y-1.
			var needLayerProcess = left == checkDataPack.OnUsedToSetTileType
				|| right == checkDataPack.OnUsedToSetTileType
				|| up == checkDataPack.OnUsedToSetTileType
				|| down == checkDataPack.OnUsedToSetTileType;
			if(!needLayerProcess)
			{
				var hasLeft = 0;
				var hasRight = 0;
				var hasUp = 0;
				var hasDown = 0;

				//上下左右と指定名のものがあるか
				for(int i = 0; i < checkDataPack.UseableTileTypes.Length; i++)
				{
					var data = checkDataPack.UseableTileTypes[i];

					if(data == left)
					{
						hasLeft = 1;
					}
					if(data == right)
					{
						hasRight = 1;
					}
					if(data == up)
					{
						hasUp = 1;
					}
					if(data == down)
					{
						hasDown = 1;
					}
				}

				count = hasLeft + hasRight + hasUp + hasDown;
				resultData.hasUp = hasUp;
				resultData.hasDown = hasDown;
				resultData.hasLeft = hasLeft;
				resultData.hasRight = hasRight;
				// Lengths are measured only where a neighbour exists; getLengthWithDirection
				// counts from this tile outward and includes it, so a tile with two usable cells
				// to its left gets leftLength 3.
				resultData.leftLength = hasLeft > 0 ? getLengthWithDirection(startCheckPoint, Vector2Int.left, checkDataPack.UseableTileTypes) : 0;
				resultData.rightLength = hasRight > 0 ? getLengthWithDirection(startCheckPoint, Vector2Int.right, checkDataPack.UseableTileTypes) : 0;
				resultData.upLength = hasUp > 0 ? getLengthWithDirection(startCheckPoint, Vector2Int.up, checkDataPack.UseableTileTypes) : 0;
				resultData.downLength = hasDown > 0 ? getLengthWithDirection(startCheckPoint, Vector2Int.down, checkDataPack.UseableTileTypes) : 0;

				// The diagonal check runs only when asked; it is true when any of the four
				// diagonal neighbours is a usable type.
				if(checkNineSlice)
				{
					resultData.hasAnyNineSliceObject = Array.Exists(checkDataPack.UseableTileTypes, (taget) =>
					{
						return taget == GetTile(new Vector2Int(startCheckPoint.x - 1, startCheckPoint.y + 1));
					});

					resultData.hasAnyNineSliceObject |= Array.Exists(checkDataPack.UseableTileTypes, (taget) =>
					{
						return taget == GetTile(new Vector2Int(startCheckPoint.x + 1, startCheckPoint.y + 1));
					});

					resultData.hasAnyNineSliceObject |= Array.Exists(checkDataPack.UseableTileTypes, (taget) =>
					{
						return taget == GetTile(new Vector2Int(startCheckPoint.x - 1, startCheckPoint.y - 1));
					});

					resultData.hasAnyNineSliceObject |= Array.Exists(checkDataPack.UseableTileTypes, (taget) =>
					{
						return taget == GetTile(new Vector2Int(startCheckPoint.x + 1, startCheckPoint.y - 1));
					});
				}
				else
				{
					resultData.hasAnyNineSliceObject = false;
				}

			}

			return count;
		}

		/// <summary>
		/// Turns one corner record into a placed pattern. Tiles with a straight-through pair are
		/// skipped. The pattern is chosen from the arm lengths, and the corner cell and its arms
		/// are overwritten with OnUsedToSetTileType. The record's rectangle carries the diagonal
		/// direction as width and height instead of a size.
		/// </summary>
		void cornerTypeProcess(
			Vector2Int startCheckPoint,
			HashSet<KeyValuePair<RectInt, CornerCallBackData>> data,
			CornerPatternPack cornerPatternPack,
			IFaceCheckData checkDataPack,
			tempCornerData cornerData,
			UseableDirectionData useableDirectionData,
			TileTypes processTileType)
		{
			var direction = Vector2Int.zero;

			var meetRequirement = 2;
			// Opposite neighbours on one axis mean the tile lies on a straight line rather than a
			// corner, so nothing is produced.
			if(useableDirectionData.hasUp + useableDirectionData.hasDown >= meetRequirement
			   || useableDirectionData.hasLeft + useableDirectionData.hasRight >= meetRequirement)
			{
				return;
			}
			var cornerResult = new CornerCallBackData()
			{
				Corner = new CornerPattern()
				{
					Pattern = new Pattern(),
					CornerType = CornerTypes.Undefined
				},
				MiniMap = null
			};

			switch(cornerData.Type)
			{
				case CornerTypes.DownLeft:
				case CornerTypes.InnerDownRight:
					lengthToCornerPattern(useableDirectionData.leftLength, useableDirectionData.upLength, cornerData, ref cornerResult, processTileType);
					direction = new Vector2Int(-1, 1);
					break;
				case CornerTypes.DownRight:
				case CornerTypes.InnerDownLeft:
					lengthToCornerPattern(useableDirectionData.rightLength, useableDirectionData.upLength, cornerData, ref cornerResult, processTileType);
					direction = new Vector2Int(1, 1);
					break;
				case CornerTypes.UpLeft:
				case CornerTypes.InnerUpRight:
					lengthToCornerPattern(useableDirectionData.leftLength, useableDirectionData.downLength, cornerData, ref cornerResult, processTileType);
					direction = new Vector2Int(-1, -1);
					break;
				case CornerTypes.UpRight:
				case CornerTypes.InnerUpLeft:
					lengthToCornerPattern(useableDirectionData.rightLength, useableDirectionData.downLength, cornerData, ref cornerResult, processTileType);
					direction = new Vector2Int(1, -1);
					break;
			}

			if(cornerResult.Corner.CornerType == CornerTypes.Undefined)
			{
				return;
			}

			// Prop picking happens once per placed corner; the minimap pattern may be null, hence
			// the conditional call.
			cornerResult.Corner.Pattern.PickProp();
			cornerResult.MiniMap?.PickProp();

			var width = cornerResult.Corner.Pattern.width;
			var onUsedTypeValue = (int)checkDataPack.OnUsedToSetTileType;
			Set(startCheckPoint.x, startCheckPoint.y, onUsedTypeValue, false);

			//内側隅の端がまだ探索していない予約地点にあたると厄介になるから、予約地点を上書きしてしまわないようにスキップさせる
			//かつ、内側隅予約位置が予約済みの場合はピラミッド中にまだ探索していない予約地点があった場合に、対した探索しないですり抜けしまう
			var needInnerCornerCheck = checkDataPack.UseableTileTypes.AnyFast(i => Regex.Match(i.ToString(), getFixTargetRegex).Success)
			                           && cornerResult.Corner.CornerType.ToString().Contains("Inner");
			// For edge or handrail types on inner corners, the arm marking starts at the corner
			// itself instead of one step out. Example: direction (-1,1) and width 2 normally mark
			// x-1, x-2 and y+1, y+2; with the shift they mark x, x-1 and y, y+1.
			var xFix = needInnerCornerCheck ? -direction.x : 0;
			var zFix = needInnerCornerCheck ? -direction.y : 0;

			// Both arms are marked the same number of cells, equal to the pattern width.
			for(int i = 0; i < width; i++)
			{
				xFix += direction.x;
				zFix += direction.y;
				Set(startCheckPoint.x + xFix, startCheckPoint.y, onUsedTypeValue, false);
				Set(startCheckPoint.x, startCheckPoint.y + zFix, onUsedTypeValue, false);
			}

			data.Add(new KeyValuePair<RectInt, CornerCallBackData>(new RectInt()
			{
				x = startCheckPoint.x,
				y = startCheckPoint.y,
				width = direction.x,
				height = direction.y,
			},
			new CornerCallBackData()
			{
				Corner = cornerResult.Corner,
				MiniMap = cornerResult.MiniMap
			}));
		}

		/// <summary>
		/// Places a T-junction prop. direction encodes the orientation: 3 on the axis with both
		/// arms, and plus or minus 2 for the stem, where -2 means the stem goes up (y+1). Each arm
		/// must have a run of at least 1 or nothing is placed. The junction and its arms are marked
		/// used and added to allTPoints.
		/// </summary>
		void tRoadTypeProcess(
			Vector2Int startCheckPoint,
			HashSet<KeyValuePair<RectInt, CornerCallBackData>> data,
			HashSet<Vector2Int> allTPoints,
			SpecialPatternPack specialPatternPack,
			SpecialMiniMapPatternPack specialMiniMapPatternPack,
			IFaceCheckData checkDataPack,
			UseableDirectionData useableDirectionData)
		{
			var direction = Vector2Int.zero;

			var specialPattern = new CornerPattern()
			{
				Pattern = new Pattern()
				{
					Props = specialPatternPack.Troad.Props
				},
				CornerType = CornerTypes.TRoad
			};


			var meetLength = 1;
			// With three neighbours, exactly one axis has both sides, so only one of these two
			// blocks sets direction.
			if(useableDirectionData.hasLeft + useableDirectionData.hasRight == 2)
			{
				if(useableDirectionData.hasUp == 1)
				{
					direction = new Vector2Int(3, -2);

					if(useableDirectionData.upLength < meetLength)
					{
						return;
					}
				}
				else
				{
					direction = new Vector2Int(3, 2);

					if(useableDirectionData.downLength < meetLength)
					{
						return;
					}
				}

				if(useableDirectionData.leftLength < meetLength
					|| useableDirectionData.rightLength < meetLength)
				{
					return;
				}
			}
			if(useableDirectionData.hasUp + useableDirectionData.hasDown == 2)
			{
				if(useableDirectionData.hasLeft == 1)
				{
					direction = new Vector2Int(-2, 3);

					if(useableDirectionData.leftLength < meetLength)
					{
						return;
					}
				}
				else
				{
					direction = new Vector2Int(2, 3);

					if(useableDirectionData.rightLength < meetLength)
					{
						return;
					}
				}

				if(useableDirectionData.upLength < meetLength
					|| useableDirectionData.downLength < meetLength)
				{
					return;
				}
			}

			specialPattern.Pattern.width = direction.x;
			specialPattern.Pattern.height = direction.y;
			specialPattern.Pattern.PickProp();

			MiniMapPattern specialMiniMapPattern = null;
			if(!specialMiniMapPatternPack.Equals(null))
			{
				specialMiniMapPattern = specialMiniMapPatternPack.Troad;
				specialMiniMapPattern?.PickProp();
			}

			// Clamping gives the unit sign of each component.
			var fixDirection = new Vector2(
				Mathf.Clamp(direction.x, -1, 1),
				Mathf.Clamp(direction.y, -1, 1)
			);

			var xInt = Mathf.Abs(direction.x);
			var zInt = Mathf.Abs(direction.y);

			// Example for direction (3,-2): the full axis marks x-1, x and x+1 (i from -1 to 1).
			// The stem axis runs once with zFix = -(-1) = 1 and marks y+1, the upward stem. For
			// (3,2) it marks y-1.
			var horBool = xInt == 3;
			var verBool = zInt == 3;

			var horX = horBool ? -1 : 1;
			var horW = horBool ? 2 : xInt;

			var verX = verBool ? -1 : 1;
			var verW = verBool ? 2 : zInt;

			var onUsedTypeValue = (int)checkDataPack.OnUsedToSetTileType;
			Set(startCheckPoint.x, startCheckPoint.y, onUsedTypeValue, false);
			allTPoints.Add(new Vector2Int(startCheckPoint.x, startCheckPoint.y));

			//内側隅の端がまだ探索していない予約地点にあたると厄介になるから、予約地点を上書きしてしまわないようにスキップさせる
			//かつ、内側隅予約位置が予約済みの場合はピラミッド中にまだ探索していない予約地点があった場合に、対した探索しないですり抜けしまう
			var xFix = 0;
			var zFix = 0;
			for(int i = horX; i < horW; i++)
			{
				if(horBool)
				{
					Set(startCheckPoint.x + i, startCheckPoint.y, onUsedTypeValue, false);
					allTPoints.Add(new Vector2Int(startCheckPoint.x + i, startCheckPoint.y));
				}
				else
				{
					xFix += (int)fixDirection.x;
					Set(startCheckPoint.x + xFix, startCheckPoint.y, onUsedTypeValue, false);
					allTPoints.Add(new Vector2Int(startCheckPoint.x + xFix, startCheckPoint.y));
				}
			}

			for(int i = verX; i < verW; i++)
			{
				if(verBool)
				{
					Set(startCheckPoint.x, startCheckPoint.y + i, onUsedTypeValue, false);
					allTPoints.Add(new Vector2Int(startCheckPoint.x, startCheckPoint.y + i));
				}
				else
				{
					zFix -= (int)fixDirection.y;
					Set(startCheckPoint.x, startCheckPoint.y + zFix, onUsedTypeValue, false);
					allTPoints.Add(new Vector2Int(startCheckPoint.x, startCheckPoint.y + zFix));
				}
			}



			data.Add(new KeyValuePair<RectInt, CornerCallBackData>(new RectInt()
			{
				x = startCheckPoint.x,
				y = startCheckPoint.y,
				width = specialPattern.Pattern.width,
				height = specialPattern.Pattern.height,
			},
			new CornerCallBackData()
			{
				Corner = specialPattern,
				MiniMap = specialMiniMapPattern
			}));
		}

		/// <summary>
		/// Places a crossroad prop from the pack's Crossroad pattern and marks the centre and the
		/// cells one step out on both axes as used. The record's width and height come from that
		/// pattern.
		/// </summary>
		void crossRoadTypeProcess(
			Vector2Int startCheckPoint,
			HashSet<KeyValuePair<RectInt, CornerCallBackData>> data,
			SpecialPatternPack specialPatternPack,
			SpecialMiniMapPatternPack specialMiniMapPatternPack,
			IFaceCheckData checkDataPack,
			UseableDirectionData useableDirectionData)
		{


			var specialPattern = new CornerPattern()
			{
				Pattern = specialPatternPack.Crossroad,
				CornerType = CornerTypes.Cross
			};

			specialPattern.Pattern.PickProp();

			MiniMapPattern specialMiniMapPattern = null;
			if(!specialMiniMapPatternPack.Equals(null))
			{
				specialMiniMapPattern = specialMiniMapPatternPack.Crossroad;
				specialMiniMapPattern?.PickProp();
			}

			var onUsedTypeValue = (int)checkDataPack.OnUsedToSetTileType;
			Set(startCheckPoint.x, startCheckPoint.y, onUsedTypeValue, false);

			//内側隅の端がまだ探索していない予約地点にあたると厄介になるから、予約地点を上書きしてしまわないようにスキップさせる
			//かつ、内側隅予約位置が予約済みの場合はピラミッド中にまだ探索していない予約地点があった場合に、対した探索しないですり抜けしまう
			var xZeroFixStart = -1;
			var xZeroFixEnd = 2;
			// Offsets -1 to 1 mark five distinct cells: the centre and its four direct neighbours.
			for(int i = xZeroFixStart; i < xZeroFixEnd; i++)
			{
				Set(startCheckPoint.x + i, startCheckPoint.y, onUsedTypeValue, false);
				Set(startCheckPoint.x, startCheckPoint.y + i, onUsedTypeValue, false);
			}

			data.Add(new KeyValuePair<RectInt, CornerCallBackData>(new RectInt()
			{
				x = startCheckPoint.x,
				y = startCheckPoint.y,
				width = specialPattern.Pattern.width,
				height = specialPattern.Pattern.height,
			},
			new CornerCallBackData()
			{
				Corner = specialPattern,
				MiniMap = specialMiniMapPattern
			}));
		}

		/// <summary>
		/// Places one wall grid prop. Props already used by any of the eight surrounding cells get
		/// probability 0 for this pick, so neighbours do not repeat a prop; then the original
		/// probabilities are put back.
		/// </summary>
		void wallGridTypeProcess(
			Vector2Int startCheckPoint,
			HashSet<KeyValuePair<RectInt, CornerCallBackData>> data,
			SpecialPatternPack specialPatternPack,
			SpecialMiniMapPatternPack specialMiniMapPatternPack,
			IFaceCheckData checkDataPack,
			Dictionary<Vector2Int, int> usedTilePropDic)
		{


			var specialPattern = new CornerPattern()
			{
				Pattern = new Pattern()
				{
					Props = specialPatternPack.WallGrid.Props
				},
				CornerType = CornerTypes.WallGrid
			};



			// The props collection is the pack's own, so the zeroed probabilities would carry over
			// to later calls if they were not restored from this snapshot.
			var normalData = specialPattern.Pattern.Props.Select((i) => i.Probability).ToArray();
			var zero = Vector2Int.zero;
			for(int z = -1; z < 2; z++)
			{
				for(int x = -1; x < 2; x++)
				{
					if(x == 0 && z == 0)
					{
						continue;
					}
					zero.x = startCheckPoint.x + x;
					zero.y = startCheckPoint.y + z;
					if(usedTilePropDic.ContainsKey(zero))
					{
						specialPattern.Pattern.Props[usedTilePropDic[zero]].Probability = 0;
					}
				}
			}
			specialPattern.Pattern.PickProp();

			MiniMapPattern specialMiniMapPattern = null;
			if(!specialMiniMapPatternPack.Equals(null))
			{
				specialMiniMapPattern = specialMiniMapPatternPack.WallGrid;
				specialMiniMapPattern?.PickProp();
			}

			// TryAdd keeps the first index recorded for a cell, so a second placement on the same
			// cell does not replace it.
			usedTilePropDic.TryAdd(startCheckPoint, specialPattern.Pattern.LastPickIndex);
			for(int i = 0; i < normalData.Length; i++)
			{
				specialPattern.Pattern.Props[i].Probability = normalData[i];
			}

			var onUsedTypeValue = (int)checkDataPack.OnUsedToSetTileType;
			Set(startCheckPoint.x, startCheckPoint.y, onUsedTypeValue, false);

			data.Add(new KeyValuePair<RectInt, CornerCallBackData>(new RectInt()
			{
				x = startCheckPoint.x,
				y = startCheckPoint.y,
				width = specialPattern.Pattern.width,
				height = specialPattern.Pattern.height,
			},
			new CornerCallBackData()
			{
				Corner = specialPattern,
				MiniMap = specialMiniMapPattern
			}));
		}

		/// <summary>
		/// Picks a corner pattern that fits the shorter arm. Example: arms 5 and 6 give length 5
		/// and half 2; with widths 1, 2 and 3 (offset 0) the fitting ones are 1 and 2. Their sum 6
		/// exceeds 5, so one of those two is picked at random. When nothing fits, the first pattern
		/// is used.
		/// </summary>
		void lengthToCornerPattern(int lengthA, int lengthB, tempCornerData cornerData, ref CornerCallBackData result, TileTypes processTileType)
		{
			var length = Mathf.Min(lengthA, lengthB);
			// Outer corners of edge types lose one cell in width and height, never below 0, both
			// when filtering and in the stored pattern.
			var offset = cornerData.IsEdge && !cornerData.Type.ToString().Contains("Inner")? 1 : 0;
			var nowHalfData = Mathf.FloorToInt((float)length / 2);
			var validPatternData = cornerData.PatternData.Where((i) =>
			{
				return Mathf.Max(i.Pattern.width - offset, 0) <= nowHalfData;
			}).ToList();

			var gotPatterns = 0;

			if(!cornerData.PatternData.Valid())
			{
				return;
			}

			// When the arm covers the widths of all patterns, any pattern may be picked, not only
			// those within half the length.
			if(length >= cornerData.PatternData.Sum((i) =>
			   {
				   return Mathf.Max(i.Pattern.width - offset, 0);
			   }))
			{
				validPatternData = cornerData.PatternData;
				gotPatterns = Randomizer.RandomRange(0, validPatternData.Count - 1);
			}
			else if(validPatternData != null && validPatternData.Count() > 0)
			{
				gotPatterns = Randomizer.RandomRange(0, validPatternData.Count - 1);
			}
			else
			{
				validPatternData = cornerData.PatternData;
			}
			// gotPatterns stays 0 when no pattern fits, so the first pattern of the full list is
			// taken.
			var gotPattern = validPatternData[gotPatterns];

			result.Corner = new CornerPattern()
			{
				Pattern = new Pattern()
				{
					width = Mathf.Max(gotPattern.Pattern.width - offset, 0),
					height = Mathf.Max(gotPattern.Pattern.height - offset, 0),
					Props = gotPattern.Pattern.Props.ToList()
				},
				CornerType = cornerData.Type
			};
			// The minimap pattern with the same index is used only when that index exists in the
			// minimap list.
			if(cornerData.MinimapData.Valid(gotPatterns))
			{
				result.MiniMap = cornerData.MinimapData[gotPatterns];
			}
		}

		/// <summary>
		/// Encodes a facing in the pattern size: plus or minus 1 on one axis for one side, 2 for
		/// both sides of an axis, and 3 when the other axis already has used or usable cells. When
		/// no neighbour is a face type, the avoid types decide, with the sign reversed: an avoid
		/// tile above gives -1 on height.
		/// </summary>
		void checkFaceDirection(Vector2Int startCheckPoint, ref CornerPattern cornerPattern, IFaceCheckData checkDataPack)
		{
			var rightX = startCheckPoint.x + 1;
			var leftX = startCheckPoint.x - 1;
			var bottomY = startCheckPoint.y - 1;
			var topY = startCheckPoint.y + 1;

			var needToFaceBottom = IsTargetType(startCheckPoint.x, bottomY, checkDataPack.FaceToTileTypes);
			var needToFaceTop = IsTargetType(startCheckPoint.x, topY, checkDataPack.FaceToTileTypes);
			var needToFaceLeft = IsTargetType(leftX, startCheckPoint.y, checkDataPack.FaceToTileTypes);
			var needToFaceRight = IsTargetType(rightX, startCheckPoint.y, checkDataPack.FaceToTileTypes);

			var isSpawnedBottom = IsTargetType(startCheckPoint.x, bottomY, checkDataPack.OnUsedToSetTileType);
			var isSpawnedTop = IsTargetType(startCheckPoint.x, topY, checkDataPack.OnUsedToSetTileType);
			var isSpawnedLeft = IsTargetType(leftX, startCheckPoint.y, checkDataPack.OnUsedToSetTileType);
			var isSpawnedRight = IsTargetType(rightX, startCheckPoint.y, checkDataPack.OnUsedToSetTileType);

			var isTileBottom = IsTargetType(startCheckPoint.x, bottomY, checkDataPack.UseableTileTypes);
			var isTileTop = IsTargetType(startCheckPoint.x, topY, checkDataPack.UseableTileTypes);
			var isTileLeft = IsTargetType(leftX, startCheckPoint.y, checkDataPack.UseableTileTypes);
			var isTileRight = IsTargetType(rightX, startCheckPoint.y, checkDataPack.UseableTileTypes);

			// Faces on both the bottom and top: any used or usable cell above or below gives
			// height 3, otherwise used cells on the sides give width 3, and only then width 2.
			if(needToFaceBottom && needToFaceTop)
			{
				if((isSpawnedBottom && isSpawnedTop)
				   || isTileBottom
				   || isSpawnedTop
				   || isTileTop
				   || isSpawnedBottom
				)
				{
					cornerPattern.Pattern.height = 3;
				}
				else if((isSpawnedLeft && isSpawnedRight)
						|| (isTileLeft && isSpawnedRight)
				   || isTileRight && isSpawnedLeft)
				{
					cornerPattern.Pattern.width = 3;
				}
				else
				{
					cornerPattern.Pattern.width = 2;
				}
			}
			else if(needToFaceLeft && needToFaceRight)
			{
				if((isSpawnedBottom && isSpawnedTop)
						  || isTileBottom
					   || isSpawnedTop
					   || isTileTop
					   || isSpawnedBottom
				)
				{
					cornerPattern.Pattern.height = 3;
				}
				else if((isSpawnedLeft && isSpawnedRight)
						|| (isTileLeft && isSpawnedRight)
					   || isTileRight && isSpawnedLeft)
				{
					cornerPattern.Pattern.width = 3;
				}
				else
				{
					cornerPattern.Pattern.height = 2;
				}
			}
			else if(needToFaceTop)
			{
				cornerPattern.Pattern.height = 1;
			}
			else if(needToFaceBottom)
			{
				cornerPattern.Pattern.height = -1;
			}
			else if(needToFaceRight)
			{
				cornerPattern.Pattern.width = 1;
			}
			else if(needToFaceLeft)
			{
				cornerPattern.Pattern.width = -1;
			}
			else
			{
				// In this fallback the facing points away from the avoid tile: an avoid tile on
				// the right gives width -1.
				needToFaceBottom = IsTargetType(startCheckPoint.x, bottomY, checkDataPack.AvoidTileTypes);
				needToFaceTop = IsTargetType(startCheckPoint.x, topY, checkDataPack.AvoidTileTypes);
				needToFaceLeft = IsTargetType(leftX, startCheckPoint.y, checkDataPack.AvoidTileTypes);
				needToFaceRight = IsTargetType(rightX, startCheckPoint.y, checkDataPack.AvoidTileTypes);

				if(needToFaceLeft && needToFaceRight)
				{
					cornerPattern.Pattern.height = 2;
				}
				else if(needToFaceBottom && needToFaceTop)
				{
					cornerPattern.Pattern.width = 2;
				}
				else if(needToFaceTop)
				{
					cornerPattern.Pattern.height = -1;
				}
				else if(needToFaceBottom)
				{
					cornerPattern.Pattern.height = 1;
				}
				else if(needToFaceRight)
				{
					cornerPattern.Pattern.width = -1;
				}
				else if(needToFaceLeft)
				{
					cornerPattern.Pattern.width = 1;
				}
			}
		}

		/// <summary>
		/// Extends right from the start while tiles are usable and the cells above and below match
		/// those of the start, overwriting each with OnUsedToSetTileType and setting the rectangle
		/// width. A run stops where a wall or floor beside it changes, so each rectangle has one
		/// uniform neighbourhood.
		/// </summary>
		void findHorWall(Vector2Int startCheckPoint, ref RectInt Rect, IFaceCheckData checkDataPack, ref CornerPattern cornerPattern)
		{
			if(IsTargetType(startCheckPoint.x + 1, startCheckPoint.y, checkDataPack.UseableTileTypes))
			{
				var startX = startCheckPoint.x;
				var startZ = startCheckPoint.y;

				var checkLength = 0;

				//目的地を上書きするものだから
				var setType = (int)checkDataPack.OnUsedToSetTileType;

				var firstCheckTypeTop = Get(startX, startZ - 1);
				var firstCheckTypeBottom = Get(startX, startZ + 1);
				// Example: start at x 4 with usable tiles at 4..7, where the cell above x 7
				// differs. Tiles 4, 5 and 6 are overwritten, 7 is left, and the width is 3.
				while(this.IsTargetType(startX + checkLength, startZ, checkDataPack.UseableTileTypes))
				{
					Set(startX + checkLength, startZ, setType, false);

					Rect.width = checkLength + 1;
					checkLength += 1;

					if(!(startX + checkLength < Width))
					{
						break;
					}

					var checkTypeBottom = Get(startX + checkLength, startZ + 1);
					var checkTypeTop = Get(startX + checkLength, startZ - 1);

					if(firstCheckTypeTop != checkTypeTop || firstCheckTypeBottom != checkTypeBottom)
					{
						break;
					}
				}
				// The facing is decided after the run is overwritten, so the run's own cells count
				// as used neighbours.
				checkFaceDirection(startCheckPoint, ref cornerPattern, checkDataPack);
			}
		}

		/// <summary>
		/// The vertical run goes toward larger z and compares the left and right neighbours with
		/// those of the start. A start with no usable tile above it is still marked used, so every
		/// point passed to getStraightParts is consumed.
		/// </summary>
		void findVetWall(Vector2Int startCheckPoint, ref RectInt Rect, IFaceCheckData checkDataPack, ref CornerPattern cornerPattern)
		{
			//垂直
			var setType = (int)checkDataPack.OnUsedToSetTileType;

			if(IsTargetType(startCheckPoint.x, startCheckPoint.y + 1, checkDataPack.UseableTileTypes))
			{
				var startX = startCheckPoint.x;
				var startZ = startCheckPoint.y;
				var checkLength = 0;

				var firstCheckTypeRight = Get(startX - 1, startZ);
				var firstCheckTypeLeft = Get(startX + 1, startZ);
				while(this.IsTargetType(startX, startZ + checkLength, checkDataPack.UseableTileTypes))
				{
					Set(startX, startZ + checkLength, setType, false);

					Rect.height = checkLength + 1;
					checkLength += 1;
					if(!(startZ + checkLength < Depth))
					{
						break;
					}
					var checkTypeLeft = Get(startX - 1, startZ + checkLength);
					var checkTypeRight = Get(startX + 1, startZ + checkLength);

					if(firstCheckTypeRight != checkTypeLeft || firstCheckTypeLeft != checkTypeRight)
					{
						break;
					}
				}
				checkFaceDirection(startCheckPoint, ref cornerPattern, checkDataPack);
			}
			else
			{
				// Marks the tile even when it had no horizontal run either, so lone tiles are not
				// reported twice.
				Set(startCheckPoint.x, startCheckPoint.y, setType, false);
			}
		}

		/// <summary>
		/// Counts consecutive tiles of the target types from startPoint outward, startPoint
		/// included, stopping at a non-matching or Undefined tile or at the border. Example: start,
		/// left neighbour and the cell after it match, and the next does not, giving 3.
		/// </summary>
		int getLengthWithDirection(Vector2Int startPoint, Vector2Int direction, TileTypes[] targetType)
		{
			if(direction.x != 0 && direction.y != 0)
			{
				throw new Exception("複数の方向は検索できません");
			}

			var length = 0;

			// Each matching tile adds 1 before the next position is bounds-checked, so the last
			// in-range matching tile is counted and the recursion stops without reading off the
			// grid. Recursion depth grows with the run length.
			void startFind(TileTypes nextTileType, Vector2Int checkDirection)
			{
				if(nextTileType == TileTypes.Undefined)
				{
					return;
				}
				var canStopReSearch = false;

				for(var i = 0; i < targetType.Length; i++)
				{
					if(targetType[i] == nextTileType)
					{
						canStopReSearch = true;
						break;
					}
				}

				if(!canStopReSearch)
				{
					return;
				}

				checkDirection += direction;
				length += 1;
				var checkX = startPoint.x + checkDirection.x;
				var checkY = startPoint.y + checkDirection.y;
				if(checkX >= Width
				   || checkX < 0
				)
				{
					return;
				}
				if(checkY >= Depth
					|| checkY < 0
				)
				{
					return;
				}
				startFind(GetTile(startPoint + checkDirection), checkDirection);
			}

			if(direction.x != 0 || direction.y != 0)
			{
				// The start tile itself is tested first; a start that is not a target type gives
				// 0.
				startFind(GetTile(startPoint), direction);
			}

			return Mathf.Abs(length);
		}

		/// <summary>
		/// 指定のタイルとそれ以外のタイルを分けるプロセス
		/// </summary>
		void mergeGroundWithWall(Vector2Int lastStart, HashSet<RectInt> data, TileTypes[] checkTypes, Dictionary<TileTypes, List<Vector2Int>> needResetToDefaultTypes)
		{
			// Greedy rectangle cover of the given types. From each unused tile in row order, a row
			// run grows right and then grows up (z+1) while whole rows are free. Taken cells are
			// marked 481, or -10 for types to be restored, with their positions recorded for
			// restoring.
			if(GetUseableTiles(checkTypes, out List<Vector2Int> getUseabeTiles))
			{
				var usedFloorTile = 481;
				var usedTile = new HashSet<Vector2Int>();
				foreach(var first in getUseabeTiles)
				{
					if(usedTile.Contains(first))
					{
						continue;
					}

					//予約タイルならスキップ
					var baseTileValue = Get(first.x, first.y);
					// Start tiles already marked 481 or -10 are skipped; the usedTile set skips
					// tiles taken during this call.
					if(baseTileValue == usedFloorTile
					   || baseTileValue == -10)
					{
						continue;
					}

					var area = new RectInt()
					{
						x = first.x,
						y = first.y,
						width = 1,
						height = 1
					};

					var horLength = 0;
					var nextIndex = first;

					// The cell is marked before its type is read again elsewhere, so a restored
					// type is recorded from its original value at the moment it is taken.
					void markUsedTile(int x, int y)
					{
						var needSkip = first + new Vector2Int(x, y);
						var tileType = GetTile(needSkip);
						usedTile.Add(needSkip);
						if(needResetToDefaultTypes.ContainsKey(tileType))
						{
							needResetToDefaultTypes[tileType].Add(needSkip);
							Set(needSkip.x, needSkip.y, -10, false);
						}
						else
						{
							Set(needSkip.x, needSkip.y, usedFloorTile, false);
						}
					}

					// Checks each further row across the run width; the first row with a missing
					// or taken cell ends the height. Rows are marked only after a full check, so a
					// partly matching row stays free for later rectangles.
					int getVerticalLength()
					{
						var yLength = 1;
						var nextVet = first;
						//垂直
						do
						{
							for(int x = 0; x < horLength; x++)
							{
								var process = first + new Vector2Int(x, yLength);
								if(!getUseabeTiles.Contains(process) || usedTile.Contains(process))
								{
									return yLength;
								}
							}
							for(var x = 0; x < horLength; x++)
							{
								markUsedTile(x, yLength);
							}
							yLength += 1;
							nextVet += Vector2Int.up;
						} while(getUseabeTiles.Contains(nextVet));
						return yLength;
					}

					//水平
					//ゲーム開始位置はUnityの(0,0,0)　配列0にすることにしました
					//なので、startXは0から開始する
					bool canMerge;
					do
					{
						nextIndex += Vector2Int.right;
						markUsedTile(horLength, 0);
						horLength += 1;
						canMerge = getUseabeTiles.Contains(nextIndex) && !usedTile.Contains(nextIndex);
					} while(canMerge);

					area.width = horLength;
					// The width is fixed before the height is measured, so a rectangle never gets
					// wider in higher rows. Example: a row of 3 with a full row of 3 above it and
					// a partial row above that gives a 3x2 rectangle.
					area.height = getVerticalLength();
					data.Add(area);
				}
			}
		}

		/// <summary>
		/// Same greedy cover as mergeGroundWithWall, but every taken cell gets usedTileId and
		/// nothing is recorded for restoring.
		/// </summary>
		void mergeTargetTypeToBlocks(HashSet<RectInt> data, TileTypes[] type, int usedTileId)
		{
			if(GetUseableTiles(type, out List<Vector2Int> getUseabeTiles))
			{
				var usedTile = new HashSet<Vector2Int>();
				foreach(var first in getUseabeTiles)
				{
					if(usedTile.Contains(first))
					{
						continue;
					}

					//予約タイルならスキップ
					var baseTileValue = Get(first.x, first.y);
					// A tile already holding usedTileId is skipped, which keeps rectangles from
					// overlapping with cells taken earlier.
					if(baseTileValue == usedTileId)
					{
						continue;
					}

					var area = new RectInt()
					{
						x = first.x,
						y = first.y,
						width = 1,
						height = 1
					};

					var horLength = 0;
					var nextIndex = first;

					void markUsedTile(int x, int y)
					{
						var needSkip = first + new Vector2Int(x, y);
						usedTile.Add(needSkip);
						Set(needSkip.x, needSkip.y, usedTileId, false);
					}

					int getVerticalLength()
					{
						var yLength = 1;
						var nextVet = first;
						//垂直
						do
						{
							for(int x = 0; x < horLength; x++)
							{
								var process = first + new Vector2Int(x, yLength);
								if(!getUseabeTiles.Contains(process) || usedTile.Contains(process))
								{
									return yLength;
								}
							}
							for(var x = 0; x < horLength; x++)
							{
								markUsedTile(x, yLength);
							}
							yLength += 1;
							nextVet += Vector2Int.up;
						} while(getUseabeTiles.Contains(nextVet));
						return yLength;
					}

					//水平
					//ゲーム開始位置はUnityの(0,0,0)　配列0にすることにしました
					//なので、startXは0から開始する
					bool canMerge;
					do
					{
						nextIndex += Vector2Int.right;
						markUsedTile(horLength, 0);
						horLength += 1;
						canMerge = getUseabeTiles.Contains(nextIndex) && !usedTile.Contains(nextIndex);
					} while(canMerge);

					area.width = horLength;
					area.height = getVerticalLength();
					data.Add(area);
				}
			}
		}

		/// <summary>
		/// For each tile of the start types, each neighbour (four sides, or eight when
		/// IncludeCorner is set) that matches NextMatchTileTypes triggers the rewrite: the start
		/// tile becomes ReplaceStartId and the neighbour ReplaceNextId, each only when that id is
		/// positive.
		/// </summary>
		public void AutoCalculateEdge(AutoCalculateEdgeCheckData data)
		{
			var replaceStartId = (int)data.ReplaceStartId;
			var replaceNextId = (int)data.ReplaceNextId;

			if(GetUseableTiles(data.FirstStartTileTypes, out List<Vector2Int> getUseabeTiles))
			{
				foreach(var targetTileData in getUseabeTiles)
				{
					if(data.IncludeCorner)
					{
						for(int i = -1; i <= 1; i++)
						{
							for(int z = -1; z <= 1; z++)
							{
								// The centre offset is skipped except for the tile at (0,0), whose
								// sqrMagnitude is 0; that tile is also tested against itself.
								if(!(i == 0 && z == 0 && targetTileData.sqrMagnitude > 0))
								{
									replaceOnMatch(targetTileData, z, i);
								}
							}
						}
					}
					else
					{
						// Arguments are x then y offsets: below, above, left, right.
						replaceOnMatch(targetTileData, 0, -1);
						replaceOnMatch(targetTileData, 0, 1);
						replaceOnMatch(targetTileData, -1, 0);
						replaceOnMatch(targetTileData, 1, 0);
					}

				}
			}

			// A rewritten start tile still gets checked against its remaining neighbours, since
			// the neighbours are read from the grid and not from the start tile.
			void replaceOnMatch(Vector2Int statPoint, int xDirection, int yDirection)
			{
				if(IsTargetType(statPoint.x + xDirection, statPoint.y + yDirection, data.NextMatchTileTypes))
				{
					if((int)data.ReplaceStartId > 0)
					{
						Set(statPoint.x, statPoint.y, replaceStartId, false);
					}

					if((int)data.ReplaceNextId > 0)
					{
						Set(statPoint.x + xDirection, statPoint.y + yDirection, replaceNextId, false);
					}
				}
			}
		}

		/// <summary>
		/// The has* fields are 0 or 1 so callers can add them; the length fields come from
		/// getLengthWithDirection and count the checked tile itself.
		/// </summary>
		public class UseableDirectionData
		{
			public int hasUp;
			public int hasDown;
			public int hasLeft;
			public int hasRight;
			public int leftLength;
			public int rightLength;
			public int upLength;
			public int downLength;
			public bool hasAnyNineSliceObject;

		}

		/// <summary>
		/// Pairs a corner candidate with optional direction data; DirectionData is null for the
		/// two-neighbour case and set for corners found through AllCornerTiles.
		/// </summary>
		struct cornerData
		{
			public KeyValuePair<Vector2Int, tempCornerData> Data;
			public UseableDirectionData DirectionData;
		}
		/// <summary>
		/// Corner choice for one tile: the corner type, the candidate patterns and minimap
		/// patterns, and whether edge shortening applies.
		/// </summary>
		struct tempCornerData
		{
			public CornerTypes Type;
			public List<CornerPattern> PatternData;
			public List<MiniMapPattern> MinimapData;
			public bool IsEdge;
		}
	}
}
