/*
 * Gimmick with no behavior of its own: its Awake setup is empty, and acting completes at once with
 * no effect.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// カスタムギミック
/// </summary>
public class CustomGimmick : BaseGimmick
{
    protected override  void initByAwake()
    {
    }

    protected override UniTask onAct(IReadOnlyFigure figure)
    {
        return UniTask.CompletedTask;
    }
}
