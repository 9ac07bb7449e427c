using System;
using Command;
using Game;
using UniRx;

/// <summary>
///     カメラ変更を管理するクラス
/// </summary>
public class CameraManager : BaseViewModel
{
    #region Subject

    private Subject<IReadOnlyQuabetroVector3> setPositionSubject_ = new Subject<IReadOnlyQuabetroVector3>();
    private Subject<CameraInfo.CameraMode> changeModeSubject_ = new Subject<CameraInfo.CameraMode>();
    private Subject<CameraInfo.CameraAction> instantActionSubject_ = new Subject<CameraInfo.CameraAction>();

    #endregion Subject

    #region IObservable

    /// <summary>
    ///    カメラを揺らすリクエスト
    /// </summary>
    public IObservable<CameraShakeResponse> OnShake => getResponseObservable<CameraShakeResponse>();
    /// <summary>
    ///     カメラの映すフィギュアを変更するリクエスト
    /// </summary>
    public IObservable<CameraFocusResponse> OnFocus => getResponseObservable<CameraFocusResponse>();
    /// <summary>
    ///    カメラの座標を変更するリクエスト
    /// </summary>
    public IObservable<IReadOnlyQuabetroVector3> OnSetPosition => setPositionSubject_;
    /// <summary>
    ///     カメラモードが変更された通知
    /// </summary>
    public IObservable<CameraInfo.CameraMode> OnChangeMode => changeModeSubject_;
    /// <summary>
    ///    カメラの動作を即時実行するリクエスト
    /// </summary>
    public IObservable<CameraInfo.CameraAction> OnInstantAction => instantActionSubject_;

    #endregion IObservable

    /// <summary>
    /// カメラ情報
    /// </summary>
    public IReadOnlyCameraInfo Info => Field.Instance.Camera;

    #region Property

    /// <summary>
    ///     カメラの向きを変化させる
    /// </summary>
    /// <param name="value">加算値</param>
    public void UpdateRotation(float value) => Field.Instance.Camera.UpdateRotation(value);

    /// <summary>
    ///     カメラの見る方向を右に傾ける
    /// </summary>
    /// <param name="multiplier">倍率(通常１フレーム１)</param>
    public void RightRotation(float multiplier) => Field.Instance.Camera.RightRotation(multiplier);

    /// <summary>
    ///     カメラの見る方向を左に傾ける
    /// </summary>
    /// <param name="multiplier"></param>
    public void LeftRotation(float multiplier) => Field.Instance.Camera.LeftRotation(multiplier);

    /// <summary>
    ///     カメラの方向を固定する
    /// </summary>
    /// <param name="value"></param>
    public void FixedRotation(float value) => Field.Instance.Camera.FixedRotation(value);

    /// <summary>
    ///     次の回転角度に設定する
    /// </summary>
    public void NextStepRotation() => Field.Instance.Camera.NextStepRotation();

    /// <summary>
    ///     前の回転角度に設定する
    /// </summary>
    public void BeforeStepRotation() => Field.Instance.Camera.BeforeStepRotation();

    /// <summary>
    ///    回転方向を反転する
    /// </summary>
    public void RotationReversal() => Field.Instance.Camera.RotationReversal();

    /// <summary>
    ///     カメラの回転方向を固定する
    /// </summary>
    public void RotationLock() => Field.Instance.Camera.RotationLock();

    /// <summary>
    ///     カメラの回転方向を解除する
    /// </summary>
    public void RotationUnlock() => Field.Instance.Camera.RotationUnlock();

    /// <summary>
    ///     カメラの速度を変更する
    /// </summary>
    /// <param name="x">X速度</param>
    /// <param name="y">Y速度</param>
    public void UpdateVelocity(float x, float y)
    {
        // While the player figure is moving, velocity input is ignored entirely, including any
        // mode change.
        if (Quabetro.Middleware.GameMaster.Player.Figure.IsMoving) return;
        // Zero input while observing returns the camera to player mode; any nonzero input switches
        // to observation mode before the velocity is applied.
        if (Field.Instance.Camera.IsObservation && x == 0 && y == 0)
        {
            ChangeMode(CameraInfo.CameraMode.Player);
        }
        else if (x != 0 || y != 0)
        {
            ChangeMode(CameraInfo.CameraMode.Observation);
        }
        Field.Instance.Camera.UpdateVelocity(x, y);
    }

    #endregion Property

    #region Event

    /// <summary>
    ///     カメラを揺らすリクエストを送信する
    /// </summary>
    /// <param name="activeFrame">揺らしている時間</param>
    /// <param name="shakePower">揺れ幅</param>
    public void Shake(int activeFrame, float shakePower)
    {
        // Shake and focus travel through the shared response stream, unlike position, mode and
        // action, which use local subjects.
        var shakeRes = new CameraShakeResponse()
        {
            DurationFrame = activeFrame,
            ShakePower = shakePower,
        };
        send(shakeRes);
    }

    /// <summary>
    ///     カメラの映すフィギュアを変更するリクエストを送信する
    /// </summary>
    /// <param name="activeFrame">映す時間</param>
    /// <param name="delayFrame">映すまでにかかる時間</param>
    public void Focus(int focusFigureId, int activeFrame, int delayFrame)
    {
        var focusRes = new CameraFocusResponse()
        {
            FocusFigureId = focusFigureId,
            DurationFrame = activeFrame,
            DelayFrame = delayFrame,
        };
        send(focusRes);
    }

    /// <summary>
    ///    カメラの座標を変更するリクエストを送信する
    /// </summary>
    /// <param name="pos">座標</param>
    public void SetPosition(IReadOnlyQuabetroVector3 pos)
    {
        setPositionSubject_.OnNext(pos);
    }

    /// <summary>
    ///     モード変更を無効にする
    /// </summary>
    public void ModeChangeLock() => Field.Instance.Camera.ModeChangeLock();

    /// <summary>
    ///     モード変更の無効を解除する
    /// </summary>
    public void ModeChangeUnlock() => Field.Instance.Camera.ModeChangeUnlock();

    /// <summary>
    ///     カメラモードを変更する
    /// </summary>
    /// <param name="mode">カメラモード</param>
    public void ChangeMode(CameraInfo.CameraMode mode)
    {
        // Listeners hear about a mode change only when the camera accepts it, so rejected changes
        // raise no event.
        if (Field.Instance.Camera.ChangeMode(mode))
        {
            changeModeSubject_.OnNext(mode);
        }
    }

    /// <summary>
    ///     カメラモードを追加する
    /// </summary>
    /// <param name="mode">カメラモード</param>
    public void AddMode(CameraInfo.CameraMode mode)
    {
        // As with ChangeMode, the added mode is published only when the camera reports success.
        if (Field.Instance.Camera.AddMode(mode))
        {
            changeModeSubject_.OnNext(mode);
        }
    }

    /// <summary>
    ///     カメラモードを削除する
    /// </summary>
    /// <param name="mode">カメラモード</param>
    public void RemoveMode(CameraInfo.CameraMode mode)
    {
        // The removed mode itself is what gets published, so listeners receive the mode that was
        // taken away.
        if (Field.Instance.Camera.RemoveMode(mode))
        {
            changeModeSubject_.OnNext(mode);
        }
    }

    /// <summary>
    ///    カメラアクションを実行する
    /// </summary>
    /// <param name="action">カメラアクション</param>
    public void InstantAction(CameraInfo.CameraAction action)
    {
        // Fired directly, with no check against the camera state.
        instantActionSubject_.OnNext(action);
    }

    #endregion Event
}
