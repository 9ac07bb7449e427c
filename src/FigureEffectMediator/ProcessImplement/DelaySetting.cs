/*
 * Process entry that only waits for the configured time. WaitProcess is always true, so the
 * mediator awaits it in sequence and it delays every later entry in the process list.
 */
using Common.MultiAttributeValue;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

namespace FigureEffectMediator.ProcessImplement
{
	[System.Serializable]
	public class DelaySetting : ISettingMediator
	{
		[SerializeField]
		[LabelAttribute("時間")]
		[AllowNestingAttribute]
		private CommonTimeSetting time_;
		public bool WaitProcess { get => true; }

		public async UniTask Execute(CharacterSystem.CharacterOperatorPack operatorPack, CancellationToken cancel)
		{
			await time_.Value.Wait(cancel);
		}
	}
}
