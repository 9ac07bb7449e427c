// The UI input action set (the class Unity generates from an input actions asset); TdUiInputSystem switches it on and off.
public class UiInputAction
{
    public bool Enabled { get; private set; }

    public void Enable() => Enabled = true;

    public void Disable() => Enabled = false;
}
