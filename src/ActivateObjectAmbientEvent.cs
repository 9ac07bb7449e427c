/*
 * Reacts to ambient event notices by toggling its own GameObject around boss and elite fights, and
 * for boss fights also switches the audio listener environment between "Boss" and "Dungeon".
 */
using Quabetro.Middleware;
using UnityEngine;

public class ActivateObjectAmbientEvent : BaseAmbientEvent
{
    public bool DeActivateInBossFight = true;
    public bool DeActivateInEliteFight = true;

    public override void onAmbientEventNotice(AmbientEventType eventType)
    {
        switch (eventType)
        {
            // With the default true flag, the object is hidden when a boss fight starts and shown
            // again when the fight ends or the boss dies.
            case AmbientEventType.OnStartInfightBoss:
                AudioSystem.Instance.SetListenerEnvironment("Boss");
                gameObject.SetActiveEx(!DeActivateInBossFight);
                break;
            case AmbientEventType.OnEndInfightBoss:
                AudioSystem.Instance.SetListenerEnvironment("Dungeon");
                gameObject.SetActiveEx(DeActivateInBossFight);
                break;
            case AmbientEventType.OnDeathBoss:
                AudioSystem.Instance.SetListenerEnvironment("Dungeon");
                gameObject.SetActiveEx(DeActivateInBossFight);
                break;
            // Elite fights have no end case here, so only OnDeathElite restores the object.
            case AmbientEventType.OnStartInfightElite:
                gameObject.SetActiveEx(!DeActivateInEliteFight);
                break;
            case AmbientEventType.OnDeathElite:
                gameObject.SetActiveEx(DeActivateInEliteFight);
                break;
            default:
                break;
        }
    }
}
