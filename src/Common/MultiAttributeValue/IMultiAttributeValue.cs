/*
 * Read-only access to a single value of type T.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Common.MultiAttributeValue
{
    public interface IMultiAttributeValue<T>
    {
        T Value { get; }
    }
}
