/*
 * Serializable wrapper that shows one value in the inspector and exposes it read-only as Value.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Views.Physics.Fragment.SplitProperty
{
    [System.Serializable]
    public class SplitProperty<T>
    {
        [SerializeField, Label("値"), AllowNesting]
        public T value_;

        public T Value => value_;
    }
}
