using UnityEngine;
using TELSALIA;
using NaughtyAttributes;

/// <summary>
/// デカールを指定時間経過後に消去する
/// </summary>
public class DecalFadeDestroyEffect : MonoBehaviour
{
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
    /// フェードを制御するカーブ
    /// </summary>
    [SerializeField] private AnimationCurve fadeCurve;

    /// <summary>
    /// ロックローテーション
    /// トリガー系はTrue、範囲デカールはFalseでおｋ
    /// </summary>
    [SerializeField] private bool lockRotate = false;

    /// <summary>
    /// デカールプロジェクタ
    /// </summary>
    private UnityEngine.Rendering.Universal.DecalProjector decalProjector_;

    /// <summary>
    /// 現在のフェードアウト値
    /// </summary>
    [ReadOnly][SerializeField] private float nowFadeValue_ = 0f;

    /// <summary>
    /// マテリアルはデカールプロジェクタが所持してるマテリアルのインスタンスである
    /// URPのデカールシェーダーを変更していないマテリアルでないと死ぬ
    /// </summary>
    private Material myMaterial_;

    /// <summary>
    /// Fades a URP decal over time and removes the object once destroyTime has passed.
    /// </summary>
    private void Start()
    {
        decalProjector_ = GetComponentInChildren<UnityEngine.Rendering.Universal.DecalProjector>();

        // Without a projector there is nothing to fade, so the object is simply destroyed after
        // destroyTime.
        if (decalProjector_ == null)
        {
            Destroy(gameObject, destroyTime);
            return;
        }

        // A copy of the projector's material keeps edits off the shared asset; its properties
        // start from the original material's values.
        myMaterial_ = new Material(decalProjector_.material);
        this.decalProjector_.material = myMaterial_;

        if (lockRotate)
        {
            gameObject.transform.rotation = Quaternion.identity;
        }
    }

    private void Update()
    {
        if (decalProjector_ == null)
        {
            return;
        }

        timeCounter_ += Time.deltaTime;

        // destroyTime of 0 means the decal lives until destroyed elsewhere.
        if (destroyTime < timeCounter_ && destroyTime != 0f)
        {
            Destroy(gameObject);
            return;
        }

        // The curve is evaluated in seconds since Start, so its time axis should span destroyTime.
        nowFadeValue_ = fadeCurve.Evaluate(timeCounter_);

        decalProjector_.fadeFactor = nowFadeValue_;

        float thresholdValue = 1f;
        // Reveal ramps linearly: with showAllTime 0.5, at 0.25s the threshold is 0.5; afterwards
        // it stays 1. showAllTime 0 skips the ramp.
        if (showAllTime != 0f && timeCounter_ < showAllTime)
        {
            thresholdValue = timeCounter_ / showAllTime;
        }
        this.myMaterial_.SetFloat("_Threshold", thresholdValue);
    }
}
