using System.Collections.Generic;

namespace RenriRia
{
    /// <summary>
    /// A stack of released items for reuse. Releasing an IPoolable cleans it first.
    /// </summary>
    public class ObjectPool<T> where T : class
    {
        readonly Stack<T> items_ = new Stack<T>();

        public int Count => items_.Count;

        /// <summary>
        /// A released item, or null when none is waiting.
        /// </summary>
        public T GetOrDefault() => items_.Count > 0 ? items_.Pop() : null;

        public void Release(T item)
        {
            if (item == null || items_.Contains(item)) return;
            (item as IPoolable)?.Clean();
            items_.Push(item);
        }

        /// <summary>
        /// Forgets every waiting item.
        /// </summary>
        public void Clear() => items_.Clear();
    }
}
