/*
 * Removes an effect object after a lifetime that is fixed again on every enable: either
 * DestroyAfterSeconds or an estimate from the child particle systems. Update starts the async
 * teardown once Time.time passes the end time. Teardown sets IsRequestDestroy, raises OnDestroy,
 * optionally waits on an Animator state, then calls DestroyMethod, which Start sets to
 * Toybox.Release when nothing was assigned. IsRequestDestroy keeps teardown from starting twice
 * while it is waiting.
 */
using System;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using RenriRia;
using UnityEngine;

/// <summary>
/// 一定時間で自動消滅する。
/// </summary>
public class SimpleAutoDestroyEffect : MonoBehaviour
{
    /// <summary>
    /// 削除されるカウントを検知したときに呼ばれる。
    /// </summary>
    public event Action<GameObject> OnDestroy;

    /// <summary>
    /// オブジェクトの削除リクエストがある場合のみ処理を行う readonly property
    /// </summary>
    /// <value></value>
    public bool IsRequestDestroy { get; private set; }

    /// <summary>
    /// デストロイ実行時に呼ばれる。指定がない場合はPoolに返却する
    /// </summary>
    public Action<GameObject> DestroyMethod;

    /// <summary>
    /// 削除するときに再生するアニメーション。（Animatorがついているパーティクルにのみ設定可能）
    /// </summary>
    [Label("削除する時に再生するアニメーションステート")]
    public string AnimatorStateOnDestory;

    /// <summary>
    /// 一定時間後にデストロイする
    /// </summary>
    [Label("一定時間で削除(パーティクル無視)")]
    public bool UseDestroyAfterSeconds = false;

    /// <summary>
    /// 生存時間秒
    /// </summary>
    [Label("生存時間")]
    [EnableIf(nameof(UseDestroyAfterSeconds))]
    public float DestroyAfterSeconds = 0;

    /// <summary>
    /// An absolute Time.time value; enabling at 10.0 with a 2.5 s lifetime gives 12.5.
    /// </summary>
    private float endTime_;

    private PoolBehaviour poolBehaviour_;

    // Start is called before the first frame update
    void Start()
    {
        // A handler assigned before Start is kept; if none was assigned, the default is set once
        // here.
        if (DestroyMethod == null)
        {
            // Default disposal returns the object through Toybox.Release; a handler assigned
            // before Start is kept.
            this.DestroyMethod = Toybox.Release;
        }
    }

    private void OnEnable()
    {
        // When UseDestroyAfterSeconds is false, the particle estimate is computed anew on each
        // enable.
        float destroyAfter = this.UseDestroyAfterSeconds 
            ? this.DestroyAfterSeconds 
            : getMaxParticleDuration;

        endTime_ = Time.time + destroyAfter;
        this.IsRequestDestroy = false;
        // After an enable with UseDestroyAfterSeconds false, this field holds the estimate rather
        // than the Inspector value; it is read again only when the flag is true.
        this.DestroyAfterSeconds = destroyAfter; // 最終的に実行された時間を保持し、EffectSetから再生位置の調整をできるようにしたい。
    }

    // Update is called once per frame
    void Update()
    {
        // IsRequestDestroy stays true until the next OnEnable, so each enable starts teardown at
        // most once, even while the animation is still being awaited.
        if (!this.IsRequestDestroy && Time.time > endTime_)
        {
            doDestroy().Forget();
        }
    }

    /// <summary>
    /// パーティクルの持続時間を取得する
    /// </summary>
    /// <value></value>
    private float getMaxParticleDuration
    {
        get
        {
            // Starting at 0 means an object with no particle systems gets a lifetime of 0 and
            // starts teardown on its first frame.
            float max = 0;

            // The default overload skips inactive children, so their durations do not count.
            foreach (var effect in transform.GetComponentsInChildren<ParticleSystem>())
            {
                var maxDuration = effect.main.duration;

                if (effect.subEmitters.enabled)
                {
                    for (var i = 0; i < effect.subEmitters.subEmittersCount; i++)
                    {
                        var subEmitter = effect.subEmitters.GetSubEmitterSystem(i);
                        if (subEmitter != null)
                        {
                            // Birth sub-emitters raise the total only to their own duration, while
                            // other types add theirs. For example, a 2 s main system with a Death
                            // sub of 1 s and a Birth sub of 3 s gives 2+1=3, then max(3,3)=3.
                            var subEmitterType = effect.subEmitters.GetSubEmitterType(i);
                            switch (subEmitterType)
                            {
                                case ParticleSystemSubEmitterType.Birth:
                                    break;
                                default:
                                    maxDuration += subEmitter.main.duration;
                                    continue;
                            }
                            maxDuration = Mathf.Max(maxDuration, subEmitter.main.duration);
                        }
                    }
                }

                // Keeps the largest value across all systems found.
                max = Mathf.Max(max, effect.main.duration, maxDuration);
            }

            return max;
        }
    }

    private async UniTaskVoid doDestroy()
    {
        this.IsRequestDestroy = true;

        // Listeners run before the animation and DestroyMethod, while the object is still active.
        this.OnDestroy?.Invoke(gameObject);

        if (!string.IsNullOrEmpty(AnimatorStateOnDestory))
        {
            if (this.TryGetComponent<Animator>(out var animator))
            {
                // The token is tied to this component's destruction, so destroying the object
                // cancels the wait.
                await animator.TryPlayAsync(AnimatorStateOnDestory, this.GetCancellationTokenOnDestroy(), 0);
            }
            else
            {
                Logger.LogWarning("[SimpleAutoDestroyEffect] 削除する直前再生したいアニメーションが見つかりません: " + AnimatorStateOnDestory + "。");
            }
        }

        // Runs after any animation wait completes; this is where the object is actually returned
        // or destroyed.
        this.DestroyMethod.Invoke(gameObject);
    }
}
