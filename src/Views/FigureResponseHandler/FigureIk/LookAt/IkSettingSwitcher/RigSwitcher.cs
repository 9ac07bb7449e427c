/*
 * Switches which animation rig drives an IEnableSwitchRig target by blending weights over time.
 * Rigs are registered by string key at construction, and the first one registered becomes the
 * default at full weight. A switch sets a goal of 0 for the current proxy and 1 for the new one. A
 * per-frame loop, started in the constructor, steps each pending proxy toward its goal until the
 * handler object is destroyed.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher
{
	public class RigSwitcher : IkSettingSwitcher
	{
		[System.Serializable]
		public struct RigDictionaryData
		{
			[NaughtyAttributes.LabelAttribute("RigのKey")]
			[NaughtyAttributes.AllowNestingAttribute]
			public string RigKey;

			[NaughtyAttributes.LabelAttribute("Rig")]
			[NaughtyAttributes.AllowNestingAttribute]
			public Rig RigTarget;
		}

		[System.Serializable]
		public struct SwitchRigInfo
		{
			[UnityEngine.SerializeField]
			[NaughtyAttributes.LabelAttribute("Rigのデータ")]
			[NaughtyAttributes.AllowNestingAttribute]
			[NaughtyAttributes.ReorderableListAttribute]
			public List<RigDictionaryData> RigData;
		}

		private IEnableSwitchRig rigController = null;
		private Dictionary<string, Rig> rigInfoDic_ = null;
		private Dictionary<RigProxy, float> rigProxyWeightUpdateValueDic_ = null;
		private float rigWeightChangeSpeed_ = 0;

		public RigSwitcher(IEnableSwitchRig target, SwitchRigInfo rigInfo, GameObject switcherHandler, float changeSecond)
		{
			rigController = target;
			// The step assumes 60 frames per second. For example, changeSecond 0.5 gives 30 frames
			// and a step of 1/30, about 0.033. A changeSecond of 0 gives an infinite step, which
			// the clamp turns into an instant switch.
			float frameValue = changeSecond * 60;
			rigWeightChangeSpeed_ = 1 / frameValue;
			initRigInfoDic(rigInfo.RigData, switcherHandler);
			// Must exist before the loop starts, because the loop reads it synchronously up to its
			// first await.
			rigProxyWeightUpdateValueDic_ = new Dictionary<RigProxy, float>();
			updateRigProxyWeight(switcherHandler.GetCancellationTokenOnDestroy()).Forget();
			// Needs at least one registered rig, since First() throws on an empty dictionary. The
			// default rig jumps straight to weight 1 with no blend.
			initDefaultUsingRig();
		}

		private void initRigInfoDic(List<RigDictionaryData> rigData, GameObject switcherHandler)
		{
			rigInfoDic_ = new Dictionary<string, Rig>();

			foreach (var data in rigData)
			{
				// For a duplicate key the first rig stays, and the later rig's proxy is not
				// initialised.
				if (!rigInfoDic_.TryAdd(data.RigKey, data.RigTarget))
				{
					Debug.LogWarning($"Key は {data.RigKey} の Rig は追加できない");
					continue;
				}

				RigProxy rigProxy = data.RigTarget.GetProxy();
				rigProxy.Init(data.RigTarget, rigController, switcherHandler);
			}
		}

		private void initDefaultUsingRig()
		{
			rigController.CurrentRigProxy = rigInfoDic_.First().Value.GetProxy();
			rigController.CurrentRigProxy.Weight = 1;
		}

		public override void SetToDefault()
		{
			if (rigInfoDic_.Count < 1)
			{
				Debug.LogError("デフォルトRigがないです。");
				return;
			}
			switchRig(rigInfoDic_.First().Value);
		}

		public override string GetCurrentKey()
		{
			foreach (var rigInfo in rigInfoDic_)
			{
				if (rigController.CurrentRigProxy.HandleRig == rigInfo.Value)
				{
					return rigInfo.Key;
				}
			}

			return string.Empty;
		}

		private void switchRig(Rig rig)
		{
			RigProxy oldProxy = rigController.CurrentRigProxy;
			RigProxy newProxy = rig.GetProxy();

			// If the new rig is already current, the second call overwrites the goal with 1, so
			// the rig stays fully on.
			setRigProxyGoalWeight(oldProxy, 0);
			setRigProxyGoalWeight(newProxy, 1);

			rigController.CurrentRigProxy = newProxy;
		}

		private void setRigProxyGoalWeight(RigProxy target, float value)
		{
			if (rigProxyWeightUpdateValueDic_.ContainsKey(target))
			{
				rigProxyWeightUpdateValueDic_[target] = value;
			}
			else
			{
				rigProxyWeightUpdateValueDic_.Add(target, value);
			}
		}

		private async UniTask updateRigProxyWeight(CancellationToken token)
		{
			List<RigProxy> removeList = new List<RigProxy>();

			while (true)
			{
				if (rigProxyWeightUpdateValueDic_.Count > 0)
				{
					foreach (var pair in rigProxyWeightUpdateValueDic_)
					{
						RigProxy target = pair.Key;
						float updateValue = pair.Value;

						// Example with step 0.1: a weight of 0.95 heading for 1 becomes
						// clamp(1.05) = 1, matches the goal and is queued for removal. Goals are
						// only ever 0 or 1, which the clamp reaches exactly.
						float changeValue = updateValue > target.Weight ? rigWeightChangeSpeed_ : -rigWeightChangeSpeed_;
						float newWeightValue = Mathf.Clamp(target.Weight + changeValue, 0, 1f);
						target.Weight = newWeightValue;
						if (target.Weight == updateValue)
						{
							removeList.Add(target);
						}
					}

					// Removal is deferred until after the enumeration, because the dictionary
					// cannot change while it is being iterated.
					foreach (var remove in removeList)
					{
						rigProxyWeightUpdateValueDic_.Remove(remove);
					}

					if (removeList.Count > 0)
					{
						removeList.Clear();
					}
				}

				await UniTask.WaitForEndOfFrame(token);
			}
		}

		public override void SwitchTo(string rigKey)
		{
			// A null or empty key falls back to the first registered rig.
			if(string.IsNullOrEmpty(rigKey))
			{
				SetToDefault();
				return;
			}

			if (rigInfoDic_.TryGetValue(rigKey, out Rig rig))
			{
				switchRig(rig);
			}
			else
			{
				Debug.LogError($"Key は {rigKey} の Rig がないです");
			}
		}
	}
}
