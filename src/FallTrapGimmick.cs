/*
 * Breaks the assigned BreakableObject when acted on; nothing happens if no object is assigned.
 */
using UnityEngine;

using Cysharp.Threading.Tasks;

public class FallTrapGimmick : BaseGimmick
{
    public BreakableObject BreakableObject;
    
    protected override void initByAwake()
    {   
    }

    protected override void initByStart()
    {
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        BreakableObject?.ObjectBreak();
    }
}
