/*
 * BehaviorDesigner shared variable that holds a FigureAi; the implicit conversion wraps a value in
 * a new instance.
 */
using System;
using BehaviorDesigner.Runtime;

[Serializable]
public class SharedFigureAi : SharedVariable<FigureAi>
{
    public static implicit operator SharedFigureAi(FigureAi value)
    {
        return new SharedFigureAi { mValue = value };
    }
}
