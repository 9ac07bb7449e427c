/*
 * Loads light prefabs through Toybox and keeps the loaded global light as a child of this object.
 * TryLoadGlobal replaces the children outright. TryLerpToTargetGlobalLight instead keeps the
 * current directional light, tweens its color and then its intensity toward the loaded light's
 * values, and destroys the loaded directional light. SaveCurrentDirectionAsCache stores a
 * directional light's color and intensity, and TryLoadLastCache later tweens back to them.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Quabetro.ShaderBase.Graphics
{
    public class GlobalLightSetter : GraphicsSetter<GameObject>
    {
        [field: SerializeField]
        public GameObject CurrentLoadedGlobalLight { get; private set; } = null;

        /// <summary>
        /// Name of the last loaded global light. Both global loaders return early when asked for
        /// this name again.
        /// </summary>
        [field: SerializeField]
        public string CurrentLoadedGlobalLightName { get; private set; } = "";

        /// <summary>
        /// The running transition. It is killed before a new one starts, so two tweens never drive
        /// the same light.
        /// </summary>
        private Sequence lerpTweenProcess_ = null;
        
        private struct LightLerpData
        {
            public Color Color;
            public float Intensity;
        }

        /// <summary>
        /// A default value means nothing is cached, so a cached black light with zero intensity
        /// also counts as empty.
        /// </summary>
        private LightLerpData cacheLightData_ = new LightLerpData();

        [SerializeField]
        private Light currentDirectionLight_ = null;

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Only direct children are toggled.
        /// </summary>
        public void TurnAllLightOn()
        {
            foreach (Transform child in transform)
            {
                controlLigthActivate(child, true);
            }
        }

        public void TurnAllLightOff()
        {
            foreach (Transform child in transform)
            {
                controlLigthActivate(child, false);
            }
        }

        private void controlLigthActivate(Transform lightTransform, bool isActivate)
        {
            lightTransform.gameObject.SetActiveEx(isActivate);
        }

        /// <summary>
        /// Stores the first directional light found under this object, inactive ones included.
        /// Without one, the cache stays unchanged.
        /// </summary>
        public void SaveCurrentDirectionAsCache()
        {
            if (transform.childCount > 0)
            {
                if (tryGetDirectionLightFromObject(transform, out var directionLight))
                {
                    cacheLightData_ = new LightLerpData()
                    {
                        Color     = directionLight.color,
                        Intensity = directionLight.intensity
                    };
                }
            }
        }

        /// <summary>
        /// Tweens back using the default 1 s per step, then clears the cache so a second call does
        /// nothing.
        /// </summary>
        public void TryLoadLastCache()
        {
            if (!cacheLightData_.Equals(new LightLerpData()) && currentDirectionLight_ != null)
            {
                lerpToNextDirectionLight(currentDirectionLight_, cacheLightData_);
                cacheLightData_ = new LightLerpData();
            }
        }

        public override async UniTask TryLoadGlobal(string fileName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fileName)) return;
            // Skip reloading a light that is already loaded. The name is stored only after a
            // successful load, so a failed or cancelled load can be retried with the same name.
            if (CurrentLoadedGlobalLightName.Equals(fileName)) return;

            // destroy previous global light
            foreach (Transform child in transform)
            {
                // Destroy is deferred to the end of the frame, so the old children still exist
                // during this frame.
                Destroy(child.gameObject);
            }
            // Cleared before loading, so a failed load does not leave the old name pointing at a
            // destroyed light.
            CurrentLoadedGlobalLightName = "";
            
            var globalVolume = await load(fileName, true, cancellationToken);

            if (globalVolume != null)
            {
                globalVolume.transform.SetParent(transform);
                CurrentLoadedGlobalLightName = fileName;
            }

            await UniTask.CompletedTask;
        }

        /// <summary>
        /// If a directional light already exists, only its values change and the loaded object is
        /// deactivated. Without one, the loaded object is parented here as in TryLoadGlobal.
        /// </summary>
        public async UniTask TryLerpToTargetGlobalLight(string fileName, float changeDuration,
            CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fileName)) return;
            if (CurrentLoadedGlobalLightName.Equals(fileName)) return;

            //　トランジション先となるDirectional Lightを取得
            tryGetDirectionLightFromObject(transform, out var currentDirectionLight);

            var loadedGlobalVolume = await load(fileName, true, cancellationToken);
            // The name is recorded before the transition starts, so a repeat call during the tween
            // returns early.
            CurrentLoadedGlobalLightName = fileName;
            
            if (currentDirectionLight == null)
            {
                loadedGlobalVolume.transform.SetParent(transform);
            }
            else
            {
                //一旦非表示にする
                loadedGlobalVolume.SetActive(false);

                // 次のライティングのDirectional Lightを取得
                if (tryGetDirectionLightFromObject(loadedGlobalVolume.transform, out var newDirectionLight))
                {
                    // Color and then intensity each take changeDuration, so the whole change lasts
                    // twice as long: 1.5 gives 3 s.
                    lerpToNextDirectionLight(currentDirectionLight,
                        new LightLerpData()
                            { Color = newDirectionLight.color, Intensity = newDirectionLight.intensity },
                        changeDuration);
                }

                // If the loaded object has no directional light, newDirectionLight is null here
                // and there is nothing to destroy.
                if (newDirectionLight != null) Destroy(newDirectionLight.gameObject);
            }
            
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// The sequence plays its tweens one after another at a linear rate. The getters read
        /// fromLight live, so each tween starts from whatever the light shows at that moment.
        /// </summary>
        private void lerpToNextDirectionLight(Light fromLight, LightLerpData toLight, float duration = 1)
        {
            if (lerpTweenProcess_ != null)
            {
                lerpTweenProcess_.Kill();
            }

            lerpTweenProcess_ = DOTween.Sequence();
            lerpTweenProcess_
                .Append(
                    DOTween.To(
                        getter: () => fromLight.color,
                        setter: x => fromLight.color = x,
                        endValue: toLight.Color,
                        duration: duration
                    ).SetEase(Ease.Linear))
                .Append(
                    DOTween.To(
                        getter: () => fromLight.intensity,
                        setter: x => fromLight.intensity = x,
                        endValue: toLight.Intensity,
                        duration: duration
                    ).SetEase(Ease.Linear));
            lerpTweenProcess_.Play();
        }

        private bool tryGetDirectionLightFromObject(Transform target, out Light directionLight)
        {
            directionLight = null;
            // Searches inactive objects and the target itself, and returns the first match in
            // hierarchy order.
            foreach (var childLight in target.GetComponentsInChildren<Light>(true))
            {
                    
                if (childLight.type == LightType.Directional)
                {
                    directionLight = childLight;
                    return true;
                }
            }

            return false;
        }
       

        /// <summary>
        /// Local lights are returned to the caller unparented and do not change the loaded name.
        /// </summary>
        public override async UniTask<GameObject> TryLoadLocal(string fileName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fileName)) return null;

            return await load(fileName, false, cancellationToken);
        }

        /// <summary>
        /// Shared by the global and local paths. isGlobal is passed to Toybox unchanged.
        /// </summary>
        protected override async UniTask<GameObject> load(string fileName, bool isGlobal, CancellationToken cancellationToken)
        {
            // Toyboxを中心に構築するローディング処理
            var loadLightGameObject = await Toybox.Instance.CreateLight(fileName, isGlobal, cancellationToken);
            
            return loadLightGameObject;
        }
    }
}
