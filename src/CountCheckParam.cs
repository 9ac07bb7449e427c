/// <summary>
/// Pairs a message with an integer count limit.
/// </summary>
public struct CountCheckParam
{
    public string Message;
    public int CountLimit;
}
