// Stand-in for Unity's SRP Volume framework (UnityEngine.Rendering), URP types (UnityEngine.Rendering.Universal) and the post-processing namespace: settings kept, nothing rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public abstract class RenderPipelineAsset : ScriptableObject { }

    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float priority;
        public float blendDistance;
        [Range(0f, 1f)] public float weight = 1f;
        public VolumeProfile sharedProfile;
        /// <summary>Unity gives the volume its own copy on first read; here profile and sharedProfile are the one asset.</summary>
        public VolumeProfile profile { get => sharedProfile; set => sharedProfile = value; }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        /// <summary>
        /// TryGet and Has match subclasses of T too, because they test with "is", while Unity's
        /// VolumeProfile matches only the exact component type.
        /// </summary>
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }
        public bool Has<T>() where T : VolumeComponent => components.Exists(c => c is T);
        /// <summary>
        /// The overrides argument is ignored and a second component of the same type is simply
        /// added, while Unity throws when the type is already present and sets every parameter's
        /// overrideState to overrides.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            var c = CreateInstance<T>();
            components.Add(c);
            return c;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    [Serializable]
    public class VolumeParameter<T>
    {
        public bool overrideState;
        public T value;
        public VolumeParameter(T value, bool overrideState = false) { this.value = value; this.overrideState = overrideState; }
    }
    [Serializable] public class FloatParameter : VolumeParameter<float> { public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { } }
    [Serializable] public sealed class MinFloatParameter : FloatParameter { public float min; public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; } }
}

namespace UnityEngine.Rendering.Universal
{
    /// <summary>URP's pipeline asset (a quality level's); the host names them.</summary>
    public class UniversalRenderPipelineAsset : RenderPipelineAsset { }

    public sealed class Bloom : VolumeComponent
    {
        public MinFloatParameter intensity = new MinFloatParameter(0f, 0f, true);
    }

    public class DecalProjector : MonoBehaviour
    {
        public Material material { get; set; }
        public float fadeFactor { get; set; } = 1f;
    }

    public sealed class UniversalAdditionalCameraData : MonoBehaviour
    {
        public Transform volumeTrigger { get; set; }
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}

// Imported by src/ without naming a type from it.
namespace UnityEngine.Rendering.PostProcessing { public sealed class PostProcessProfile : ScriptableObject { } }
