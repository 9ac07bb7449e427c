/// <summary>
/// Cloning contract that returns a copy typed as T instead of object.
/// </summary>
public interface ICloneable<T>
{
    T Clone();
}
