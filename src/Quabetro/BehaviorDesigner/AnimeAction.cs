/*
 * Behavior Designer task that changes a figure's animation, choosing its work by Type in OnStart.
 * It can play a one-shot emotion, or set, restore or clear the idle pose. Only PlayEmotion is
 * asynchronous: OnUpdate reports Running while processing_ is set by that call, so every other
 * type succeeds on the first update.
 */
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using SharedString = BehaviorDesigner.Runtime.SharedString;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("アニメを変更する. \nSuccess: 常に.\n")]
	[TaskName("アニメ変更")]
	public class AnimeAction : ActionBase
	{
		[Header("実行内容")]
		public ProcessType Type;

		public enum ProcessType
		{
			PlayEmotion,
			ChangeIdle,
			SpecialIdle,
			ClearIdleChange,
		}

		[Header("アニメーターのステート名")]
		public SharedString StateName;

		/// <summary>
		/// Set only between the start and the end of the emotion await. OnStart does not reset it.
		/// </summary>
		private bool processing_;

		public override void OnStart()
		{
			switch (Type)
			{
				case ProcessType.PlayEmotion:
					doPlayEmotion().Forget();
					break;
				case ProcessType.ChangeIdle:
					// An empty state name clears the pose instead of setting one.
					if (StateName.Value.IsNullOrEmpty())
					{
						figure_.CharaAnime.ClearPose();
					}
					else
					{
						figure_.CharaAnime.SetPose(StateName.Value);
					}

					break;
				case ProcessType.SpecialIdle:
					// Uses the blackboard's DefaultIdleAnimation instead of StateName, and clears
					// the pose when that value is empty.
					if (blackBoard_.DefaultIdleAnimation.IsNullOrEmpty())
					{
						figure_.CharaAnime.ClearPose();
					}
					else
					{
						figure_.CharaAnime.SetPose(blackBoard_.DefaultIdleAnimation);
					}

					break;
				case ProcessType.ClearIdleChange:
					figure_.CharaAnime.ClearPose();
					break;
				default:
					break;
			}
		}

		public override TaskStatus OnUpdate()
		{
			return processing_ ? TaskStatus.Running : TaskStatus.Success;
		}

		private async UniTaskVoid doPlayEmotion()
		{
			processing_ = true;
			await figure_.CharaAnime.Ex.PlayEmotionAsync(StateName.Value, 0.25f);
			processing_ = false;
		}
	}
}
