// The start: plays Unity's part for the game's scripts (issue: host/ does the engine's part).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
