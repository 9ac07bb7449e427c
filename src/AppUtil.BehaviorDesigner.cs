using BehaviorDesigner.Runtime;

public static partial class AppUtil
{
    /// <summary>
    /// Gives the tree's variable of that name the value of variable; a tree without the variable
    /// gets it added. Nothing happens without a tree or a value.
    /// </summary>
    public static void SetVariableSafe(this Behavior owner, string name, SharedVariable variable)
    {
        if (owner == null || variable == null) return;
        var current = owner.GetVariable(name);
        if (current != null) current.SetValue(variable.GetValue());
        else owner.SetVariable(name, variable);
    }
}
