/*
 * Sends dungeon-generator messages to the game-wide global Logger while the application is
 * playing, and to Unity's Debug console otherwise. Outside play mode, Log prints only when its
 * filter name contains one of the names listed in filter_.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon
{
    public static class Logger
    {
        static readonly List<string> filters_ = new List<string>();

        static string filter_
        {
            get => "hoge|MetaData";
        }

        public static void Log(string value, string filter = "DungeonGenerator")
        {
            if (Application.isPlaying)
            {
                global::Logger.Log(value ?? "", filter);
                return;
            }
            // The list is filled once from filter_ split on '|'. The default filter
            // "DungeonGenerator" contains neither entry, so default Log calls print nothing at
            // edit time.
            if (filters_.IsEmpty()) filters_.AddRange(filter_.Split('|'));
            if (filters_.Any(v => filter.Contains(v)))
            {
                Debug.Log($"[{filter}] " + value);
            }
        }

        public static void LogError(string value)
        {
            if (Application.isPlaying)
            {
                global::Logger.LogError(value, "DungeonGenerator");
                return;
            }
            Debug.LogError(value ?? "");
        }

        public static void LogWarning(string v)
        {
            if (Application.isPlaying)
            {
                global::Logger.LogWarning(v, null);
                return;
            }
            Debug.LogWarning(v ?? "");
        }
    }
}
