/*
 * Exposes the interaction entity info of something that can be interacted with.
 */
using UnityEngine;

public interface IInteractionEntity
{
    InteractionEntity.Info EntityInfo { get; }
}
