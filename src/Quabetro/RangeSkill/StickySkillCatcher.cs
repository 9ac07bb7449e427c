/*
 * Supplies anchor slots for StickySkill; each catch picks one entry of the inspector list at
 * random.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.RangeSkill
{
    public class StickySkillCatcher : MonoBehaviour
    {
        [System.Serializable]
        public struct PositionInfo
        {
            [SerializeField, Label("向く方向")]
            public Transform LookAtTransform;
            [SerializeField, Label("位置")]
            public Transform PositionTransform;
        }

        [SerializeField, Label("位置データリスト")]
        List<PositionInfo> positionInfoList_;


        public PositionInfo GetStickPosition()
        {
            // The int overload excludes the maximum, so indices run from 0 to Count-1; an empty
            // list makes the next line throw.
            var randomNumber = Random.Range(0, positionInfoList_.Count);
            return positionInfoList_[randomNumber];
        }


    }
}
