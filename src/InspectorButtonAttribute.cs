using UnityEngine;

/// <summary>
/// Inspector button on a bool field that calls the named method of the component; no effect at
/// run time.
/// </summary>
public class InspectorButtonAttribute : PropertyAttribute
{
    public readonly string MethodName;
    public readonly string Label;

    public InspectorButtonAttribute(string methodName, string label)
    {
        MethodName = methodName;
        Label = label;
    }
}
