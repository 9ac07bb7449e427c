/*
 * Places straight wall pieces for each straight run the map reports. For each run it derives a
 * world origin, an orientation and a single or double pattern list. It then spawns one piece per
 * wall part from GetWallPartsFromWallRect unless that point was removed, optionally draws a
 * minimap icon, marks each piece with an around-check process and forwards it to the add-on
 * process. Pillar points gathered during the part lookup then get pillars by probability, turned
 * like the run's last piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using VolumetricLights;
using Object = UnityEngine.Object;

namespace Quabetro.Dungeon.Theme.ObjectData
{
	/// <summary>
	/// Input for one call: host supplies the container, the debug flag and marker checks;
	/// AddOnProcess receives the spawned objects; RemoveCheckData holds the points to skip.
	/// </summary>
	public class StraightMainProcessData
	{
		public StraightThemeObject host;
		public WallTypeThemeProcessInput ProcessData;
		public StraightThemeMiniMapData MiniMap;
		public ThemeCheckData CheckData;
		public GameObject ResultObject;
		public StraightPatternPack Data;
		public IThemeAddOnProcessData AddOnProcess;
		public AutoRemoveCheckData RemoveCheckData;
	}


	[Serializable,
	 UnityEngine.CreateAssetMenu(
		 fileName = "DefaultStraightMainProcess", menuName = "Theme/AddOnProcess/Default Straight Main Process"
	 )]
	public class DefaultStraightThemeObjectMainProcess :
		ThemeAddOnProcessBase<StraightMainProcessData>
	{
		public override void AddOnProcess(
			StraightMainProcessData data
		)
		{
			WallTypeThemeProcessInput processData = data.ProcessData;
			ThemeCheckData checkData = data.CheckData;
			StraightPatternPack resultData = data.Data;
			StraightThemeMiniMapData mini = data.MiniMap;
			var addOnProcessData = data.AddOnProcess;

			var isMake = processData.MiniMap != null && mini != null;
			StraightThemeObject host = data.host;

			// CheckData must be a ThemeWallCheckData or the cast throws; each run is a rectangle
			// in tile coordinates paired with its pattern.
			foreach (var result in processData.Map.GetStraight(resultData, ((ThemeWallCheckData)checkData).Clone()))
			{
				// Tile y maps to negative world z, and the height adds the hierarchy height to the
				// map height times Tmx.AreaHeight.
				var pickPosition =
					new Vector3(
						result.Key.x, ((IHierarchy)processData.Map).Height + processData.Map.Height * Tmx.AreaHeight,
						-result.Key.y
					);
				// A run that is taller than it is wide is treated as a side wall.
				bool isSideWall = result.Key.width < result.Key.height;

				GameObject pillarGameObject = null;
				HashSet<RectInt> pillarPoints = new HashSet<RectInt>();
				Quaternion straightRotation = Quaternion.identity;
				// This call also fills pillarPoints with the spots for pillars between parts.
				var spawnPoints = processData.Map.GetWallPartsFromWallRect(
					result.Key,
					result.Value.Pattern.width >= 2 || result.Value.Pattern.height >= 2
						? resultData.DoublePatternList
						: resultData.SinglePatternList,
					pillarPoints, resultData.MinSpawnPillarSpace
				);

				var rotate = host.GetEdgeObjectFaceWithFaceData(isSideWall, result.Value.Pattern);
				// HandrailA side walls with pattern (0,-1) turn a further -90 degrees.
				if (isSideWall &&
				    result.Value.Pattern.width == 0 &&
				    result.Value.Pattern.height == -1)
				{
					switch (checkData.TileType)
					{
						case TileTypes.HandrailA:
							rotate -= new Vector3(0, 90f, 0f);
							break;
					}
				}

				var isNeedDouble = result.Value.Pattern.width >= 2 || result.Value.Pattern.height >= 2;
				var propList = resultData.SinglePatternList;
				var pillarData = resultData.PillarInWallSingle;
				AroundCheckProcess checkProcess = null;
				if (isNeedDouble)
				{
					propList = resultData.DoublePatternList;
					pillarData = resultData.PillarInWallDouble;
					checkProcess = new DoubleWallAroundCheckProcess(!isSideWall);
				}
				else
				{
					var arrow = Vector2Int.zero;
					// The cast truncates, and any angle other than exactly 0, 90, 180 or 270, such
					// as -90, leaves the arrow at zero.
					switch ((int)rotate.y)
					{
						case 0:
							arrow = new Vector2Int(0, -1);
							break;
						case 90:
							arrow = new Vector2Int(1, 0);
							break;
						case 180:
							arrow = new Vector2Int(0, 1);
							break;
						case 270:
							arrow = new Vector2Int(-1, 0);
							break;
					}

					checkProcess = new SingleWallAroundCheckProcess(!isSideWall, arrow);
				}

				List<MiniMapPattern> miniMapPattern = null;
				MiniMapPattern miniMapPillar = null;
				if (mini != null)
				{
					miniMapPattern = mini.Data.SinglePatternList;
					miniMapPillar = mini.Data.PillarInWallSingle;
					if (isNeedDouble)
					{
						miniMapPattern = mini.Data.DoublePatternList;
						miniMapPillar = mini.Data.PillarInWallDouble;
					}
				}

				foreach (var spawnPoint in spawnPoints)
				{
					// This is the centre of the part's rectangle: a part at x 2 with width 2, on a
					// run at x 10, lands at x 13.
					var offsetPosition = pickPosition +
					                     new Vector3(
						                     spawnPoint.Key.x + spawnPoint.Key.width / 2f,
						                     0,
						                     -spawnPoint.Key.y - spawnPoint.Key.height / 2f
					                     );

					// The float z is truncated and negated back to tile y, so z -4.5 checks y 4.
					if (data.RemoveCheckData.RemovedPoints
						.Contains(new Vector2Int((int)offsetPosition.x, -(int)offsetPosition.z))
					   )
					{
						continue;
					}

					propList[spawnPoint.Value].PickProp();
					// The zero quaternion passed here is replaced by the localRotation set below.
					var straight = Instantiate(
						propList[spawnPoint.Value].Prop, offsetPosition, default(Quaternion),
						host.Container
					);

					var spawnIndex = spawnPoint.Value;
					if (miniMapPattern != null && miniMapPattern.Count > 0)
					{
						if (!miniMapPattern.Valid(spawnIndex))
						{
							// An index outside the minimap list is replaced by a random valid one.
							spawnIndex = Randomizer.RandomRange(0, miniMapPattern.Count - 1);
						}

						miniMapPattern[spawnIndex].PickProp();
					}

					// isMake guarantees that both processData.MiniMap and mini exist.
					if (isMake && miniMapPattern.Count > 0)
					{
						if (mini is
						    IMakeMiniMapIconable makeMiniMapIconable &&
						    makeMiniMapIconable.MakeMiniMapIcon(
							    processData.MiniMap, miniMapPattern[spawnIndex], offsetPosition,
							    (int)processData.Map.Height * Tmx.HierarchyCount + processData.Map.Hierarchy,
							    checkData, out GameObject iconObject
						    )
						   )
						{
							// Angles 0 and 180 become 180 and 360, while 90 and 270 stay as they
							// are; the result is applied around z.
							var euler = rotate.y;
							if (euler == 0 || euler == 180)
							{
								euler = euler + 180f;
							}

							iconObject.transform.localEulerAngles = new Vector3(0, 0, euler);
						}
					}

					if (host.ShowDebugInfo)
					{
						straight.name =
							$"Straight {checkData.TileType} : {result.Key.x},{result.Key.y}@{result.Key.width},{result.Key.height} | {result.Value.Pattern.width},{result.Value.Pattern.height}";
					}

					straight.transform.localRotation = Quaternion.Euler(rotate);
					// Remembered for this run's pillars; it stays identity when the run spawned no
					// piece.
					straightRotation = straight.transform.localRotation;

					// Base data uses tile coordinates: the run origin plus the part offset, with
					// the part's size.
					checkProcess.SetBaseData(
						new Vector2Int(result.Key.x + spawnPoint.Key.x, result.Key.y + spawnPoint.Key.y),
						new Pattern()
						{
							width = spawnPoint.Key.width,
							height = spawnPoint.Key.height,
						}
					);

					host.CheckObjectThemeMarker(straight, checkProcess);

					if (addOnProcessData != null)
					{
						addOnProcessData.AddOnMainProcess<GameObject>(straight);
					}

					if (addOnProcessData != null)
					{
						// TmxPosition is the run origin, not the part's own position.
						addOnProcessData.AddOnMainProcess<AutoRemoveCheckData>(
							new AutoRemoveCheckData()
							{
								CheckObject = straight, LayerData = processData.Map,
								TmxPosition = new Vector2Int(result.Key.x, result.Key.y)
							}
						);
					}
				}

				if (pillarData.Prop == null)
				{
					continue;
				}

				if (resultData.SpawnPillarInWallProbability == 0)
				{
					continue;
				}

				// The prop is picked once per run, so every pillar in a run uses the same prop.
				pillarData.PickProp();
				foreach (var point in pillarPoints)
				{
					// Example: with probability 30, any roll above 30 skips the point.
					if (Randomizer.RandomRange(0, 100) > resultData.SpawnPillarInWallProbability)
					{
						continue;
					}

					// A point at (4,1) with size 1×1 gives offset x 3, z 0.
					var offsetPosition = new Vector3(
						point.x - 0.5f - point.width / 2f,
						0,
						-point.y + 0.5f + point.height / 2f
					);
					pillarGameObject = Instantiate(
						pillarData.Prop, pickPosition + offsetPosition, default(Quaternion),
						host.Container
					);

					pillarGameObject.transform.localRotation = straightRotation;
					host.CheckObjectThemeMarker(pillarGameObject);

					if (addOnProcessData != null)
					{
						addOnProcessData.AddOnMainProcess<GameObject>(pillarGameObject);
					}
				}
			}
		}
	}
}
