/*
 * Conditional that listens for a behavior-tree event named by eventName. It registers
 * ReceivedEvent for zero to three object arguments, so senders with any of those argument counts
 * are caught. The registered flag stops repeated starts from registering twice. Handlers are
 * removed at OnEnd only if an event was received, and always at OnBehaviorComplete.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro")]
    [TaskName("神経伝達物質受容体")]
    [TaskDescription("Shared String の変数名で ReceivedEvent する")]
    public class Receptor : HasReceivedEvent
    {
        public override void OnStart()
        {
            if (registered == false)
            {
                Owner.RegisterEvent(eventName.Name, ReceivedEvent);
                Owner.RegisterEvent<object>(eventName.Name, ReceivedEvent);
                Owner.RegisterEvent<object, object>(eventName.Name, ReceivedEvent);
                Owner.RegisterEvent<object, object, object>(eventName.Name, ReceivedEvent);
                
                registered = true;
            }
        }

        public override void OnEnd()
        {
            // Without a receipt the handlers stay attached and registered stays true, so the next
            // OnStart skips registration.
            if (eventReceived)
            {
                Owner.UnregisterEvent(eventName.Name, ReceivedEvent);
                Owner.UnregisterEvent<object>(eventName.Name, ReceivedEvent);
                Owner.UnregisterEvent<object, object>(eventName.Name, ReceivedEvent);
                Owner.UnregisterEvent<object, object, object>(eventName.Name, ReceivedEvent);
                
                registered = false;
            }

            eventReceived = false;
        }

        public override void OnBehaviorComplete()
        {
            Owner.UnregisterEvent(eventName.Name, ReceivedEvent);
            Owner.UnregisterEvent<object>(eventName.Name, ReceivedEvent);
            Owner.UnregisterEvent<object, object>(eventName.Name, ReceivedEvent);
            Owner.UnregisterEvent<object, object, object>(eventName.Name, ReceivedEvent);

            eventReceived = false;
            // Both flags are reset so a restarted tree registers afresh.
            registered = false;
        }
    }
}
