/*
 * Turns a group of spawned theme objects into a GroupPoint setup. AddOnProcess picks a root:
 * either the GroupPoint already stored for the tile position in PerLayerGroupPointDatas, or a new
 * root from the part-selector factory placed on the first group object. It then runs
 * processGroupPoint on that root or on each of its parts. processGroupPoint adds the GroupPoint
 * and lets the first matching object-check selector call back into setupGroupPoint. It then sorts
 * the group's meshes, particle systems and volumetric lights into the static shaderProcessData_
 * buffer, sets the moveable range, and turns the sorted lists into fade processes and sub-control
 * components. data_ is set in AddOnProcess and read by setupMoveableRange, so both belong to one
 * AddOnProcess call.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using InsideCheck = Quabetro.Dungeon.ObjectGroup.InsideCheck;
using Quabetro.Dungeon.ObjectGroup;
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.ObjectData.SubGroupPointPartSelector;
using Quabetro.Dungeon.Theme.TileData;
using NaughtyAttributes;
using UnityEngine;
using VolumetricLights;

namespace Quabetro.Dungeon.Theme.ObjectData
{
	[Serializable,
	 CreateAssetMenu(
		 fileName = "AutoSetupGroupPointProcessMulti", menuName = "Theme/AddOnProcess/Auto attach GroupPoint Multi"
	 )]
	public class AutoSetupGroupPointProcessMulti : ThemeAddOnProcessBase<GroupPointProcessMultiEntity>
	{
		/// <summary>
		/// Each of these four asset fields names a fade process; setScriptAssetData looks for an
		/// existing ShaderProcesses entry with this asset's name or creates a new one.
		/// </summary>
		public CustomCallingInfoData HalfAlphaFadeAssetPath;
		public CustomCallingInfoData AlphaFadeAssetPath;
		public CustomCallingInfoData TopDownAssetPath;
		public CustomCallingInfoData WallBaseTopDownAssetPath;
		/// <summary>
		/// Static, so every instance shares this buffer; processGroupPoint clears and refills it
		/// for each target and uses it up before returning.
		/// </summary>
		private static ShaderProcessData shaderProcessData_ = new ShaderProcessData();
		/// <summary>
		/// AddOnProcess does nothing unless this matcher accepts the process object name.
		/// </summary>
		private static CommonProcessableObjects processSelector_ = new();
		private GroupPointProcessMultiEntity data_;

		public override void AddOnProcess(GroupPointProcessMultiEntity data)
		{
			// An empty name or no group objects leaves nothing to attach; the non-empty check also
			// guarantees that GroupObjects[0] exists below.
			if (string.IsNullOrEmpty(data.ProcessGameObjectName) ||
			    data.GroupObjects.IsEmpty()) { return; }

			var factory = SubGroupPointPartSelectorFactory.Create(data.ProcessGameObjectName);
			SubGroupPointPartData partData = null;
			// Returns before data_ is assigned, so a rejected call leaves data_ holding the
			// previous call's data.
			if (!processSelector_.IsMatch(data.ProcessGameObjectName)) { return; }

			data_ = data;
			// Names containing "Edge" or "Handrail" skip the lookup and always get their own root
			// below.
			if (!data_.PerLayerGroupPointDatas.IsEmpty() &&
			    !data.ProcessGameObjectName.Contains("Edge") &&
			    !data.ProcessGameObjectName.Contains("Handrail")
			   )
			{
				// Takes the first per-layer entry that holds this tile position, or -1 when none
				// does.
				var dataIndex =
					data_.PerLayerGroupPointDatas.FindIndex(i => i.HasTilePosition(data_.TilePosition));
				if (dataIndex >= 0)
				{
					// When the entry's GroupPoint is missing, only a log line is written and
					// partData stays null, so the fallback below builds its own root.
					if (data_.PerLayerGroupPointDatas[dataIndex].GroupPoint != null)
					{
						// The existing GroupPoint's object replaces the part data's root, so the
						// setup below works on that object instead of a new one.
						partData = factory.GetPartWithName(data.ProcessGameObjectName, false);
						partData.Root =
							data_.PerLayerGroupPointDatas[dataIndex].GroupPoint.gameObject;
					}
					else
					{
						Logger.Log(
							$"GroupPoint [{dataIndex}] NULL Fail! LayerIndex:[{data_.TilePosition.Key} Position:{data_.TilePosition.Value}] Object:{data_.ProcessGameObjectName}",
							GetType().Name
						);
					}
				}
				else
				{
					Logger.Log(
						$"使えるGroupPointが見つかりませんでした!　独自Rootに変更する LayerIndex:[{data_.TilePosition.Key} Position:{data_.TilePosition.Value}] Object:{data_.ProcessGameObjectName}",
						GetType().Name
					);

					// This branch only writes a diagnostic log with the tile type recorded at this
					// position; partData stays null, so the own-root fallback follows.
					if (!data.AllTileAroundTileDatas.IsEmpty() &&
					    data.AllTileAroundTileDatas.ContainsKey(data_.TilePosition.Key))
					{
						var dataAroundIndex = data.AllTileAroundTileDatas[data_.TilePosition.Key].FindIndex(i =>
							i.CenterPosition.Equals(data_.TilePosition.Value)
						);
						if (dataAroundIndex >= 0)
						{
							Logger.Log(
								$"Target Tile Type: {data.AllTileAroundTileDatas[data_.TilePosition.Key][dataAroundIndex].CenterTileType}",
								GetType().Name);
						}
					}
					
				}
			}

			// Reached when there is no per-layer data, the name contains Edge or Handrail, no
			// entry holds the position, or the GroupPoint is null. The new root is named
			// "GroupPoint_" plus the object name (for example "GroupPoint_WallA" for "WallA") and
			// takes the first group object's position and rotation.
			if (partData == null)
			{
				partData = factory.GetPartWithName(data.ProcessGameObjectName, true);
				partData.Root.name = "GroupPoint_" + data.ProcessGameObjectName;
				partData.Root.transform.position = data.GroupObjects[0].transform.position;
				partData.Root.transform.rotation = data.GroupObjects[0].transform.rotation;
			}

			// Without parts, every group object is gathered under the root; with parts, each part
			// gathers only the same-named children of the group objects.
			if (partData.Parts.IsEmpty())
			{
				processGroupPoint(partData.Root.transform, data.GroupObjects);
			}
			else
			{
				foreach (var part in partData.Parts)
				{
					processGroupPoint(part.transform, data.GroupObjects, true);
				}
			}
		}

		private void processGroupPoint(
			Transform target,
			List<GameObject> groupObjects,
			bool processSameNameObjectOnly = false
		)
		{
			var groupPoint =
				target.gameObject.AddComponentSingle<GroupPoint>();
			// Only the first selector that accepts the target runs, and it receives
			// setupGroupPoint as its callback.
			foreach (var selector in ObjectDataCore.ObjectCheckProcess)
			{
				if (selector.IsMatch(target))
				{
					selector.MatchProcess(target, setupGroupPoint);
					break;
				}
			}

			// Clearing here keeps meshes, particles and lights gathered for an earlier target from
			// being attached to this GroupPoint.
			shaderProcessData_.Clear();
			foreach (var groupObject in groupObjects)
			{
				if (processSameNameObjectOnly)
				{
					// Iterating a Transform visits only its direct children, and only children
					// whose name equals the part's name are gathered.
					foreach (Transform child in groupObject.transform)
					{
						if (child.name != target.name)
						{
							continue;
						}

						shaderProcess(child.gameObject, shaderProcessData_);
					}
				}
				else
				{
					shaderProcess(groupObject, shaderProcessData_);
				}
			}

			// Runs after the selector step because it reads the InsideCheckType already set on the
			// GroupPoint.
			setupMoveableRange(groupPoint, target);

			// Each asset field is paired with one gathered mesh list; an empty list, or a
			// GroupPoint marked SkipShaderProcessesAutoSetup, adds nothing.
			setScriptAssetData(AlphaFadeAssetPath, shaderProcessData_.AlphaFade, groupPoint);
			setScriptAssetData(TopDownAssetPath, shaderProcessData_.ArchTopDown, groupPoint);
			setScriptAssetData(WallBaseTopDownAssetPath, shaderProcessData_.WallBaseTopDown, groupPoint);
			setScriptAssetData(HalfAlphaFadeAssetPath, shaderProcessData_.WallBaseTopDown, groupPoint);
			setScriptAssetData(HalfAlphaFadeAssetPath, shaderProcessData_.HalfAlphaFade, groupPoint);

			// Sub-control components are added only for non-empty lists.
			checkDataAndSetupSubControl<SubControlVolumetricLight, VolumetricLight>(
				groupPoint, shaderProcessData_.VolumetricLights
			);
			checkDataAndSetupSubControl<SubControlParticle, ParticleSystem>(
				groupPoint, shaderProcessData_.Particles
			);
		}

		/// <summary>
		/// "WallF" is tested first, so a name containing both "WallF" and "WallC" gets the Y-link
		/// type. WallC names, and GroupPoints already set to EdgeCheck or FloorCheck, keep their
		/// type. Every other case gets the full link plus a range along the group.
		/// </summary>
		private void setupMoveableRange(GroupPoint groupPoint, Transform target)
		{
			if (data_.ProcessGameObjectName.Contains("WallF"))
			{
				groupPoint.InsideCheckProcess.InsideCheckType = InsideCheck.InsideCheckTypes.LinkYWihPlayerPosition;
			}
			else if (data_.ProcessGameObjectName.Contains("WallC") ||
			         groupPoint.InsideCheckProcess.InsideCheckType ==
			         InsideCheck.InsideCheckTypes.EdgeCheck ||
			         groupPoint.InsideCheckProcess.InsideCheckType ==
			         InsideCheck.InsideCheckTypes.FloorCheck
			        )
			{
			}
			else
			{
				groupPoint.InsideCheckProcess.InsideCheckType =
					InsideCheck.InsideCheckTypes.LinkAllWithPlayerPosition;
				// Example: a target at (0,0,0), a first group object at (2,0,0) and TotalLength 3
				// give offset (2,0,0), max (6,0,0) and min (-2,0,0).
				var offset = data_.GroupObjects[0].transform.position - target.position;
				groupPoint.InsideCheckProcess.SetMaxMoveablePosition(target.position + offset * data_.TotalLength);
				groupPoint.InsideCheckProcess.SetMinMoveablePosition(target.position - offset);
			}

			// The Y range is set in every branch.
			groupPoint.InsideCheckProcess.SetYMoveRange(data_.YRange);
		}

		/// <summary>
		/// Callback from the object-check selectors: applies the first matching group-type selector
		/// unless the GroupPoint is flagged to skip auto setup.
		/// </summary>
		private void setupGroupPoint(Transform target)
		{
			var groupPoint = target.gameObject.AddComponentSingle<GroupPoint>();
			if (groupPoint.SkipShaderProcessesAutoSetup)
			{
				return;
			}

			groupTypeSelectProcess(groupPoint);
		}

		private void shaderProcess(
			GameObject processObject, ShaderProcessData shaderProcessData
		)
		{
			// The skip list is read only from the processed object itself, not from its children,
			// and names the transforms to leave out.
			var skips = processObject.GetComponent<GroupPointProcessSkipList>();

			// Passing true includes inactive children, so disabled particle systems and meshes are
			// gathered too.
			var particles = processObject.GetComponentsInChildren<ParticleSystem>(true);
			foreach (var particle in particles)
			{
				if (skips != null && skips.IsContains(particle.transform))
				{
					continue;
				}

				shaderProcessData.Particles.Add(particle);
			}

			var meshes = processObject.GetComponentsInChildren<MeshRenderer>(true);
			foreach (var mesh in meshes)
			{
				if (skips != null && skips.IsContains(mesh.transform))
				{
					continue;
				}

				// Selectors run in ObjectDataCore.SelectProcess order, and the first one that
				// claims a mesh ends the loop, so each mesh lands in at most one list.
				foreach (var selector in ObjectDataCore.SelectProcess)
				{
					if (selector is not IIsMatch selectable)
					{
						continue;
					}

					var isMatch = selectable.IsMatch(mesh.transform);
					// A matching volumetric selector claims the mesh only when it carries a
					// VolumetricLight; otherwise later selectors still get a turn.
					if (selector is MeshRendererSelectorBase<VolumetricLight> volumetricSelector && isMatch)
					{
						if (mesh.gameObject.TryGetComponent<VolumetricLight>(out var light))
						{
							volumetricSelector.MatchProcess(light, ref shaderProcessData.VolumetricLights);
							break;
						}
					}
					else if (selector is MeshRendererSelectorBase<MeshRenderer> meshRendererSelector)
					{
						// A matching skip selector stops the search, so the mesh goes into no
						// list.
						if (selector is SkipBaseSelector || selector is SkipGroundGrassSelector)
						{
							if (isMatch)
							{
								break;
							}

							continue;
						}

						if (selector is TopDownShadowShaderSelector)
						{
							if (isMatch)
							{
								meshRendererSelector.MatchProcess(
									mesh, ref shaderProcessData.WallBaseTopDown
								);
								break;
							}

							continue;
						}

						if (selector is TopDownShaderSelector)
						{
							if (isMatch)
							{
								meshRendererSelector.MatchProcess(
									mesh, ref shaderProcessData.ArchTopDown
								);
								break;
							}

							continue;
						}

						if (selector is HalfAlphaFadeShaderSelector)
						{
							if (isMatch)
							{
								meshRendererSelector.MatchProcess(
									mesh, ref shaderProcessData.HalfAlphaFade
								);
								break;
							}

							continue;
						}

						// Any other matching MeshRenderer selector sends the mesh to the AlphaFade
						// list.
						if (isMatch)
						{
							meshRendererSelector.MatchProcess(
								mesh, ref shaderProcessData.AlphaFade
							);
							break;
						}
					}
				}
			}
		}

		private void groupTypeSelectProcess(GroupPoint groupPoint)
		{
			foreach (var selector in ObjectDataCore.GroupTypeSelectorProcess)
			{
				if (selector.IsMatch(groupPoint.transform))
				{
					selector.MatchProcess(groupPoint);
					break;
				}
			}
		}

		/// <summary>
		/// Merges meshes into the fade process whose asset name matches, adding each mesh only
		/// once; for example, an existing list [A] and meshes [A, B] become [A, B]. When no name
		/// matches, a new ObjectFadeProcess is created from the asset and the list.
		/// </summary>
		private void setScriptAssetData(
			CustomCallingInfoData data, List<MeshRenderer> meshs, GroupPoint groupPoint
		)
		{
			if (!groupPoint.SkipShaderProcessesAutoSetup && !meshs.IsEmpty())
			{
				var index = groupPoint.ShaderProcesses.FindIndex(i => i.Data.ProcessData.name == data.name);
				if (index >= 0)
				{
					var process = groupPoint.ShaderProcesses[index];
					meshs.ForEach(i =>
					{
						if (!process.Data.ProcessList.Contains(i))
						{
							process.Data.ProcessList.Add(i);
						}
					});
				}
				else
				{
					var process = new ObjectFadeProcess();
					process.Data = new ShaderFadeProcessData(data, meshs);
					groupPoint.ShaderProcesses.Add(process);
				}
			}
		}

		/// <summary>
		/// T must be a component deriving from SubControlObject&lt;U&gt;; otherwise the cast
		/// through object throws InvalidCastException.
		/// </summary>
		private void checkDataAndSetupSubControl<T, U>(GroupPoint target, List<U> datas)
		{
			if (datas.Count == 0)
			{
				return;
			}

			var control = (SubControlObject<U>)(object)target.gameObject.AddComponentSingle(typeof(T));
			control.ControlObjectList.AddRange(datas);
		}
	}
}
