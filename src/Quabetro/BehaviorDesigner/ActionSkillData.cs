/*
 * Holds one skill step for a sequential skill task: the skill id, whether to face the target
 * first, and a counter chance.
 */
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    public class ActionSkillData
    {
        [HideInInspector]
        public string Name;
        public string ActionSkillId;
        public bool ForceFaceToTarget = true;
        public int CounterHappenProb = 0;
        [HideInInspector]
        public bool isCounterTriggerable = false;
    }
}
