/*
 * Builds one combined dungeon map from several area maps. Merge first writes the corridor layers
 * into Tmx, then, for each source map, applies its height map and copies its grid cells, height
 * maps and objects at that map's position, while keeping a rectangle that covers every object not
 * flagged IsLoser. prune then crops each non-empty layer to the occupied cells, using at least
 * that rectangle's size plus a one-cell margin, and shifts the objects. Merge applies the same
 * shift to the source positions, labels and the corridor layer before filtering, mapping, fog data
 * and group numbering. AlignWallHeightMapping is a separate later pass over the merged Tmx.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Tiled.Enums;
using UnityEngine;
using Object = Quabetro.Dungeon.Tiled.Object;

namespace Quabetro.Dungeon
{
	public class Blueprint
	{
		/// <summary>
		/// Inputs to Merge. Labels must be non-null, because Merge adds one entry per source map
		/// with Dictionary.Add, which throws if two maps produce the same label position.
		/// </summary>
		public record Param
		{
			public Vector2Int StageSize;
			public IEnumerable<Tmx> Tmxes;
			public bool Filtering;
			public IEnumerable<int> TresureMaxCount;
			public IEnumerable<int> CampMaxCount;
			public IEnumerable<int> WoodenBoxMaxCount;
			public IEnumerable<int> PotMaxCount;
			public bool FogEnabled;
			public bool DumpTmx;
			public IEnumerable<int> StartAreas;
			public Layer Corridor;
			public int StageId;
			public IEnumerable<Layer> Corridors;
			public IEnumerable<Object> AdditionalObjects;
			public Dictionary<Vector3, string> Labels;
			public Dictionary<Torch, GameObject> AllTorch;
		}

		public readonly Tmx Tmx = new("Blueprint");

		/// <summary>
		/// Filled only by the GridData overload of mappingCorridor; Clear leaves it as it is.
		/// </summary>
		public readonly Tmx Corridor = new("Corridor");
		public readonly WallMap WallMap = new();

		/// <summary>
		/// Starts with a single layer sized to the stage, so Merge has a base layer to write into.
		/// </summary>
		public Blueprint(Vector2Int stageSize)
		{
			var firstMap = new Layer();
			firstMap.Create(stageSize.x, stageSize.y);
			this.Tmx.Map.Add(firstMap);
		}

		public void Clear()
		{
			this.Tmx.Clear();
			this.WallMap.Clear();
		}

		/// <summary>
		/// Writes corridor tiles into the layer matching each map's Height and Hierarchy, skipping
		/// empty (0) and debug tiles so existing cells are not cleared.
		/// </summary>
		private void mappingCorridor(IEnumerable<Layer> corridorMaps, IEnumerable<Object> additionalObjects)
		{
			if (corridorMaps == null) return;
			foreach (var map in corridorMaps)
			{
				var layer = this.Tmx.GetLayer((int)map.Height, map.Hierarchy);
				for (int j = 0; j < map.Depth; j++)
				{
					for (int i = 0; i < map.Width; i++)
					{
						var tileId = map.Get(i, j);
						if (tileId == 0 || Tiled.Util.IsDebugTile(tileId)) continue;
						layer.Set(i, j, tileId, false);
					}
				}
			}
			this.Tmx.AddObjects(additionalObjects);
		}

		// 立体通路レイヤーのマージ
		private void mappingCorridor(IEnumerable<GridData<int>> map)
		{
			if (map == null) return;
			foreach (var t in map)
			{
				this.Corridor.Map.Add(t as Layer);
			}
		}

		// 立体通路レイヤーのマージ
		private void mappingCorridor(Layer map)
		{
			if (map == null) return;

			// A layer for this hierarchy is created on demand; unlike the overload above, every
			// cell is copied, including zeros.
			if (!this.Tmx.Map.Any(m => m.Hierarchy == map.Hierarchy))
			{
				var layer = new Layer
				{
					Hierarchy = map.Hierarchy,
				};

				layer.Create(map.Width, map.Depth);
				this.Tmx.Map.Add(layer);
			}

			for (int j = 0; j < map.Depth; j++)
			{
				for (int i = 0; i < map.Width; i++)
				{
					var tileId = map.Get(i, j);
					this.Tmx.Map.First(m => m.Hierarchy == map.Hierarchy).Set(
						i,
						j,
						tileId,
						false);
				}
			}
		}

		public void Merge(Param param)
		{
			// 通路との結合
			mappingCorridor(param.Corridor);
			// Corridors are written before any area grid, so mergeGrid can later overwrite
			// corridor cells with area tiles.
			mappingCorridor(param.Corridors, param.AdditionalObjects);

			// 結合を開始
			var safeArea = new RectInt()
			{
				x = int.MaxValue,
				y = int.MaxValue,
				width = 0,
				height = 0,
			};
			// The rectangle starts at int.MaxValue with zero size, so the first non-loser object
			// sets its corner.
			foreach ((Tmx tmx, int cnt) in param.Tmxes.Indexed())
			{
				// HMMの適用
				tmx.ApplyHeightMap();
				var offset = new Vector3Int(tmx.Position.x, 0, tmx.Position.z);

				// Gridの結合
				mergeGrid(tmx, offset);

				Tmx.PopGroupProb.AddRange(tmx.PopGroupProb);

				//ステージの開いている方向を取得する
				IEnumerable<Direction> openDirection = tmx.GetObjects<Connection>().Where(v => v.IsOpen).Select(v => v.Direction);

				// The vertical offset is set only after mergeGrid, which uses x and z, so it
				// affects just the objects: for example, Position.y 2 lifts them by 2 *
				// AreaHeight.
				offset.y = tmx.Position.y * Tmx.AreaHeight;

				// Objectの結合
				foreach (var obj in tmx.GetObjects<Object>())
				{
					// 必要ないオブジェクトを除外
					if (obj is Connection || ((obj is Tiled.FogOfWar || obj is MapUiCurtain) && !param.FogEnabled)) continue;

					// 各ステージ固有のオブジェクトにエリア番号を割り当てる
					if (obj is IAreaId)
					{
						(obj as IAreaId).AreaId = tmx.AreaId > 0 ? tmx.AreaId : cnt + 1;
					}

					// うろつき敵の場合、テンプレートIDを設定する
					(obj as RandomEnemy)?.SetTemplateId(param.StageId);

					(obj as IFilterableByConnection)?.Filtering(openDirection);
					
					obj.Offset(offset);
					Tmx.AddObject(obj);

					if (!obj.IsLoser)
					{
						// The y coordinate is negated before use. The corner is moved first, then
						// the width and height are grown from the new corner.
						var tPos = obj.UnityPosition().ToVector2Int();
						safeArea.x = Math.Min(safeArea.x, tPos.x);
						safeArea.y = Math.Min(safeArea.y, -tPos.y);
						safeArea.width = Math.Max(safeArea.width, tPos.x - safeArea.x);
						safeArea.height = Math.Max(safeArea.height, -tPos.y - safeArea.y);
					}
					if (obj.Gid == (int)TileTypes.Start)
					{
						// Each start tile also gets a TeleportPoint, placed at the object's
						// OriginalPosition and keyed "Debug".
						var t = new TeleportPoint
						{
							// 通路入口はOriginalPositionに定義がある
							Position = obj.OriginalPosition,
							Hierarchy = obj.Hierarchy,
							Name = $"{obj.FileName}.{obj.Position}",
							Key = "Debug"
						};
						t.Offset(offset);
						Tmx.AddObject(t);
					}
				}
			}

			// minVec is the amount removed by trimming. Positions, labels and the corridor layer
			// below are all shifted by it.
			var minVec = prune(safeArea);

			// ラベル追加
			foreach (var tmx in param.Tmxes)
			{
				// The label's z is negated, and minVec.y is subtracted from Position.z, matching
				// the negated y axis used for the rectangle.
				param.Labels.Add(new Vector3(
						tmx.Position.x - minVec.x,
						tmx.Position.y * Tmx.AreaHeight,
						-(tmx.Position.z - minVec.y)),
					$"No: {tmx.AreaId}, {tmx.Name}({tmx.FileName})");
				tmx.Position -= minVec.ToVector3Int();
			}

			// ここでReleaseならば消えているはずのオブジェクトは取り除く
			if (param.Filtering) filtering(param);

			// Mapping runs after filtering and trimming, so it sees only the objects and final
			// coordinates that remain.
			Tmx.Mapping();
			if (param.FogEnabled) Tmx.CreateFogOfWarData();

			//グループ化
			grouping(param.Tmxes);

			if (param.DumpTmx)
			{
				foreach (var layer in Tmx.Map)
				{
					layer.DumpToFile($"Stage_Hieght:{layer.Hierarchy}.txt", new RectInt());
				}
			}

			// 通路レイヤーの結合
			if (param.Corridor != null)
			{
				// After trimming, the corridor's cells move by the trimmed offset into the layer with
				// its hierarchy; First throws if no such layer remains.
				var corridor = param.Corridor;
				for (int j = 0; j < corridor.Depth; j++)
				{
					for (int i = 0; i < corridor.Width; i++)
					{
						var tileId = corridor.Get(i, j);
						// TID_MAX未満ならシンプルに追加
						if (tileId >= 321) continue;
						// Corridor tiles with ids of 321 or more are skipped. The rest are
						// rewritten shifted by minVec; First throws if no layer has the corridor's
						// hierarchy.
						this.Tmx.Map.First(m => m.Hierarchy == corridor.Hierarchy).Set(i - minVec.x, j - minVec.y, tileId, false);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds Tmx.Map and HeightMaps from copies. It finds the bounding box of cells with a
		/// positive id in non-empty layers and returns the shift applied to objects; empty layers
		/// are dropped.
		/// </summary>
		private Vector2Int prune(RectInt safeArea)
		{
			// 現在のマップを更新対象リストにコピーして主レイヤーをクリア
			var maps = this.Tmx.Map.ToList();
			this.Tmx.Map.Clear();

			// 左上の座標
			var minVec = new Vector2Int(safeArea.x, safeArea.y);

			// 右下の座標
			var maxVec = Vector2Int.zero;

			// 各レイヤー以下のループで存在チェック
			foreach (var map in maps.Where(v => !v.IsEmpty))
			{
				for (var dep = 0; dep < map.Depth; dep++)
				{
					for (var wid = 0; wid < map.Width; wid++)
					{
						if (map.Get(wid, dep) <= 0) continue;

						minVec.x = Math.Min(minVec.x, wid);
						minVec.y = Math.Min(minVec.y, dep);
						maxVec.x = Math.Max(maxVec.x, wid);
						maxVec.y = Math.Max(maxVec.y, dep);
					}
				}
			}

			// Setting xMax and yMax after x and y gives width = maxVec.x - minVec.x. For example,
			// occupied x 3..10 gives width 7; with a safe width of 4 it stays 7, then becomes 8
			// after the margin.
			var keptArea = new RectInt
			{
				x = minVec.x,
				y = minVec.y,
				xMax = maxVec.x,
				yMax = maxVec.y
			};
			// リザルトとかででかすぎるとエラーになるので
			// 幅と高さは固定値を最低値とする
			keptArea.width = Math.Max(safeArea.width, keptArea.width);
			keptArea.height = Math.Max(safeArea.height, keptArea.height);

			var offset = 1;
			keptArea.width += offset;
			keptArea.height += offset;

			// ほとんどのケースで問題ないと思うので
			// 一旦、空チェックして空の場合はスキップで
			foreach (var map in maps.Where(v => !v.IsEmpty))
			{
				this.Tmx.Map.Add(((ILayer)map).Prune<Layer>(keptArea, offset));
			}
			var heightMaps = this.Tmx.HeightMaps.ToList();
			this.Tmx.HeightMaps.Clear();
			foreach (var map in heightMaps.Where(v => !v.IsEmpty))
			{
				this.Tmx.HeightMaps.Add(((ILayer)map).Prune<HeightMap>(keptArea, offset));
			}

			// リサイズで削った分だけオブジェクトの座標をずらす
			var offsetVec = new Vector2Int(keptArea.xMin - offset, keptArea.yMin - offset);
			foreach (var obj in this.Tmx.GetObjects<Object>())
			{
				// 開始グリッドも含めて位置を調整
				obj.Offset(-offsetVec.ToVector3());
			}

			return offsetVec;
		}

		// 壁の上の階層に高さを合わせる
		public void AlignWallHeightMapping()
		{
			// Layers are visited from the highest Height and Hierarchy down, so each upper layer
			// has already been visited before cells are written into it.
			var layers = this.Tmx.Map.ToList()
				.OrderByDescending(v => v.Height)
				.ThenByDescending(v => v.Hierarchy);
			foreach (var layer in layers)
			{
				var upper = this.Tmx.GetLayer((int)layer.Height, layer.Hierarchy + 1);
				for (int i = 0; i < layer.Width; i++)
				{
					for (int j = 0; j < layer.Depth; j++)
					{
						// Only empty cells above a wall, torch wall or structure are marked, with
						// 2; existing upper tiles are kept.
						if (upper.Get(i, j) != 0) continue;

						var tile = (TileTypes)layer.Get(i, j);
						if (Tiled.Util.IsWall((int)tile)
							|| tile == TileTypes.WallWithTorch
							|| tile == TileTypes.Structure
							|| tile == TileTypes.StructureFog)
						{
							upper.Set(i, j, 2, false);
						}
					}
				}
			}

			// Only torches that are not IsLoser and cannot float are stacked.
			this.Tmx.AddObjects(pileUpTorch(this.Tmx.GetObjects<Torch>().Where(v => !v.IsLoser && !v.CanFloating)));
		}

		// 壁の上に松明を積み上げる
		private IEnumerable<Torch> pileUpTorch(IEnumerable<Torch> torches)
		{
			var piled = new List<Torch>();
			foreach (var torch in torches)
			{
				Object source = torch;
				var hierarchy = source.Hierarchy + 1;
				var layer = this.Tmx.GetLayer(source.LayerNo, hierarchy);
				if (!Tiled.Util.IsWall(layer.Get((int)torch.TiledPosition().x, (int)torch.TiledPosition().y))) continue;
				// Ground torches are never stacked.
				if (torch.Gid == (int)TileTypes.TorchGround) continue;

				var upperTorch = new Torch
				{
					Hierarchy = IHierarchy.Clamp(hierarchy),
					Position = torch.Position.ToVector3Int(),
					Rotate = torch.Rotate,
					RotateOffset = torch.RotateOffset,
					MappingPosition = torch.MappingPosition,
					IsInWall = torch.IsInWall,
					Scale = torch.Scale,
					Torchs = "",
					Style = torch.Style,
					IsLoser = torch.IsLoser,
					GroupName = torch.GroupName,
					GroupId = torch.GroupId,
					Gid = torch.Gid,
					IncludeWallBase = false
				};
				upperTorch.Offset(new Vector3(0f, layer.Height * Tmx.AreaHeight, 0f));
				((IMappable)upperTorch).Mapping(layer);
				piled.Add(upperTorch);
			}

			if (piled.Count() > 0)
			{
				piled.AddRange(pileUpTorch(piled));
			}
			return piled;
		}

		// Gridの結合
		private void mergeGrid(Tmx source, Vector3 offset = default)
		{
			foreach (var layer in source.Map)
			{
				var target = this.Tmx.GetLayer(source.Position.y + (int)layer.Height, layer.Hierarchy);
				for (int j = 0; j < layer.Depth; j++)
				{
					for (int i = 0; i < layer.Width; i++)
					{
						var pos = new Vector2(i + offset.x, j + offset.z);
						var tileId = layer.Get(i, j);
						var current = (TileTypes)target.Get((int)pos.x, (int)pos.y);
						// Area tiles overwrite the target only when their id is 2 or more and not
						// a debug tile, and the target is not Structure or FixedGround.
						if (tileId >= 2
							&& !Tiled.Util.IsDebugTile(tileId)
							&& current != TileTypes.Structure
							&& current != TileTypes.FixedGround)
						{
							target.Set((int)pos.x, (int)pos.y, tileId, false);
						}
						// Fixed-wall ids are always written, with 400 subtracted, even over
						// Structure or FixedGround cells.
						if (Tiled.Util.IsFixedWall(tileId))
						{
							target.Set((int)pos.x, (int)pos.y, tileId - 400, false);
						}
					}
				}
			}

			foreach (var heightMap in source.HeightMaps)
			{
				// Height maps are copied cell by cell with no filtering, into the map chosen by
				// the source's y position and hierarchy.
				var target = this.Tmx.GetHeightMap(source.Position.y, heightMap.Hierarchy, true);
				for (int j = 0; j < heightMap.Depth; j++)
				{
					for (int i = 0; i < heightMap.Width; i++)
					{
						var pos = new Vector2(i + offset.x, j + offset.z);
						target.Set((int)pos.x, (int)pos.y, heightMap.Get(i, j), false);
					}
				}
			}
		}

		// フィルタリング
		private void filtering(Param param)
		{
			Tmx.Filtering(param);
		}

		// グルーピング
		private void grouping(IEnumerable<Tmx> sources)
		{
			// グループの初期化 = Typeごとに"リセット"する
			Dictionary<Type, int> groups = new();

			foreach (var obj in Tmx.GetObjects<IGroupable>())
			{
				var key = obj.GetType();
				groups.TryGetValue(key, out var groupId);
				obj.SetGroupId(++groupId); // インクリメントしてセット
				groups[key] = groupId;
			}

			// AlarmToRange objects continue the counter kept under CharacterGroup, so their ids
			// follow any already given to CharacterGroup objects in the first loop.
			foreach (var obj in Tmx.GetObjects<AlarmToRange>())
			{
				var key = typeof(CharacterGroup);
				groups.TryGetValue(key, out var groupId);
				obj.SetGroupId(++groupId); // インクリメントしてセット
				groups[key] = groupId;
			}
		}
	}
}
