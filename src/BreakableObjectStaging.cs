using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 壊せるオブジェクトの演出
/// </summary>
public abstract class BreakableObjectStaging : MonoBehaviour
{
    /// <summary>
    /// 状態を初期化する際に行う処理
    /// </summary>
    public abstract void InitBeforeProcess(Vector3 contactPosition, Vector3 forceDirection, BreakableObject.BrokenType brokenType);

    /// <summary>
    /// 状態にから対応する演出を直接（同期）処理
    /// </summary>
    public abstract void Process();

    /// <summary>
    /// 状態にから対応する演出を非同期処理
    /// </summary>
    public virtual async UniTask AsyncProcess()
    {
        // By default this does nothing and completes at once. Override it for staging that must be
        // awaited.
        await UniTask.CompletedTask;
    } 
}
