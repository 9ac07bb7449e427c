/*
 * Fades a decal drawn by an EasyDecal child by writing two curve values into every material of its
 * renderer on each frame: disappearCurve drives the alpha of the base color, and fadeCurve drives
 * a float property whose name is set in the Inspector. OnEnable finds the decal, resolves the
 * property ID and resets the timer, so a reused instance replays from the start. Once the timer
 * passes destroyTime, the object either goes back to EffectPool through its IPoolable Release or
 * is destroyed, depending on CanPool. Release runs Clean first, which restores the scale recorded
 * in Awake and deactivates the object.
 */
using ch.sycoforge.Decal;
using TELSALIA;
using UnityEngine;
using NaughtyAttributes;

/// <summary>
/// デカールプロジェクタの描画物をシェーダー制御で消す。
/// EasyDecalシェーダー専用。
/// </summary>
public class EasyDecalShaderController : MonoBehaviour, RenriRia.IPoolable
{
    // シェーダー部分
    // ベースカラーキーのプロパティID
    private readonly int controlFadeValueKey_ = Shader.PropertyToID("_BaseColor");
    // ベースカラー値
    private Color defaultBaseColor_ = Color.white;
    // フェードアウトに制御する値のキー
    [SerializeField]
    private string controlFloatShaderValue;
    // ShaderPropertyID
    private int controlFloatShaderValueKey_;

    /// <summary>
    /// 消えるまでの時間
    /// </summary>
    [SerializeField] private float destroyTime = 1f;

    /// <summary>
    /// 現存時間
    /// </summary>
    [ReadOnly][SerializeField] private float timeCounter_ = 0f;

    /// <summary>
    /// すべて表示されるまでの時間
    /// </summary>
    [SerializeField] private float showAllTime = 0f;

    /// <summary>
    /// 操作するシェーダー値のカーブ　0.0f - 1.0f
    /// 0 : 消える
    /// 1 : 完全に表示
    /// </summary>
    [SerializeField] private AnimationCurve fadeCurve;

    /// <summary>
    /// 完全に消えるまでのアニメーション
    /// </summary>
    [SerializeField] private AnimationCurve disappearCurve;


    /// <summary>
    /// ロックローテーション
    /// トリガー系はTrue、範囲デカールはFalseでおｋ
    /// </summary>
    [SerializeField] private bool lockRotate = false;


    /// <summary>
    /// デカールプロジェクタ
    /// </summary>
    private EasyDecal easyDecal;


    /// <summary>
    /// 現在のフェードアウト値
    /// </summary>
    [ReadOnly][SerializeField] private float nowFadeValue_ = 0f;
    /// <summary>
    /// 現在の見えなくなるまでの値
    /// </summary>
    [ReadOnly][SerializeField] private float nowDisappearValue_ = 0f;

    /// <summary>
    /// Recorded once in Awake; Clean writes it back so an instance scaled while in use returns to
    /// the pool at this size.
    /// </summary>
    private Vector3 defaultScale_;

    /// <summary>
    /// Chooses what happens on expiry in Update: true hands the object to EffectPool through
    /// Release, false destroys the GameObject.
    /// </summary>
    public bool CanPool { get; set; }

    private void Awake()
    {
        defaultScale_ = transform.localScale;
    }

    /// <summary>
    /// オブジェクトの初期化。
    /// ここで親プレファブが再利用した際に処理がすぐに始まってしまい、制御できなくなるのを防ぐ。
    /// </summary>
    private void OnEnable()
    {
        // Passing true also finds a decal child that is currently inactive; the lookup repeats on
        // every enable.
        easyDecal = GetComponentInChildren<EasyDecal>(true);

        // With no decal or no property name there is nothing to animate, so the object is released
        // at once whatever CanPool says; Release deactivates it, so Update does not run.
        if (easyDecal == null || string.IsNullOrEmpty(controlFloatShaderValue))
        {
            ((RenriRia.IPoolable)this).Release();
            return;
        }

        // Resolved on every enable, so a property name changed while the object sat in the pool
        // takes effect on reuse.
        controlFloatShaderValueKey_ = Shader.PropertyToID(controlFloatShaderValue);
        timeCounter_ = 0f;

        // Overwrites any world rotation set by whoever spawned or reused the object, on every
        // enable.
        if (lockRotate)
        {
            gameObject.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// timeCounter_ is reset in OnEnable, so a reused instance starts its count from zero.
    /// </summary>
    private void Update()
    {
        if (easyDecal == null)
        {
            return;
        }

        timeCounter_ += Time.deltaTime;

        // A destroyTime of 0 turns expiry off. With destroyTime 1 and frames of 0.4 s, the counter
        // goes 0.4, 0.8, 1.2 and expiry happens on the third frame, before that frame's values are
        // written.
        if (destroyTime < timeCounter_ && destroyTime != 0f)
        {
            if (CanPool)
            {
                ((RenriRia.IPoolable)this).Release();
            }
            else
            {
                Destroy(gameObject);
            }
            return;
        }
        nowFadeValue_ = fadeCurve.Evaluate(timeCounter_);
        nowDisappearValue_ = disappearCurve.Evaluate(timeCounter_);
        // Only the alpha changes, so the RGB stays white; a disappearCurve value of 0.3 gives (1,
        // 1, 1, 0.3).
        defaultBaseColor_.a = nowDisappearValue_;

        // BaseColor制御
        for (int index = 0; index < this.easyDecal.DecalRenderer.materials.Length; ++index)
        {
            // Slots for which IsNull reports true are skipped; the remaining materials each
            // receive both values.
            if (easyDecal.DecalRenderer.materials[index].IsNull())
            {
                continue;
            }

            easyDecal.DecalRenderer.materials[index].SetColor(controlFadeValueKey_, defaultBaseColor_);
            easyDecal.DecalRenderer.materials[index].SetFloat(controlFloatShaderValueKey_, nowFadeValue_);
        }
    }

    /// <summary>
    /// Clean runs before the hand-off, so the pool receives the object already inactive and at its
    /// Awake scale.
    /// </summary>
    void RenriRia.IPoolable.Release()
    {
        ((RenriRia.IPoolable)this).Clean();
        EffectPool.Release(this);
    }

    void RenriRia.IPoolable.Clean()
    {
        this.transform.localScale = defaultScale_;
        this.gameObject.SetActive(false);
    }
}
