/*
 * A pitfall that reacts to one template id only. It snaps that figure onto the trap's position and
 * breaks the attached object when one is assigned.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class DragonPitfallTrap : BaseGimmick
{
    
    [SerializeField]
    [Header("壊れる部分")]
    private BreakableObject breakableObject_;
    protected override void initByAwake()
    {
    }

    protected override UniTask onAct(IReadOnlyFigure figure)
    {
        if (figure.Data.TemplateId != 100038) return UniTask.CompletedTask;
        figure.Transform.position = transform_.position;
        breakableObject_?.ObjectBreak();
        return UniTask.CompletedTask;
    }
}
