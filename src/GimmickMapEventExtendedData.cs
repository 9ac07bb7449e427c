/*
 * Serializable pair of a map event type and a UnityEvent that other actions can be wired to in the
 * inspector.
 */
using System;
using Master;
using NaughtyAttributes;
using UnityEngine.Events;

[Serializable]
public struct GimmickMapEventExtendedData
{
    [AllowNesting]
    [Label("機能")]
    public MapEventInfo.Types.EventType Type;
    // 敵を倒したり、gridをそろえたり等のトリガーは状態が一回だけだと連動しずらいので、
    // editorで選択して連動できる選択肢をぽちれるようにする
    public UnityEvent Action;
}
