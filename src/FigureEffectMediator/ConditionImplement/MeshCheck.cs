/*
 * Decides whether an effect condition holds. It passes only when the pack's mesh operator resolves
 * meshKey_ to a renderer and, when the material check is on, a shared material's name contains
 * meshMaterialName_. A missing operator or renderer returns false.
 */
using CharacterSystem;
using FigureEffectMediator;
using System;
using UnityEngine;

namespace FigureEffectMediator.ConditionImplement
{
	/// <summary>
	/// Meshの有無調べるクラス
	/// </summary>
	[Serializable]
	public class MeshCheck : ICondition
	{
		[SerializeField]
		[NaughtyAttributes.Label("Meshの(Key or 名前)"), NaughtyAttributes.AllowNesting]
		private string meshKey_ = default;
		[SerializeField]
		[NaughtyAttributes.Label("MeshのMaterial確認"), NaughtyAttributes.AllowNesting]
		private bool checkMeshMaterial_ = default;
		[SerializeField]
		[NaughtyAttributes.Label("Materialの名前")]
		[NaughtyAttributes.ShowIf(nameof(checkMeshMaterial_)), NaughtyAttributes.AllowNesting]
		private string meshMaterialName_ = default;

		public bool IsValid(CharacterOperatorPack pack)
		{
			if (pack.MeshOperator == null)
			{
				return false;
			}
			if (pack.MeshOperator.TryGetRenderer(meshKey_, out var mesh) == false)
			{
				return false;
			}
			if (checkMeshMaterial_)
			{
				// Uses a case-sensitive substring match: "Skin" matches a material named
				// "Skin_Red" but not "skin_red".
				return mesh.sharedMaterials.AnyFast(m => m.name.Contains(meshMaterialName_));

			}
			return true;
		}
	}
}
