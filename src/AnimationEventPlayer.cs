/*
 * Turns animation frame events into effects, sound effects, hit box toggles and rig switches for
 * the object carrying the Animator. OnEnable gives one shared Subject to every
 * ActionEventStateMachineBehaviour and LayerAnimationEventMachine on the Animator, and Start
 * subscribes onAnimationFrameEvent to it. From there, each event is routed by type. Effect events
 * look up a preset, pick one or more parent transforms and spawn one effect under each. Hit box
 * events act on the serialized HitBoxInfo list.
 */
using AnimationEventSystem;
using CharacterSystem;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Views.FigureResponseHandler.FigureIk.RigActiveSwitch;

/// <summary>
/// アニメーションイベントによって発動させるオブジェクトの作成を補助する
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimationEventPlayer : MonoBehaviour
{
	/// <summary>
	/// エフェクトの大きさ調整
	/// </summary>
	[SerializeField, Label("Effect スケール (倍)")]
	private float scale_ = 1f;

	/// <summary>
	/// Effect 作成位置
	/// </summary>
	[SerializeField, Label("Effect 作成位置参照")]
	private Transform parent_;

	/// <summary>
	/// Rig の On/Off 制御情報
	/// </summary>
	[SerializeField, Label("Rig の On/Off 制御")]
	private List<RigActiveSwitch> rigActiveSwitches_;

	/// <summary>
	/// アニメーションイベントのプレゼンターシステム
	/// </summary>
	private Subject<AnimationFrameEvent> animationFrameEventSubject_ = new Subject<AnimationFrameEvent>();

	/// <summary>
	/// 当たり判定情報
	/// </summary>
	[SerializeField, Label("当たり判定リスト")]
	[AllowNesting]
	private List<HitBoxInfo> hitBoxInfo_;

	/// <summary>
	/// 装備パーツ情報
	/// </summary>
	[SerializeField, Label("位置情報")]
	private AvatarPartsInfo partsInfo_;

	/// <summary>
	/// 当たり判定情報
	/// </summary>
	[System.Serializable]
	private struct HitBoxInfo
	{
		/// <summary>
		/// 参照キー
		/// </summary>
		[Label("キー")]
		[AllowNesting]
		public string Key;
		/// <summary>
		/// 当たり判定コライダー
		/// </summary>
		[Label("当たり判定")]
		[AllowNesting]
		public Collider Collider;
	}

	/// <summary>
	/// Start
	/// </summary>
	private void Start()
	{
		// UniRx Subjects do not replay, so an event pushed before this subscription is not
		// handled. AddTo ties the subscription's lifetime to this GameObject.
		animationFrameEventSubject_
			.Subscribe(onAnimationFrameEvent)
			.AddTo(gameObject);
	}

	/// <summary>
	/// 有効になった際に実施する処理
	/// </summary>
	private void OnEnable()
	{
		// This runs on every enable, so the same subject is handed to the behaviours again each
		// time the object is re-enabled.
		setActionEventSubjectToMachine();
	}

	/// <summary>
	/// ステートマシーンに、アニメーションイベントのプレゼンターを登録
	/// </summary>
	private void setActionEventSubjectToMachine()
	{
		var animator = gameObject.GetComponentSafe<Animator>();
		// Both kinds of behaviour receive the same subject, so events from base-layer machines and
		// layer machines reach the one handler.
		var actionEventMachines = animator.GetBehaviours<ActionEventStateMachineBehaviour>();
		foreach (var machine in actionEventMachines)
		{
			machine.Init(animationFrameEventSubject_);
		}
		var layerActionEventMachines = animator.GetBehaviours<LayerAnimationEventMachine>();
		foreach (var machine in layerActionEventMachines)
		{
			Logger.Log($"{gameObject.name} PlayEffectModule Set Layer Machine Subject", "LayerAnimationEvent");
			machine.Init(animationFrameEventSubject_);
		}
	}


	/// <summary>
	/// アニメーションの種類ごとに対応する処理を発火する
	/// </summary>
	private void onAnimationFrameEvent(AnimationFrameEvent e)
	{
		// エフェクトの発動と、SE 再生を行う
		switch (e.Event)
		{
			case AnimationFrameEvent.EventType.ActiveByEffect:
				// The event key is the effect preset name or a raw asset address; getAssetAddress
				// resolves it.
				activeEffect(e.Key);
				break;
			case AnimationFrameEvent.EventType.PlaySe:
				AudioSystem.Instance.PlaySe(e.Key, gameObject);
				break;
			// 当たり判定の有効化
			case AnimationFrameEvent.EventType.ActiveByHit:
				// Only entries whose key matches are enabled, but InactiveByHit ignores the key
				// and turns every collider off.
				setHitBox(e.Key, true);
				break;
			// 当たり判定の無効化
			case AnimationFrameEvent.EventType.InactiveByHit:
				setAllHitBoxOff();
				break;
			// Rig On
			case AnimationFrameEvent.EventType.SetRigOn:
				setRig(true, e);
				break;
			// Rig Off
			case AnimationFrameEvent.EventType.SetRigOff:
				setRig(false, e);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Rig の 有効/無効 を設定する
	/// </summary>
	private void setRig(bool active, AnimationFrameEvent e)
	{
		foreach (var switchInfo in rigActiveSwitches_)
		{
			// Every switch gets the same state hash and event id and decides for itself whether it
			// applies.
			switchInfo.SetRig(active, e.Option.StateHashCode, e.Id);
		}
	}

	/// <summary>
	/// エフェクトを表示させる
	/// </summary>
	private void activeEffect(string effectPresetName)
	{
		if (string.IsNullOrEmpty(effectPresetName))
		{
			Logger.LogWarning($"エフェクトの名前が設定されていない！ ({gameObject.name})", nameof(AnimationEventPlayer));
			return;
		}

		// Fire-and-forget: the event handler returns at once, and an exception from the async
		// creation goes to the error handler instead of being lost.
		createEffect(effectPresetName).ForgetWithErrorHandling();
	}

	/// <summary>
	/// エフェクトの作成
	/// </summary>
	private async UniTask createEffect(string effectPresetName)
	{
		// The parent list is resolved before any await, so every effect from this event uses the
		// transforms chosen at this moment.
		var createTransformList = getEffectPosition(effectPresetName);
		Logger.Log($"Effect \"{effectPresetName}\" has been created.", nameof(AnimationEventPlayer));

		var address = getAssetAddress(effectPresetName);
		foreach (var createTransform in createTransformList)
		{
			// Effects are created one at a time, each awaited before the next. Destroying this
			// object cancels pending creation.
			var effectObject = await Toybox.Instance.CreateEffect(address, this.GetCancellationTokenOnDestroy());

			effectObject.transform.SetParent(createTransform);
			effectObject.transform.SetLocalPosition(Vector3.zero);
			effectObject.transform.localEulerAngles = Vector3.zero;

			// The prefab's own scale is multiplied rather than replaced. For example, a prefab at
			// (2,2,2) with scale_ 1.5 ends at (3,3,3).
			var scale = effectObject.transform.localScale * scale_;
			effectObject.transform.SetLocalScale(scale);
			effectObject.SetActive(true);
		}
	}

	/// <summary>
	/// エフェクトのアセットパスを返す
	/// </summary>
	private string getAssetAddress(string effectPresetName)
	{
		// A known preset supplies its asset name; an unknown name is used directly as the asset
		// address.
		if (G.TryGetEffectPresetById(effectPresetName, out var preset))
		{
			return preset.EffectAssetsName;
		}
		else
		{
			return effectPresetName;
		}
	}


	/// <summary>
	/// エフェクト生成するオブジェクトへ親子付けする位置 Transform を取得する
	/// </summary>
	private List<Transform> getEffectPosition(string effectPresetName)
	{
		List<Transform> createTransformList = new List<Transform>();

		// 設定がある場合はそちらを使用（親オブジェクトの場合は、１つのみなので１件でリターン）
		if (parent_ != null)
		{
			// An explicit parent wins over preset part names, giving exactly one effect.
			createTransformList.Add(parent_);
			return createTransformList;
		}

		// エフェクトプリセットの設定から、対象位置を取得する
		if (partsInfo_ != null)
		{
			if (G.TryGetEffectPresetById(effectPresetName, out var preset))
			{
				if (preset.PartsNames.Count > 0)
				{
					foreach (var partsName in preset.PartsNames)
					{
						if (partsInfo_.TryGetParts(partsName, out var effectTransform))
						{
							createTransformList.Add(effectTransform);
						}
					}
					// When the preset lists parts but none resolve in partsInfo_, this returns an
					// empty list and createEffect spawns nothing.
					return createTransformList;
				}
			}
		}

		// 見つからない場合は、自身の Transform を親にする
		createTransformList.Add(gameObject.transform);
		// This fallback is used when there is no preset, the preset lists no parts, or partsInfo_
		// is unset.
		return createTransformList;
	}

	/// <summary>
	/// 当たり判定を ON/OFF する
	/// </summary>
	private void setHitBox(string key, bool active)
	{
		foreach (var hitBox in hitBoxInfo_)
		{
			// HitBoxInfo is a struct copy, but Collider is a reference, so enabling it affects the
			// real component. Duplicate keys are all toggled.
			if (hitBox.Key == key)
			{
				hitBox.Collider.enabled = active;
			}
		}
	}

	/// <summary>
	/// 当たり判定をすべて off する
	/// </summary>
	private void setAllHitBoxOff()
	{
		foreach (var hitBox in hitBoxInfo_)
		{
			hitBox.Collider.enabled = false;
		}
	}
}
