// An input action that TdInputActionManager also updates every frame.
public interface ITdInputActionUpdate
{
    void Update();
}
