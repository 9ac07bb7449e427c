/*
 * Writes floatValue into the Bloom intensity of a Volume's profile on every frame. The Volume
 * comes from the field or from this GameObject, and the component removes itself when neither
 * gives one.
 */
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.Universal
{
    public class SimpleVolumeValueSetter : MonoBehaviour
    {

        public enum VolumeType : int
        {
            Bloom = 0,
        }
        public Volume Volume;
        public VolumeType SetType;
        public string controlName;
        public float floatValue = 0;
        Bloom bloom_ = null;

        private void Awake()
        {
            if (Volume == null)
            {
                Volume = gameObject.GetComponentSafe<Volume>();
            }

            if (Volume == null)
            {
                DestroyImmediate(this);
                return;
            }
            switch (SetType)
            {
                case VolumeType.Bloom:
                    // Reading Volume.profile gives this component its own profile instance. If
                    // that profile has no Bloom override, bloom_ stays null and Update changes
                    // nothing.
                    Volume.profile.TryGet<Bloom>(out bloom_);
                    break;
            }
        }

        private void Update()
        {
            switch (SetType)
            {
                case VolumeType.Bloom:
                    if (bloom_ == null)
                    {
                        return;
                    }
                    bloom_.intensity.value = floatValue;
                    break;
            }
        }

    }
}
