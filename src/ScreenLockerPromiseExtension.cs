/*
 * Wraps a promise so the screen locks at once and unlocks when it resolves, passing a typed result
 * through unchanged.
 */
using RSG;

public static class ScreenLockerPromiseExtension
{
    public static IPromise WithScreenLock(this IPromise promise)
    {
        ScreenLocker.Lock();
        return promise.Then(() => ScreenLocker.Unlock());
    }
    
    public static IPromise<T>WithScreenLock<T>(this IPromise<T> promise)
    {
        ScreenLocker.Lock();
        return promise.Then(x =>
        {
            ScreenLocker.Unlock();
            return x;
        });
    }
}
