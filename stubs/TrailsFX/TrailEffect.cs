// Stand-in for Kronnect's TrailsFX (TrailEffect and TrailEffectProfile); no trail is drawn here, the settings the game sets are kept.
using UnityEngine;

namespace TrailsFX
{
    public class TrailEffect : MonoBehaviour
    {
        public TrailEffectProfile profile;
        public bool active = true;
        public Transform target;

        /// <summary>Takes the profile's settings.</summary>
        public void SetProfile(TrailEffectProfile profile)
        {
            this.profile = profile;
            if (profile != null) profile.Load(this);
        }
    }

    public class TrailEffectProfile : ScriptableObject
    {
        public bool active = true;

        public void Save(TrailEffect effect) { active = effect.active; }
        public void Load(TrailEffect effect) { effect.active = active; }
    }
}
