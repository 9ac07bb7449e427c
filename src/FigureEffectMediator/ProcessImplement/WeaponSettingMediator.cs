/*
 * Holds two setting steps that finish synchronously, return completed tasks, report WaitProcess as
 * false and ignore the cancellation token. MeshSettingMediator resolves meshKey_ through the
 * pack's mesh operator and assigns that renderer as the shape source of each listed particle
 * system. When enabled, it also hands the renderer's object to layerSetter_. WeaponSettingMediator
 * forwards its slash spawner settings to the pack.
 */
using Cysharp.Threading.Tasks;
using CharacterSystem;
using FigureEffectMediator;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace FigureEffectMediator.ProcessImplement
{
	/// <summary>
	/// Mesh設定処理
	/// </summary>
	[Serializable]
	public class MeshSettingMediator : ISettingMediator
	{
		[SerializeField, NaughtyAttributes.InfoBox("Particle SystemのSkinned MeshをMeshに設定する")]
		[NaughtyAttributes.Label("使うMeshの(Key or 名前)"), NaughtyAttributes.AllowNesting]
		private string meshKey_ = default;
		[SerializeField]
		[NaughtyAttributes.Label("Meshを設定するParticle System"), NaughtyAttributes.AllowNesting]
		private List<ParticleSystem> targetList_ = default;
		[SerializeField]
		[NaughtyAttributes.Label("Object自体をMeshと同じLayerに設定する"), NaughtyAttributes.AllowNesting]
		private bool toSetEffectObjectLayerAsMesh_ = default;


		[SerializeField]
		[NaughtyAttributes.Label("Layerを変更処理")]
		[NaughtyAttributes.ShowIf(nameof(toSetEffectObjectLayerAsMesh_))]
		[NaughtyAttributes.AllowNesting]
		private Quabetro.ShaderBase.TemporaryChangeObjectLayer layerSetter_ = default;

		// Method

		/// <summary>
		/// 待つフラグ
		/// </summary>
		public bool WaitProcess => false;

		/// <summary>
		/// 処理する
		/// </summary>
		public UniTask Execute(CharacterOperatorPack operatorPack, CancellationToken cancel)
		{
			var meshOperator = operatorPack.MeshOperator;
			setTargetListSkinnedMesh(meshOperator);
			if (toSetEffectObjectLayerAsMesh_)
			{
				setEffectObjectLayerAsMesh(meshOperator);
			}
			return UniTask.CompletedTask;
		}

		private void setTargetListSkinnedMesh(IMeshOperator meshOperator)
		{
			if (meshOperator.TryGetRenderer(meshKey_, out var mesh) == false)
			{
				return;
			}
			foreach (var particle in targetList_)
			{
				// The shape module is a struct that refers back to its particle system, so setting
				// fields on this local still changes the system.
				var shape = particle.shape;
				// A SkinnedMeshRenderer goes to skinnedMeshRenderer and a MeshRenderer goes to
				// meshRenderer. Other renderer types leave the shape untouched. Which field takes
				// effect depends on the shape type already set on each system.
				switch (mesh)
				{
					case SkinnedMeshRenderer skinnend:
						{
							shape.skinnedMeshRenderer = skinnend;
							continue;
						}
				}
				if (mesh is MeshRenderer meshOnly)
				{
					shape.meshRenderer = meshOnly;
				}
			}
		}

		/// <summary>
		/// Looks the renderer up again on its own, so the layer step runs even when targetList_ is
		/// empty. Nothing happens if no setter is assigned or the key does not resolve.
		/// </summary>
		private void setEffectObjectLayerAsMesh(IMeshOperator meshOperator)
		{
			if (layerSetter_ == null)
			{
				return;
			}
			if (meshOperator.TryGetRenderer(meshKey_, out var mesh) == false)
			{
				return;
			}
			layerSetter_.BindTargetAndChangeLayer(mesh.gameObject);
		}
	}

	/// <summary>
	/// Weaponの設定処理
	/// </summary>
	[Serializable]
	public class WeaponSettingMediator : ISettingMediator
	{
		[SerializeField]
		[NaughtyAttributes.Label("Slash Spawner設定")]
		[NaughtyAttributes.AllowNesting, NaughtyAttributes.DeepNaughty]
		private SlashSpawner.Info slashSpawnerInfo_ = default;

		// Method

		/// <summary>
		/// 待つフラグ
		/// </summary>
		public bool WaitProcess => false;

		/// <summary>
		/// 処理する
		/// </summary>
		public UniTask Execute(CharacterOperatorPack operatorPack, CancellationToken cancel)
		{
			operatorPack.ExecuteWeaponEffect(slashSpawnerInfo_);
			return UniTask.CompletedTask;
		}

	}

}
