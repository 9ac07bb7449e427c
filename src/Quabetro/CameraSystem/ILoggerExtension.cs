/*
 * Default interface methods that format a message with string.Format and log it under the name of
 * type T as the filter. Because they are default members, they can only be called through an
 * ILoggerExtension<T> reference.
 */
namespace Quabetro.CameraSystem
{
    public interface ILoggerExtension<T>
    {
        string Filter => typeof(T).ToString();

        void Log(string msg, params object[] args) { Logger.Log(string.Format(msg, args), Filter); }
        void LogWarning(string msg, params object[] args) { Logger.LogWarning(string.Format(msg, args), Filter); }
        void LogError(string msg, params object[] args) { Logger.LogError(string.Format(msg, args), Filter); }
    }
}
