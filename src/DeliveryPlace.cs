/*
 * A placement area that counts figures entering its collider and optionally shows a cached effect
 * at each counted figure's position. Awake attaches a FigureSensingObserver to the collider object
 * and wires onAction and onReset to it. onAction records figure ids up to MaxCount. onReset saves
 * the count as game progression, hides effects for figures not recorded since the last reset, and
 * clears the set. Figures leaving the world have their cached effect released.
 */
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// ユダのアミュレット納品台
/// </summary>
public class DeliveryPlace : MonoBehaviour
{
    /// <summary>
    /// 判定を行うエフェクトトリガーのコライダー
    /// </summary>
    [Header("判定を行うためのコライダー")]
    public Collider PlaceAreaCollider;

    /// <summary>
    /// 判定を行うスコープパターンのID
    /// </summary>
    [Header("判定を行うためのスコープパターン")]
    public string ScopePatternId;

    /// <summary>
    /// 配置位置に表示するエフェクト名
    /// </summary>
    [Header("配置位置に表示するエフェクト")]
    public string EffectName = "";

    /// <summary>
    /// 有効になる実績キー
    /// </summary>
    [Header("有効になる実績キー")]
    public string AchievementKey;

    /// <summary>
    /// 配置可能な最大数
    /// </summary>
    [Header("配置可能な最大数")]
    public int MaxCount;

    /// <summary>
    /// 作成エフェクトに関するデータ
    /// </summary>
    [Serializable]
    public struct EffectData
    {
        [Header("エフェクトサイズ")]
        public float Size;
    }

    /// <summary>
    /// The Inspector shows this field only when EffectName is non-empty.
    /// </summary>
    [ShowIf(nameof(useEffect))]
    public EffectData CreateEffectData;

    // エフェクトを使用するか
    private bool useEffect => !EffectName.IsNullOrEmpty();

    /// <summary>
    /// 配置したメンバーの ID
    /// </summary>
    private HashSet<int> figureIds_ = new HashSet<int>();

    /// <summary>
    /// 作成したエフェクトのキャッシュ
    /// </summary>
    private Dictionary<int, GameObject> effectCache_ = new Dictionary<int, GameObject>();

    private void Awake()
    {
        var observer = PlaceAreaCollider.gameObject.AddComponentSingle<FigureSensingObserver>();
        observer.ScopePatternId(ScopePatternId);
        observer.OnAction = onAction;
        observer.OnReset = onReset;

		// The subscription ends when this GameObject is destroyed.
		GameMaster.FigureAll.OnLeaveFromWorld
            .Subscribe(onLeaveFromWorld)
            .AddTo(gameObject);
	}

	/// <summary>
	/// フィールドからのリーブを受信した際の処理
	/// </summary>
	void onLeaveFromWorld(LeaveFromWorldResponse res)
	{
        // The figure's effect goes with its cache entry. figureIds_ is left unchanged.
        if(effectCache_.Remove(res.FigureId, out var effect))
        {
            Toybox.Release(effect);
        }
	}

	/// <summary>
	/// 判定内に踏み入れた際の処理
	/// </summary>
	private void onAction(IReadOnlyFigure figure)
    {
        // 作成可能数を超過していない場合
        if(MaxCount <= 0 || figureIds_.Count < MaxCount)
        {
            figureIds_.Add(figure.FigureId);

            // エフェクトを生成
            if(useEffect)
            {
                createEffect(figure.FigureId, figure.Transform.position).Forget();
            }
        }
    }

    /// <summary>
    /// エフェクトを生成する
    /// </summary>
    private async UniTask createEffect(int figureId, Vector3 pos)
    {
        // すでに生成されている場合
        if(effectCache_.TryGetValue(figureId,out var cacheObj))
        {
            // A cached effect is reused: it is moved to the figure and shown again, not recreated.
            cacheObj.transform.position = pos;
            cacheObj.SetActiveEx(true);

        }
        else
        {
            // エフェクトを生成
            var effect = await Toybox.Instance.CreateEffect(EffectName, this.GetCancellationTokenOnDestroy());
            effect.transform.position = pos;

            // A Size of zero or less keeps the prefab's own scale.
            if(CreateEffectData.Size > 0)
            {
                effect.transform.localScale = Vector3.one * CreateEffectData.Size;
            }

            effectCache_.Add(figureId, effect);
        }
    }

    /// <summary>
    /// リセット時の処理
    /// </summary>
    private void onReset()
    {
        // ゲームの進捗を保存する
        Home.Instance.SetGameProgression(AchievementKey, figureIds_.Count);

        // 配置されていないメンバーのエフェクトを非表示にする
        foreach(var e in effectCache_)
        {
            // Only figures recorded since the last reset keep their effect visible; the others are
            // hidden but stay cached.
            if(!figureIds_.Contains(e.Key))
            {
                e.Value.SetActiveEx(false);
            }
        }

        // The set is cleared after the count is saved, so the next period counts from zero.
        figureIds_.Clear();
    }
}
