using UnityEngine;
using TELSALIA;
using NaughtyAttributes;

/// <summary>
/// パーティクルの衝突地点にエフェクトを発行できるようにするためのスクリプト
/// </summary>
public class ParticleCollisionEffect : MonoBehaviour
{
    // パーティクルシステム
    private ParticleSystem particleSystem_;

    /// <summary>
    /// 発行するエフェクト名
    /// </summary>
    [ReadOnly] [SerializeField] private string effectName_;

    /// <summary>
    /// 生成されるスケール。
    /// 生成するエフェクトがこのパーティクルのスケールに影響されることを知っておく。
    /// </summary>
    private float scale_;

    /// <summary>
    /// 生成するエフェクトのスケール値を外部から設定する
    /// </summary>
    /// <param name="scale"></param>
    public void SetScale(float scale) => scale_ = scale;

    // Start is called before the first frame update
    void Start()
    {
        // Expects a ParticleSystem on the same object; Update fails without one.
        particleSystem_ = GetComponent<ParticleSystem>();
    }
    // Update is called once per frame
    void Update()
    {
        // The buffer is reallocated every frame at full maxParticles capacity.
        var particleArray = new ParticleSystem.Particle[particleSystem_.main.maxParticles];

        // パーティクルの数を取得
        var numParticlesAlive = particleSystem_.GetParticles(particleArray);

        // Every live particle spawns a ground effect every frame, not just on collision.
        for (var i = 0; i < numParticlesAlive; i++)
        {
            var particle = particleArray[i];

            // ローカル座標をワールド座標に変換
            var position = this.transform.TransformPoint(particle.position);
            // 速度はベクトルとして変換する（位置のオフセットは含めない）
            var velocity = this.transform.TransformVector(particle.velocity);

            // エフェクト再生
            EffectSystem.Instance.PlayParticleGround(effectName_, position, velocity, scale_);
        }
    }
}
