/*
 * Mirrors Logger output into a scrolling list: Awake hides this object and subscribes puts to
 * Logger.OnPutsLog, and puts splits each log into one LoggerContentData row per line. Clear
 * empties the list, and Toggle flips visibility.
 */
using System;
using Scrmizu;
using UniRx;
using UnityEngine;

public class LoggerContentData
{
    //  [順番に依存しているので弄らないでください] ↓
    public Logger.Level Level; // ログレベル
    public string LogText; // ログ本文
}

public class LoggerGui : MonoSingleton<LoggerGui>
{
    [SerializeField]
    private InfiniteScrollRect infiniteScrollRect_;

    void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);

        Logger.OnPutsLog.Subscribe(puts).AddTo(gameObject);
    }

    private void puts(Logger.LogInfo log)
    {
        var texts = log.Value.Split('\n');
        foreach (var text in texts)
        {
            // A line gets the bracketed filter prefix only when the log has a filter.
            var logText = log.Filter.IsNullOrEmpty() ? text : $"[{log.Filter}] {text}";
            var data = new LoggerContentData()
            {
                LogText = logText,
                Level = log.Level,
            };
            infiniteScrollRect_.AddItemData(data);
        }
    }

    public void Clear()
    {
        infiniteScrollRect_.ClearItemData();
    }

    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }
}
