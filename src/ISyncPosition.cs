/*
 * Supplies the position other code reads when syncing to this object.
 */
using UnityEngine;

public interface ISyncPosition
{
    Vector3 SyncPosition { get; }
}
