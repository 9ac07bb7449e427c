using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide log. Each call writes one line through UnityEngine.Debug ("[channel] message" when a
/// channel is given) and publishes it on OnPutsLog for the in-game log window.
/// </summary>
public static class Logger
{
    public enum Level
    {
        LOG,
        WARNING,
        ERROR,
    }

    public class LogInfo
    {
        public string Value;
        public string Filter;
        public Level Level;
    }

    static readonly Publisher onPutsLog_ = new Publisher();

    public static IObservable<LogInfo> OnPutsLog => onPutsLog_;

    public static void Log(string message, string channel = null) => puts(message, channel, Level.LOG);

    public static void Log(Func<string> message, string channel = null) => puts(message?.Invoke(), channel, Level.LOG);

    public static void LogWarning(string message, string channel = null) => puts(message, channel, Level.WARNING);

    public static void LogError(string message, string channel = null) => puts(message, channel, Level.ERROR);

    public static void Info(string message, string channel = null) => Log(message, channel);

    public static void Error(string message, string channel = null) => LogError(message, channel);

    /// <summary>
    /// A line meant for the player's console, without a channel.
    /// </summary>
    public static void ConsoleLog(string message) => puts(message, null, Level.LOG);

    static void puts(string message, string channel, Level level)
    {
        message ??= "";
        var line = string.IsNullOrEmpty(channel) ? message : $"[{channel}] {message}";
        switch (level)
        {
            case Level.ERROR: UnityEngine.Debug.LogError(line); break;
            case Level.WARNING: UnityEngine.Debug.LogWarning(line); break;
            default: UnityEngine.Debug.Log(line); break;
        }
        onPutsLog_.Publish(new LogInfo { Value = message, Filter = channel, Level = level });
    }

    /// <summary>
    /// Hands each line to the current subscribers; a failing subscriber does not stop the others.
    /// </summary>
    class Publisher : IObservable<LogInfo>
    {
        readonly List<IObserver<LogInfo>> observers_ = new List<IObserver<LogInfo>>();

        public IDisposable Subscribe(IObserver<LogInfo> observer)
        {
            lock (observers_) observers_.Add(observer);
            return new Unsubscriber(() => { lock (observers_) observers_.Remove(observer); });
        }

        public void Publish(LogInfo info)
        {
            IObserver<LogInfo>[] targets;
            lock (observers_) targets = observers_.ToArray();
            foreach (var o in targets)
            {
                try { o.OnNext(info); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }

    class Unsubscriber : IDisposable
    {
        Action dispose_;
        public Unsubscriber(Action dispose) => dispose_ = dispose;
        public void Dispose() { dispose_?.Invoke(); dispose_ = null; }
    }
}
