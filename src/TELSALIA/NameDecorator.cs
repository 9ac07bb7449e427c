/*
 * Appends the configured marker text to this object's name in Awake, skipping it when the name
 * already contains it.
 */
using System;
using UnityEngine;
using NaughtyAttributes;

namespace TELSALIA
{
	/// <summary>
	/// 特定オブジェクトの名称に埋め込みたい情報を入れるとき用の装飾
	/// </summary>
	public class NameDecorator : MonoBehaviour
	{
		[SerializeField, Label("判定用文字")]
		private string decorationName_;


		private void Awake()
		{
			if(!gameObject.name.Contains(decorationName_))
			{
				gameObject.name += decorationName_;
			}
		}


	}
}
