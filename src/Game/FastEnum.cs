/*
 * Caches enum parsing and name lookup for each enum type T, so repeated Parse and ToString calls
 * with the same input skip Enum.Parse and the enum's own ToString.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public static class FastEnum<T>
    {
        static Dictionary<string, T> parseCache_ = new Dictionary<string, T>();
        static Dictionary<T, string> nameCache_ = new Dictionary<T, string>();
        
        public static T Parse(string name)
        {
            // Lowercasing before the cache lookup lets differently cased spellings share one
            // entry; Enum.Parse is told to ignore case to match.
            name = name.ToLowerInvariant();
            if (parseCache_.TryGetValue(name, out T item))
            {
                return item;
            }
            
            item = (T)Enum.Parse(typeof(T), name, true);
            parseCache_[name] = item;
            return item;
        }

        public static string ToString(T val)
        {
            if (nameCache_.TryGetValue(val, out string name))
            {
                return name;
            }
            
            name = val.ToString();
            nameCache_[val] = name;
            return name;
        }
    }
}
