using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// 一定フレーム後にイベントを途中受け取れるインターフェース
/// </summary>
public interface IRepeatableUiInputAction : IUiInputAction
{
    /// <summary>
    /// 次のイベントを受け取るまで必要なフレーム数
    /// </summary>
    /// <value></value>
    int RepeatIntervalFrame { get; }
    /// <summary>
    /// 本体のゲームオブジェクトの参照
    /// </summary>
    /// <value></value>
    GameObject Self { get; }
}
