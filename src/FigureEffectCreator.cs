/*
 * Creates, places and removes effect objects for a figure in response to skill effect events,
 * animation frame keys and debug commands. createEffect looks up a preset, loads its asset with a
 * per-request CancellationTokenSource, and places it on a body part or this transform. It
 * registers the object and token under the preset id and the active entry key, and inactiveByCache
 * later destroys the objects and cancels the tokens under a key. Presets with cancel conditions
 * are also tracked in per-event lists that onEvent clears. effectRecord_ enforces OnlyOne presets,
 * and destroyEffect unregisters an object before disposing it.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;
using Quabetro.RangeSkill;
using Cysharp.Threading.Tasks;
using System.Diagnostics;
using System;
using System.Threading;
using UnityEngine.Animations;
using Quabetro.Middleware;
using Profiler = UnityEngine.Profiling.Profiler;
using UniRx;

public class FigureEffectCreator : FigureCommandResponseHandler
{
    /// <summary>
    /// Effect object and preset id pairs for presets with cancel conditions; onEvent destroys
    /// matches and drops entries whose object is already gone.
    /// </summary>
    private List<(GameObject, string)> effectCacheByEvent_ = new();
    private List<(CancellationTokenSource, string)> effectCtsCacheByEvent_ = new();
	/// <summary>
	/// The preset id and, when valid, the active entry key each map to a list of live effects, so
	/// one object can sit under both keys.
	/// </summary>
	ListValueDictionary<string, GameObject> effectCache_ = new ();
	/// <summary>
	/// Same keys as effectCache_ but holding load tokens, so a removal by key can also cancel loads
	/// still in progress.
	/// </summary>
	ListValueDictionary<string, CancellationTokenSource> effectCtsCache_ = new();
	/// <summary>
	/// Instance id to preset id for each loaded effect of this component, read by the OnlyOne
	/// check.
	/// </summary>
	Dictionary<int, string> effectRecord_ = new();
	/// <summary>
	/// Static, so it collects instance ids from every FigureEffectCreator.
	/// </summary>
	private static List<int> globalEffectRecord_ = new ();
    
    Stopwatch stopwatch_ = new();
    
    [NaughtyAttributes.Label("Effect Preset Name"), NaughtyAttributes.ShowIf("showTestUi_"),
     SerializeField] private string presetName_;

    private bool showTestUi_ = false;

    /// <summary>The skill events' effect responses, the animation's effect keys and the debug's effect commands (on this
    /// figure) create and remove effects.</summary>
    public override void SetupSubscribe()
    {
        figureViewModel_.OnEffectEvent.Subscribe(res => onEffectEvent(res).ForgetWithErrorHandling()).AddTo(gameObject);
        figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
        // Debug commands are taken only when their FigureId matches this figure.
        GameMaster.GameDebug.OnEffectEvent.Where(cmd => cmd.FigureId == figureData_.Id).Subscribe(cmd => effectDebug(cmd).ForgetWithErrorHandling()).AddTo(gameObject);
    }

    private async UniTask effectDebug(Command.EffectDebugCommand cmd)
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        await createEffect(cmd.EffectPresetId);
        stopwatch.Stop();
        UnityEngine.Debug.Log($"create {cmd.EffectPresetId} takes {stopwatch.ElapsedMilliseconds}ms");

        // エフェクトプリセット
        var preset = G.FindEffectPresetById(cmd.EffectPresetId);
        // キャンセル
        if (!string.IsNullOrEmpty(preset.ActiveEntryKey))
        {
            // Keeps a debug effect for 5000 ms, then removes it by its active entry key; presets
            // without a key are left running.
            await UniTask.Delay(5000);
            inactiveByCache(preset.ActiveEntryKey);
        }
    }

    private async UniTask onDeath(int id)
    {
        // Both waits use the destroy token, so destroying this object first abandons the death
        // effect.
        await UniTask.DelayFrame(2, cancellationToken: this.GetCancellationTokenOnDestroy());
        // アニメーションが終わるまで
        await UniTask.WaitUntil(() =>
            {
                var result = figure_.CharaAnime.CurrentStateFinished;
                // Either the state reports finished or its normalized time passes 1.
                result |= figure_.CharaAnime.Ex.GetNormalizedTime(0) > 1;
                return result;
            }, 
            cancellationToken: this.GetCancellationTokenOnDestroy());

        await createEffect(G.EffectConfig.OnDeathDropItemEffect);
    }
    
    private void onEvent(EventCondType type)
    {
        // Walks backward so RemoveAt does not shift entries still to visit; entries matching the
        // event are destroyed, and those with a null object are only dropped.
        for (int i = effectCacheByEvent_.Count - 1; i >= 0; i--)
        {
            bool remove = effectCacheByEvent_[i].Item1 == null;
            if (isEffectCancelCondition(effectCacheByEvent_[i].Item2, type))
            {
                var effectObject = effectCacheByEvent_[i].Item1;
                effectCacheByEvent_.RemoveAt(i);
                destroyEffect(effectObject);
                continue;
            }

            if (remove)
            {
                effectCacheByEvent_.RemoveAt(i);
            }
        }

        // Cancelling a matching token stops a delay or load still pending for that preset.
        for (int i = effectCtsCacheByEvent_.Count - 1; i >= 0; i--)
        {
            if (isEffectCancelCondition(effectCtsCacheByEvent_[i].Item2, type))
            {
                effectCtsCacheByEvent_[i].Item1.Cancel();
                effectCtsCacheByEvent_.RemoveAt(i);
            }
        }
    }

    private bool isEffectCancelCondition(string id, EventCondType type)
    {
        // エフェクトプリセットにキャンセルが書かれているかを判定
        if (G.TryGetEffectPresetById(id, out var preset))
        {
            return preset.CancelCondition.Contains(type);
        }

        return false;
    }

    private void onAnimationFrameEvent(AnimationFrameEvent ev)
    {
        switch (ev.Event)
        {
            case AnimationFrameEvent.EventType.ActiveByEffect:
                createEffect(ev.Key).ForgetWithErrorHandling();
                break;
            case AnimationFrameEvent.EventType.InactiveByEffect:
                inactiveByCache(ev.Key);
                break;
        }
    }

    private async UniTask onEffectEvent(Command.EffectEventResponse res)
    {
        Profiler.BeginSample("CreateEffect");
        if (!string.IsNullOrEmpty(res.EffectPresetName))
        {
            log("onEffectEvent: " + res.EffectPresetName);
            // Creation is not awaited, so the removal below runs its own delay in parallel rather
            // than after creation ends.
            createEffect(res.EffectPresetName, res.DelayFrame).ForgetWithErrorHandling();
        }
        Profiler.EndSample();
        
        if (!string.IsNullOrEmpty(res.RemoveActiveEntryKey))
        {
            if (res.DelayFrame > 0)
            {
                await UniTask.DelayFrame(res.DelayFrame, PlayerLoopTiming.FixedUpdate);
            }
            Profiler.BeginSample("InactiveByCache");
            log("onEffectEvent: " + res.RemoveActiveEntryKey);
            inactiveByCache(res.RemoveActiveEntryKey);
            Profiler.EndSample();
        }
    }

    private void activeEffect(string effectPresetName)
    {
        if (string.IsNullOrEmpty(effectPresetName))
        {
            Logger.LogWarning($"activeEffect: preset name is not specified. ({gameObject.name})",
                channel: "AnimationEvent");
            return;
        }

        log($"[AnimationKeyEvent]activeEffect: {effectPresetName}.");
        createEffect(effectPresetName).ForgetWithErrorHandling();
    }

    private void inactiveEffect(string activeEntryKey)
    {
        log($"[AnimationKeyEvent]inactiveEffect: {activeEntryKey}.");
        inactiveByCache(activeEntryKey);
    }

    private async UniTask createEffect(string effectPresetName, int delayFrame = 0)
    {
        // プリセット取得
        var presetData = G.FindEffectPresetById(effectPresetName);
        // 使用可能なフィギュアタイプ
        if (presetData.UsableFigureType != FigureType.ALL
            && !figureData_.ContainsFigureType(presetData.UsableFigureType))
        {
            return;
        }

        int startFrame = GameMaster.Frame;
        stopwatch_.Reset();
        stopwatch_.Start();

        // エフェクトのクリエイト
        if (presetData.OnlyOne && effectRecord_.ContainsValue(presetData.Id))
        {
            log($"[OnlyOne] Create failed. EffectPresetId: {presetData.Id}");
            return;
        }

        // 遅延フレーム
        var cts = new CancellationTokenSource();
        if (delayFrame > 0)
        {
            await UniTask.DelayFrame(delayFrame, PlayerLoopTiming.FixedUpdate, cts.Token);
        }

        Profiler.BeginSample("BeforeLoadEffect");
        // Registering the token under both keys lets inactiveByCache cancel this request while the
        // asset is still loading.
        effectCtsCache_.Add(presetData.Id, cts);
        if (presetData.ValidActiveEntryKey)
        {
            effectCtsCache_.Add(presetData.ActiveEntryKey, cts);
        }
        if (presetData.ValidCancelCondition)
        {
            effectCtsCacheByEvent_.Add((cts, presetData.Id));
        }
        Profiler.EndSample();
        
        // ロード
        var effectObject = await Toybox.Instance.CreateEffect(presetData.EffectAssetsName, cts.Token);
        effectRecord_.Add(effectObject.GetInstanceID(), presetData.Id);
        globalEffectRecord_.Add(effectObject.GetInstanceID());

        Profiler.BeginSample("AfterLoadEffect");
        if (GameSetting.IsDebug && effectObject.TryGetComponent<BaseRangeSkill>(out var skill))
        {
            Logger.LogError($"Skill Component が付いています！{presetData.EffectAssetsName}", channel: "ActionSkillEffect");
        }

        // 破棄処理
        if (effectObject.TryGetComponent<SimpleAutoDestroyEffect>(out var autoDestroy))
        {
            // A self-destroying effect clears its record, so its OnlyOne preset can be created
            // again.
            autoDestroy.OnDestroy += removeRecord;
        }

        effectCache_.Add(presetData.Id, effectObject);
        if (presetData.ValidActiveEntryKey)
        {
            effectCache_.Add(presetData.ActiveEntryKey, effectObject);
        }
        if (presetData.ValidCancelCondition)
        {
            effectCacheByEvent_.Add((effectObject, presetData.Id));
        }
        Profiler.EndSample();
        

        Transform createTransform = null;
        // 指定部位検索
        if (presetData.PartsNames.Valid())
        {
            Profiler.BeginSample("[Process]SetPartsPosition");
            bool notFound = true;
            // Names are tried in order and the first found wins; a "None" reached before any match
            // aborts. Example: ["A", "None"] attaches to A when present, else destroys the effect
            // at None.
            foreach (var partName in presetData.PartsNames)
            {
                if (partName == "None")
                {
                    log($"Parts not found, abort. Id: {presetData.Id}, EffectObjectName: {effectObject.name}");
                    destroyEffect(effectObject);
                    return;
                }
                if (figure_.Avatar.TryGetParts(partName, out var partsPoint, false))
                {
                    createTransform = partsPoint;
                    notFound = false;
                    break;
                }
            }

            Profiler.EndSample();
            if (notFound)
            {
                Logger.LogError(
                    $"{figureData_.LogHeader} に {presetData.Id}({presetData.EffectAssetsName}) で PartsPoint {string.Join(", ", presetData.PartsNames)} が見つかりませんでした",
                    channel: "ActionSkillEffect");
                destroyEffect(effectObject);
                return;
            }
        }
        else
        {
            createTransform = transform;
        }

        if (createTransform == null)
        {
            destroyEffect(effectObject);
            throw new System.Exception($"CreateTransform is null.");
        }

        // 大きさの調整
        var scale = effectObject.transform.localScale * presetData.Scale;
        effectObject.transform.SetLocalScale(scale);

        // コンストレイントするかどうか
        if (presetData.UseAttach)
        {
            Profiler.BeginSample("[Process]UseAttach");
            // One source at full weight keeps the effect following the part; with OnGround only X
            // and Z follow, leaving height to ForceOnGround.
            var constraint = effectObject.AddComponentSingle<ParentConstraint>();
            constraint.constraintActive = true;
            var source = new ConstraintSource();
            source.sourceTransform = createTransform;
            source.weight = 1.0f;
            constraint.AddSource(source);
            if (presetData.OnGround)
            {
                constraint.translationAxis = Axis.X | Axis.Z;
            }
            Profiler.EndSample();
        }
        else
        {
            // Unattached effects copy the part's pose once and then stay in place.
            effectObject.transform.SetPositionAndRotation(createTransform.position, createTransform.rotation);
        }

        // 地面補正
        if (presetData.OnGround)
        {
            Profiler.BeginSample("[Process]OnGround");
            var forceOnGround = effectObject.AddComponentSingle<ForceOnGround>();
            forceOnGround.UpdateReferenceObject(createTransform.gameObject);
            forceOnGround.SetNeedUpdatePosition(presetData.UseAttach);
            Profiler.EndSample();
        }
        
        // Disable 通知
        if (effectObject.TryGetComponent<SkillEffectAnimator>(out var skillEffectAnim))
        {
            Profiler.BeginSample("[Process]SkillEffectAnimator");
            skillEffectAnim.SetupSubscribe(figureViewModel_.OnEvent);
            Profiler.EndSample();
        }

        // エフェクトごとの特殊処理
        Profiler.BeginSample("EffectSpecialProcess");
        // A mediator whose TryExecute fails gets the effect destroyed instead of shown.
        tryExecuteFigureEffectMediator(effectObject, out var toRemoveEffect);
        if (toRemoveEffect)
        {
            destroyEffect(effectObject);
            return;
        }
        
        Profiler.EndSample();

        // Activated last; each failure path after loading destroys the object instead of reaching
        // here.
        effectObject.SetActive(true);
        
        stopwatch_.Stop();
        var frame = GameMaster.Frame - startFrame;
        log($"\"{presetData.EffectAssetsName}\" has been created. takes {stopwatch_.ElapsedMilliseconds}ms ({frame}f)");
    }

    private void tryExecuteFigureEffectMediator(GameObject effectObject, out bool toRemoveEffect)
    {
        toRemoveEffect = false;

        if (!effectObject.TryGetComponent<FigureEffectMediator.FigureEffectMediator>(out var mediator))
        {
            return;
        }

        // Mediator の Execute が成功すると再生処理が行われ dispose したくなるため結果を渡す。
        toRemoveEffect = !mediator.TryExecute(figure_.Avatar.CharacterOperator);
        
        // エフェクトプレファブ内の対象となる任意のメッシュレンダーにフィギュアのマテリアルペインターをセット。
        mediator.TryAttachMeshToFigureMaterialPainter(figure_.GameObject, figure_.Avatar.MaterialPainter);
    }

	private bool tryGetSpecialCancelProcess(string activeEntryKey, out ActionSkillEffectCancelProcess process)
	{
		process = null;
		// process is always null, so this returns false and inactiveByCache runs no cancel
		// process.
		return process is not null;
	}

	private void inactiveByCache(string activeEntryKey)
	{
		log($"inactiveByEntryKey: {activeEntryKey}.");
		if (effectCache_.ContainsKey(activeEntryKey))
		{
			var hasProcess = tryGetSpecialCancelProcess(activeEntryKey, out var process);
			// ToArray snapshots the list because destroyEffect removes the object from every
			// effectCache_ list, this one included, during the loop.
			foreach (var effect in effectCache_[activeEntryKey].ToArray())
			{
				if (hasProcess)
				{
					process.Process(effect);
				}
				destroyEffect(effect);
			}

			effectCache_.Remove(activeEntryKey);
		}
		if (effectCtsCache_.ContainsKey(activeEntryKey))
		{
			// Cancels every token under the key, stopping loads or delays still pending for it.
			foreach (var cts in effectCtsCache_[activeEntryKey])
			{
				cts.Cancel();
			}
			effectCtsCache_.Remove(activeEntryKey);
		}
	}
	class ListValueDictionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
	{
		/// <summary>
		/// Hides Dictionary.Add: an existing key gets the value appended instead of throwing, and
		/// duplicates are kept.
		/// </summary>
		new public void Add(TKey key, TValue value)
		{
			if (ContainsKey(key))
			{
				this[key].Add(value);
			}
			else
			{
				this[key] = new List<TValue>() { value };
			}
		}
	}

	private void removeRecord(GameObject effectObject)
    {
        effectRecord_.Remove(effectObject.GetInstanceID());
        globalEffectRecord_.Remove(effectObject.GetInstanceID());
    }

    private void removeFromCache(GameObject effectObject)
    {
        // Emptied lists stay under their keys, and the token caches are left untouched.
        foreach (var list in effectCache_.Values)
        {
            list.Remove(effectObject);
        }
        effectCacheByEvent_.RemoveAll(e => e.Item1 == effectObject);
    }

    private void destroyEffect(GameObject effectObject)
    {
        // Unity's == null also matches destroyed objects, which are skipped.
        if (effectObject == null)
            return;

        log("destroyEffect: " + effectObject.name);

        // Unregistering first means the OnlyOne check and caches stop referring to the object
        // before it is disposed.
        removeRecord(effectObject);
        removeFromCache(effectObject);
        
        // スキルエフェクトアニメーターのコンポーネントがついていたら
        if (effectObject.TryGetComponent<SkillEffectAnimator>(out var skillEffect))
        {
            // 破棄
            skillEffect.Destroy();
        }
        else
        {
            // そのまま返却
            Toybox.Release(effectObject);
        }
    }

    [UnityEngine.ContextMenu("テスト用Uiを表示")]
    private void showTestUi()
    {
        // Shows the test buttons and the preset name field, whose ShowIf attributes read this
        // flag.
        showTestUi_ = true;
    }

    #region テストコード

    [NaughtyAttributes.Button("エフェクト生成"), NaughtyAttributes.ShowIf("showTestUi_")]
    private void debugCreate()
    {
        createEffect(presetName_).Forget();
    }

    [NaughtyAttributes.Button("感電状態"), NaughtyAttributes.ShowIf("showTestUi_")]
    private void thunderStatus()
    {
        var objId = gameObject.GetId();
        GameMaster.GameDebug.AddStatus(objId, "ElectricShock");
    }

	#endregion

	#region Log

	private void log(string text)
	{
		Profiler.BeginSample("Log");
		// Every message gets the figure's log header and the ActionSkillEffect channel.
		Logger.Log($"{figureData_.LogHeader} {text}", channel: "ActionSkillEffect");
		Profiler.EndSample();
	}

	#endregion
}
