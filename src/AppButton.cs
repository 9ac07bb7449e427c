// The button of a debug-menu node (SearchBox filters nodes of this type).
public class AppButton : UnityEngine.UI.Button
{
}
