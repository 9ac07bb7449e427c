/// <summary>
/// A look-at controller whose active rig can be swapped (RigSwitcher); each RigProxy scales its rig
/// by BaseWeight.
/// </summary>
public interface IEnableSwitchRig
{
    RigProxy CurrentRigProxy { get; set; }
    float BaseWeight { get; }
}
