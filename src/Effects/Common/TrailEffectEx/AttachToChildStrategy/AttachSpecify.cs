/*
 * Adds a configured TrailEffect to each child GameObject that a subclass selects, and returns the
 * effects it set up. SpecifyAttach selects only the listed children, and ExceptAttach selects
 * every child not listed.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TrailsFX;
using UnityEngine;

namespace Effects.Common.TrailEffectEx.AttachToChildStrategy
{
    public abstract class AttachToChildBase
    {
        /// <summary>
        /// Children that needAttach rejects get no effect and are left out of the returned list, so
        /// an empty childList gives an empty list.
        /// </summary>
        public List<TrailEffect> AddEffectToChild(TrailEffectProfile profile, List<GameObject> childList, bool defaultActive)
        {
            var trailList = new List<TrailEffect>();
            foreach (var child in childList)
            {
                if (needAttach(child))
                {
                    var trail = child.AddComponentSingle<TrailEffect>();
                    trail.SetProfile(profile);
                    trail.active = defaultActive;
                    // Each trail follows the child it sits on.
                    trail.target = child.transform;
                    trailList.Add(trail);
                }
            }
            return trailList;
        }
        protected abstract bool needAttach(GameObject target);
    }

    [System.Serializable]
    public class SpecifyAttach : AttachToChildBase
    {
        [SerializeField, Label("対象リスト")]
        List<GameObject> attachList_;
        /// <summary>
        /// An empty attachList_ lets no child through, while an empty exceptList_ in ExceptAttach
        /// lets every child through.
        /// </summary>
        protected override bool needAttach(GameObject target) => attachList_.Contains(target);
    }
    [System.Serializable]
    public class ExceptAttach : AttachToChildBase
    {
        [SerializeField, Label("対象リスト")]
        List<GameObject> exceptList_;
        protected override bool needAttach(GameObject target) => !exceptList_.Contains(target);
    }
}
