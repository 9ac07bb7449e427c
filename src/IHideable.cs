/// <summary>
/// The interface to be added to any material that will disappear when the character is behind it
/// キャラの背後にいると「消える」～「Opacityが0になる」素材用のインターフェイス
/// </summary>
public interface IHideable
{
    /// <summary>
    /// When the player enters the FOV, hide this object.
    /// プレイヤーがFOV内に入った場合は、このオブジェクトを非表示にする
    /// </summary>
    void OnFOVEnter();

    /// <summary>
    /// Shows the object when the player exits the FOV.
    /// プレイヤーがFOV外に出たときは、オブジェクトを表示して戻す。
    /// </summary>
    void OnFOVLeave();
}
