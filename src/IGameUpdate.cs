/// <summary>
/// Generic update contracts; the second takes a T2 and returns a T1.
/// </summary>
public interface IGameUpdate<T>
{
    void UpdateGame(T param);
}

public interface IGameUpdate<T1, T2>
{
    T1 UpdateGame(T2 param);
}
