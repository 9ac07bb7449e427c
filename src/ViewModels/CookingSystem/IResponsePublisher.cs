namespace ViewModels.CookingSystem
{
    /// <summary>
    /// A step that sends its waits to the UI through the session's response.
    /// </summary>
    public interface IResponsePublisher
    {
        CookingSystemResponse Response { get; set; }
    }
}
