namespace NaughtyAttributes
{
    /// <summary>
    /// Lets NaughtyAttributes draw the attributes inside a nested serialized class; inspector only.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class DeepNaughtyAttribute : System.Attribute
    {
    }
}
