/*
 * Base MonoBehaviour for control members: subclasses supply storage for the wrapper, and
 * GetSelfTransform exposes the transform that AddControlUi wraps.
 */
using UnityEngine;

namespace Ui.UiMediator.UiSetting
{
	/// <summary>
	/// UI一つ一つに制御を行う対象としての情報を保持する<br/>
	/// 継承扱い
	/// </summary>
	public abstract class UiMediatorMember : MonoBehaviour, IMediatorSettingMember
	{
		[HideInInspector]
		public abstract UiMediatorControlTarget MediatorControlTarget { get; set; }
		
		public Transform GetSelfTransform() => this.transform;
	}
}
