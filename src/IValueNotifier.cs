/*
 * Takes a source value, with sync defaulting to true, and offers Suspend and Resume.
 */
using UniRx;

public interface IValueNotifier<T>
{
    void SetSource(T source, bool sync = true);
    void Resume();
    void Suspend();
}
