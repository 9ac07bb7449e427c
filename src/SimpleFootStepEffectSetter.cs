using UnityEngine;

/// <summary>
/// 地形タグで出力される足音を変更する。
/// </summary>
[RequireComponent(typeof(Collider))]
public class SimpleFootStepEffectSetter : MonoBehaviour
{
    /// <summary>
    /// 何に変更するか。足音リソースを見る
    /// </summary>
    public string ReplaceEffect;

    /// <summary>
    /// エフェクト名を返す。
    /// </summary>
    /// <returns></returns>
    public string GetEffectName()
    {
        // Returns the footstep effect name to use on this terrain; null or empty if unset.
        return ReplaceEffect;
    }
}
