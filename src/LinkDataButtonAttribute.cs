namespace BehaviorDesigner.Editor.ObjectDrawers
{
    /// <summary>
    /// Editor button next to a task field that opens the linked master data; no effect at run time.
    /// </summary>
    public class LinkDataButtonAttribute : System.Attribute
    {
        public readonly string Label;

        public LinkDataButtonAttribute(string label) => Label = label;
    }
}
