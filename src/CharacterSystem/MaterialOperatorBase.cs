/*
 * Gives a common way to read, write and interpolate one named material property of type T. The
 * float and Color subclasses forward to Material's typed getters and setters and to the matching
 * Unity Lerp.
 */
using UnityEngine;

namespace CharacterSystem
{
	/// <summary>
	/// マテリアル操作の基底クラス
	/// </summary>
	/// <typeparam name="T"> マテリアルのStatusで使う変数型 </typeparam>
	public abstract class MaterialOperatorBase<T>
	{
		public abstract T GetProperty(Material material, string propertyName);
		public abstract void SetProperty(Material material, string propertyName, T value);
		/// <summary>
		/// Blends between two values for a rate from 0 to 1.
		/// </summary>
		public abstract T LerpProperty(T startValue, T endValue, float rate);
	}

	public class MaterialFloatOperator : MaterialOperatorBase<float>
	{
		public override float GetProperty(Material material, string propertyName)
		{
			return material.GetFloat(propertyName);
		}
		public override void SetProperty(Material material, string propertyName, float value)
		{
			material.SetFloat(propertyName, value);
		}
		public override float LerpProperty(float startValue, float endValue, float rate)
		{
			// Mathf.Lerp clamps rate to 0..1, so rate 1.5 returns endValue.
			return Mathf.Lerp(startValue, endValue, rate);
		}
	}

	public class MaterialColorOperator : MaterialOperatorBase<Color>
	{
		public override Color GetProperty(Material material, string propertyName)
		{
			return material.GetColor(propertyName);
		}
		public override void SetProperty(Material material, string propertyName, Color value)
		{
			material.SetColor(propertyName, value);
		}
		public override Color LerpProperty(Color startValue, Color endValue, float rate)
		{
			// Color.Lerp clamps rate as well and blends each channel, alpha included.
			return Color.Lerp(startValue, endValue, rate);
		}
	}
}
