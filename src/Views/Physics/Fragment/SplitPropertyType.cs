using System;

namespace Views.Physics.Fragment
{
    /// <summary>
    /// Which Rigidbody properties a split fragment gets set (FixablePropertyCollection); flags.
    /// </summary>
    [Flags]
    public enum SplitPropertyType
    {
        Mass = 1,
        Drag = 2,
        AngularDrag = 4,
    }
}
