// Stand-in for Editor Console Pro's ConsoleProDebug; its console is the editor window, which does not exist here, so Clear has nothing to clear.
public static class ConsoleProDebug
{
    public static void Clear() { }
}
