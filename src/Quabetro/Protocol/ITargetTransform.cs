/*
 * Exposes a settable Unity Transform as its target.
 */
using UnityEngine;

namespace Quabetro.Protocol
{
    public interface ITargetTransForm
    {
        Transform Target { get; set; }
    }
}
