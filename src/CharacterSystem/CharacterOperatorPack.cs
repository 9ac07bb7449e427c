using System.Collections.Generic;
using UnityEngine;

namespace CharacterSystem
{
	public class CharacterOperatorPack
	{
		/// <summary>
		/// マテリアル操作
		/// </summary>
		public IMaterialOperator MaterialOperator { get; private set; }

		/// <summary>
		/// メッシュ操作
		/// </summary>
		public IMeshOperator MeshOperator { get; private set; }

		/// <summary>
		/// Drops one null entry, such as a destroyed effect, per read before returning the list.
		/// </summary>
		public List<IWeaponEffect> WeaponEffectList
		{
			get
			{
				weaponEffects_.Remove(null);
				return weaponEffects_;
			}
		}

		List<IWeaponEffect> weaponEffects_ = new List<IWeaponEffect>();

		/// <summary>
		/// Either operator stays null when its component is missing on the owner.
		/// </summary>
		public void Init(GameObject owner)
		{
			if (owner.TryGetComponent<MaterialPainter>(out var materialPainter))
			{
				MaterialOperator = materialPainter;
			}

			if (owner.TryGetComponent<AvatarMeshInfo>(out var avatarMeshInfo))
			{
				MeshOperator = avatarMeshInfo;
			}
		}

		public void RegisterWeaponEffect(IWeaponEffect weaponEffect)
		{
			weaponEffects_.Add(weaponEffect);
		}

		/// <summary>
		/// 武器エフェクトの起動
		/// </summary>
		/// <param name="setting"> AttackDesc.Setting </param>
		public void ExecuteWeaponEffect(object setting)
		{
			// Iterates the raw list and skips null entries not yet removed by WeaponEffectList.
			foreach (var weaponEffect in weaponEffects_)
			{
				if (weaponEffect == null) continue;
				weaponEffect.SetInfo(setting);
			}
		}
	}
}
