/*
 * Generic camera action component whose virtual state-machine methods have default bodies that
 * only log a "not override" message under the CameraAction tag, so a subclass implements only the
 * steps it needs. CameraState and CameraNextState hold the current and pending state. isInited_
 * has a protected setter, so subclasses mark their own setup as done.
 */
using UnityEngine;

/// <summary>
/// カメラ制御する際の汎用クラス。
/// 処理内容でStateMachine等で差し替えて利用する処理を記述する。
/// </summary>
/// <param name="T">カメラステートタイプ</param>
[SerializeField]
public class CameraActionBase<T> : MonoBehaviour, ICameraStateMachine<T>
{
    ///<summary>カメラ状態</summary>
    [field: SerializeField]
    public T CameraState { get; set; }

    /// <summary>カメラ状態を遷移するときの次状態</summary>
    [field: SerializeField]
    public T CameraNextState { get; protected set; }

    /// <summary>初期済フラグ</summary>
    public bool isInited_ { get; protected set; }

    /// <summary>
    /// 初期処理
    /// </summary>
    /// <param name="playerCamera">プレイヤーカメラ</param>
    public virtual void Init(PlayerCamera playerCamera)
    {
        Logger.Log("Function \"Init\" is not override.", "CameraAction");
    }
    
    /// <summary>
    /// カメラステートを変更する場合の実処理
    /// </summary>
    /// <param name="newState">カメラステート</param>
    public virtual void StateChange(T newState)
    {
        Logger.Log("Function \"StateChange(T1)\" is not override.", "CameraAction");
    }

    /// <summary>
    /// カメラステートを変更する場合の実処理
    /// </summary>
    /// <param name="newState">カメラステート</param>
    /// <param name="nextState">変更後の次のカメラステート</param>
    public virtual void StateChange(T newState, T nextState)
    {
        Logger.Log("Function \"StateChange(T1, T2)\" is not override.", "CameraAction");
    }

    /// <summary>
    /// 現状態に沿ってFrame更新の処理
    /// </summary>
    public virtual void UpdateState()
    {
        Logger.Log("Function \"UpdateState\" is not override.", "CameraAction");
    }

    /// <summary>
    /// updateState完了後に実行する処理
    /// </summary>
    public virtual void PostUpdate()
    {
        Logger.Log("Function \"postUpdate\" is not override.", "CameraAction");
    }

    /// <summary>
    /// 入力ボタン等から
    /// カメラステートの変更をするかどうか判断する
    /// </summary>
    /// <returns>state変更する場合 true</returns>
    public virtual bool CoreCameraAction()
    {
        Logger.Log("Function \"coreCameraAction\" is not override.", "CameraAction");
        // The default answers that no state change is needed, so an action that does not override
        // this never asks for a transition.
        return false;
    }
    
    /// <summary>
    /// Does nothing, and because it is non-virtual, subclasses can only hide it, not override it.
    /// </summary>
    public void MapObjectCallingBlocker() { }
}
