/*
 * Holds an Inspector choice of one condition kind. GetCondition returns the configured MeshCheck
 * for CheckMesh; any other value logs an error and returns null, and the mediator's condition loop
 * then skips that entry.
 */
using FigureEffectMediator.ConditionImplement;
using NaughtyAttributes;
using UnityEngine;

namespace FigureEffectMediator
{
	[System.Serializable]
	public class ConditionSettingSelector 
	{
		[SerializeField]
		[LabelAttribute("条件")]
		[AllowNestingAttribute]
		private ConditionType conditionType_;

		[SerializeField]
		[LabelAttribute("Mesh条件")]
		[ShowIf("conditionType_", ConditionType.CheckMesh)]
		[AllowNestingAttribute]
		private MeshCheck meshCheck_;

		public ICondition GetCondition()
		{
			switch(conditionType_)
			{
				case ConditionType.CheckMesh:
					{
						return meshCheck_;
					}
			}

			Debug.LogError($"エフェクト処理条件のタイプエラー: {conditionType_}");
			return null;
		}
	}
}
