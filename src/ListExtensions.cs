/*
 * Gives an IList queue-style use: Enqueue appends, Dequeue removes and returns index 0, and Peek
 * reads it. On an empty list, both index-0 reads fail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions 
{
    public static T Dequeue<T>(this IList<T> self)
    {
        var ret = self[0];
        self.RemoveAt(0);
        return ret;
    }

    public static void Enqueue<T>(this IList<T> self, T item)
    {
        self.Add(item);
    }

    public static T Peek<T>(this IList<T> self)
    {
        return self[0];
    }
}
