/*
 * Behavior Designer shared variable holding an AiActionInput; assigning a raw value converts
 * implicitly.
 */
using System;
using BehaviorDesigner.Runtime;

[Serializable]
public class SharedActionInput : SharedVariable<AiActionInput>
{
    public static implicit operator SharedActionInput(AiActionInput value) { return new SharedActionInput { mValue = value }; }
}
