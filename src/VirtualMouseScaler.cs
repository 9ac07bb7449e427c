/*
 * An Input System Vector2 processor, registered by name before the first scene loads, that
 * multiplies values by a public scale only for the device named "VirtualMouse".
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;

public class VirtualMouseScaler : InputProcessor<Vector2>
{
    private const string ProcessorName = "VirtualMouseScaler";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        // The name is checked first so the processor is registered only once.
        if (InputSystem.TryGetProcessor(ProcessorName) == null)
            InputSystem.RegisterProcessor<VirtualMouseScaler>(ProcessorName);
    }

    public float scale = 1;

    public override Vector2 Process(Vector2 value, InputControl control)
    {
        // Values from other devices pass through unchanged, and the default scale of 1 leaves
        // virtual mouse values unchanged as well.
        if (control.device.name == "VirtualMouse") value *= scale;
        return value;
    }
}
