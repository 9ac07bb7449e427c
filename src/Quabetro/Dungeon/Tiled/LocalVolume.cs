/*
 * Configures a Unity render Volume on a spawned GameObject from a named profile. Setup checks its
 * inputs and starts setupVolume without awaiting it. That task loads the profile with a token tied
 * to the GameObject's destruction, copies only positive blend, priority and weight values, then
 * assigns the profile. IScalable.Apply sizes the object from the Tiled footprint and HeightScale.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Quabetro.ShaderBase.Graphics;
using Cysharp.Threading.Tasks;

namespace Quabetro.Dungeon.Tiled
{
    public class LocalVolume : Object, IScalable, IVariant
    {
        int IVariant.Id { get; set; }
        public string VolumeSetting { get; set; }
        public float BlendDistance { get; set; }
        public float Weight { get; set; }
        public int Priority { get; set; }
        public float HeightScale { get; private set; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            return (((IVariant)this).GetOrRandom(palette.LocalVolume), string.Empty);
        }

        public override void Setup(GameObject g)
        {
            if (g == null)
            {
                return;
            }
            if (VolumeSetting.IsNullOrEmpty())
            {
                Debug.LogWarning($"VolumeSettingのデータが設定されていません！\n{ToString()}");
                return;
            }

            // Setup returns before the profile is assigned, so callers cannot rely on the volume
            // settings right after Setup.
            setupVolume(g).Forget();
        }

        async private UniTaskVoid setupVolume(GameObject g)
        {
            var volume = g.GetComponent<Volume>();


            VolumeProfile volumeSetting = await GlobalVolumeSetter.LoadLocal(VolumeSetting, g.GetCancellationTokenOnDestroy());
            // On a missing profile the Volume keeps its prefab settings and its name.
            if (volumeSetting.IsNull())
            {
                Debug.LogError($"VolumeSettingの設定はLocalVolumeの中に存在していない！ => {VolumeSetting}");
                return;
            }

            // blendDistance
            if (0 < BlendDistance)
            {
                // A zero or negative value leaves the prefab's value untouched, and the same holds
                // for priority and weight below.
                volume.blendDistance = BlendDistance;
            }

            // priority
            if (0 < Priority)
            {
                volume.priority = Priority;
            }

            // weight
            if (0 < Weight)
            {
                // Weight is held to the 0 to 1 range, so 1.5 becomes 1.
                volume.weight = Mathf.Clamp(Weight, 0f, 1f);
            }

            volume.profile = volumeSetting;
            g.name = "LocalVolume_" + VolumeSetting;
            await UniTask.CompletedTask;
        }

        void IScalable.Apply(GameObject g)
        {
            // Tiled width and height map to Unity x and z, and y comes from HeightScale; Scale
            // (2,3) with HeightScale 4 gives (2,4,3).
            var lossyScale = new Vector3(Scale.x, HeightScale, Scale.y);
            g.transform.localScale = lossyScale;
        }
    }
}
