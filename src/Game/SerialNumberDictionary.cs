/*
 * A dictionary that assigns its own integer keys, counting up from 1 in Create and Register, and
 * keeps a cached Values list that is rebuilt only after a change. Add and Remove throw, and Clear
 * restarts the numbering.
 */
using System.Collections.Generic;

namespace Game
{
    public class SerialNumberDictionary<TValue> : Dictionary<int, TValue> where TValue : new()
    {
        public int IncrementId { get; private set; } = 1;

        private DirtyFlag  dirtyFlag_ = DirtyFlag.ApplyDirty();
        private List<TValue> values_ = new List<TValue>();
        /// <summary>
        /// Returns the same list instance every time, cleared and refilled when the dirty flag is
        /// set, so a reference a caller holds shows later contents.
        /// </summary>
        public new List<TValue> Values {
            get
            {
                if (dirtyFlag_.Flag)
                {
                    values_.Clear();
                    values_.AddRange(base.Values);
                    dirtyFlag_ = DirtyFlag.ClearDirty();
                }

                return values_;
            }
        }

        public (int, TValue) Create()
        {
            var key = IncrementId++;
            var value = new TValue();
            this[key] = value;
            dirtyFlag_ = DirtyFlag.ApplyDirty();
            return (key, value);
        }

        public (int, TValue) Register(TValue value)
        {
            var key = IncrementId++;
            this[key] = value;
            dirtyFlag_ = DirtyFlag.ApplyDirty();
            return (key, value);
        }

        /// <summary>
        /// These hide the base members rather than override them, so calls made through a
        /// Dictionary&lt;int, TValue&gt; reference reach the base methods.
        /// </summary>
        public new void Add(int _1, TValue _2) => throw new System.InvalidOperationException($"[SerialNumberDictionary] Use Create() or Register({_1}) instead of Add({_1}, {_2}).");
        public new bool Remove(int key) => throw new System.InvalidOperationException( $"[SerialNumberDictionary] Operation Remove() is invalid." );

        public new void Clear()
        {
            // After Clear, the next Create or Register gets key 1 again.
            IncrementId = 1;
            base.Clear();
            dirtyFlag_ = DirtyFlag.ApplyDirty();
        }
    }
}
