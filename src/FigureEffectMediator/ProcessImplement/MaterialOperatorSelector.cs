/*
 * Inspector data for one material property change, keyed by material name and shader property
 * name, with either a float or a colour target. MaterialSettingMediator calls the getter that
 * matches OperatorSelection. Each call builds a new MaterialOperation that shares this selector's
 * single float or colour operator instance and leaves Mesh for the caller to fill.
 */
using CharacterSystem;
using Cysharp.Threading.Tasks;
using UnityEngine;
using NaughtyAttributes;

namespace FigureEffectMediator.ProcessImplement
{
	[System.Serializable]
	public class MaterialOperatorSelector
	{
		[System.Serializable]
		public enum OperatorType
		{
			Float,
			Color
		}

		[SerializeField]
		[LabelAttribute("Material Name")]
		[AllowNestingAttribute]
		public string MaterialName;

		[SerializeField]
		[LabelAttribute("Shader Property Name")]
		[AllowNestingAttribute]
		public string ShaderPropertyName;

		[SerializeField]
		[LabelAttribute("操作")]
		[AllowNestingAttribute]
		public OperatorType OperatorSelection;

		/// <summary>
		/// Only the field matching OperatorSelection is shown in the Inspector, but both are
		/// serialized, and each getter reads only its own field.
		/// </summary>
		[SerializeField]
		[LabelAttribute("最終値")]
		[ShowIf("OperatorSelection", OperatorType.Float)]
		[AllowNesting]
		public float GoalValue;

		[SerializeField]
		[LabelAttribute("最終色")]
		[ShowIf("OperatorSelection", OperatorType.Color)]
		[AllowNesting]
		[ColorUsage(true, true)]
		public Color GoalColor;

		private MaterialFloatOperator floatOperator_ = new MaterialFloatOperator();
		private MaterialColorOperator colorOperator_ = new MaterialColorOperator();

		public MaterialOperation<float> GetFloatOperation()
		{
			return new MaterialOperation<float>()
			{
				MaterialName = MaterialName,
				PropertyName = ShaderPropertyName,
				GoalValue = GoalValue,
				PropertyOperator = floatOperator_,
			};
		}

		public MaterialOperation<Color> GetColorOperation()
		{
			return new MaterialOperation<Color>()
			{
				MaterialName = MaterialName,
				PropertyName = ShaderPropertyName,
				GoalValue = GoalColor,
				PropertyOperator = colorOperator_,
			};
		}
	}
}
