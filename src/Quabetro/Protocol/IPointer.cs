/*
 * Exposes a settable Vector3 target.
 */
using UnityEngine;

namespace Quabetro.Protocol
{
    public interface IPointer
    {
        Vector3 Target { get; set; }
    }
}
