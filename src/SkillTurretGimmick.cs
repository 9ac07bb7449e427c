/*
 * An interaction gimmick whose awake setup and act handler do nothing, so acting on it completes
 * at once.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

[Obsolete("このクラスの使用は非推奨です")]
public class SkillTurretGimmick : BaseGimmick
{
    protected override void initByAwake()
    {
    }

    protected async override UniTask onAct(IReadOnlyFigure figure)
    {
        
    }
}
