/*
 * Contract for an actor: its info, transform, look-at mediator, and switches to enable or disable
 * talking.
 */
using Master;
using UnityEngine;

public interface IActor
{
    ActorInfo Info { get; }
    
    void EnableTalk();

    void DisableTalk();
    
    // 移動すると(0,0,0), NPC本体が(0, 0, ~)にあると(実位置, 0, ~)
    Transform Transform { get; }

    LookAtSystemMediator LookAtSystemMediator { get; }
}
