/*
 * Component that gives the point others should look at: the assigned transform, or this object's
 * own transform when none is set.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem
{
    public class BeenLookedPoint : MonoBehaviour
    {
        [Label("見られる位置")]
        [SerializeField] private Transform beenLookedTransform_;

        public Transform GetBeenLookedTransform() => beenLookedTransform_ != null ? beenLookedTransform_ : transform;
    }
}
