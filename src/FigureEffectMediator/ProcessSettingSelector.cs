/*
 * Holds an Inspector choice of one process kind: Material, Mesh, Weapon or Delay. Each kind has
 * its own settings field, shown only when selected. All four fields are serialized whatever the
 * choice. GetSettingMediator returns the selected one as an ISettingMediator, or logs an error and
 * returns null for any other type value.
 */
using FigureEffectMediator.ProcessImplement;
using NaughtyAttributes;
using UnityEngine;

namespace FigureEffectMediator
{
	[System.Serializable]
	public class ProcessSettingSelector
	{
		[SerializeField]
		[LabelAttribute("設定する種類")]
		[AllowNestingAttribute]
		private ProcessType processType_;

		[SerializeField]
		[LabelAttribute("Material設定")]
		[ShowIf("processType_", ProcessType.Material)]
		[AllowNesting]
		private MaterialSettingMediator materialSettingMediator_;

		[SerializeField]
		[LabelAttribute("Mesh設定")]
		[ShowIf("processType_", ProcessType.Mesh)]
		[DeepNaughtyAttribute]
		[AllowNesting]
		private MeshSettingMediator meshSettingMediator_;

		[SerializeField]
		[LabelAttribute("武器エフェクト設定")]
		[ShowIf("processType_", ProcessType.Weapon)]
		[AllowNesting]
		[DeepNaughtyAttribute]
		private WeaponSettingMediator weaponSettingMediator_;

		[SerializeField]
		[LabelAttribute("Delay設定")]
		[ShowIf("processType_", ProcessType.Delay)]
		[AllowNesting]
		private DelaySetting delaySetting_;

		public ISettingMediator GetSettingMediator()
		{
			switch (processType_)
			{
				case ProcessType.Material:
					{
						return materialSettingMediator_;
					}

				case ProcessType.Mesh:
					{
						return meshSettingMediator_;
					}

				case ProcessType.Weapon:
					{
						return weaponSettingMediator_;
					}

				case ProcessType.Delay:
					{
						return delaySetting_;
					}
			}

			Debug.LogError($"エフェクト処理タイプエラー: {processType_}");
			return null;
		}
	}
}
