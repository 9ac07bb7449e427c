/*
 * Spawns a footstep effect at this object's position when its trigger enters a collider whose tag
 * is in TriggerEnterTagList. Spawns are limited by a 0.15 second cool-down and are skipped while
 * the figure is hidden. Colliders tagged from ReplaceEffectTriggerEnterTagList swap in the effect
 * name that their SimpleFootStepEffectSetter gives, and leaving such a collider clears the name
 * back to DefaultEffectName. Each spawning collider stays in triggerCollider from entry to exit,
 * so a contact that lasts only fires once.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

using Zenject;
using System.Collections.Generic;
using System.Threading;

namespace Scrmizu
{

    [RequireComponent(typeof(Collider)), RequireComponent(typeof(Rigidbody))]
    public class SimpleFootStepEffectSpawner : FigureCommandResponseHandler
    {
        private int walkKeyId = -1;
        public string DefaultEffectName;
        public string CurrentEffectName;
        public List<string> TriggerEnterTagList = new List<string>() { "MapGround" };
        public List<string> ReplaceEffectTriggerEnterTagList = new List<string>();
        public Animator Animator;

        const float DefaultCoolDown = 0.15f;
        float coolDown_ = 0;

        List<Collider> triggerCollider = new List<Collider>();

        public void Awake()
        {
            // Trigger callbacks need a Rigidbody on one side. Making it kinematic without gravity
            // keeps physics from moving the object.
            var tempRigidbody = GetComponent<Rigidbody>();
            if (tempRigidbody)
            {
                tempRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
                tempRigidbody.useGravity = false;
                tempRigidbody.isKinematic = true;
            }

            if (Animator == null)
            {
                // When no Animator is assigned, the parent must exist because it is searched here.
                // The Walk hash is cached once.
                Animator = transform.parent.GetComponent<Animator>();
            }

            walkKeyId = Animator.StringToHash("Walk");
        }

        public void OnTriggerEnter(Collider other)
        {
            if (triggerCollider.Contains(other))
            {
                return;
            }

            // The effect name is updated before spawning, so a collider that is both a replace
            // target and a ground tag spawns its own effect on this same entry.
            doCheckIsNeedChangeEffect(other);
            var isNeedSpawnEffect = doCheckIsNeedSpawnFootStepEffect(other);

            if (isNeedSpawnEffect)
            {
                // The collider is recorded before spawnEffect checks the cool-down. A contact
                // dropped by the cool-down therefore still blocks this collider until it exits.
                triggerCollider.Add(other);

                // An empty CurrentEffectName falls back to DefaultEffectName. This happens after a
                // reset, or after a replace collider that has no setter.
                spawnEffect(CurrentEffectName.Length > 0 ? CurrentEffectName : DefaultEffectName, transform.position).Forget();
            }
        }

        public void OnTriggerExit(Collider other)
        {
            if (triggerCollider.Contains(other))
            {
                triggerCollider.Remove(other);
            }

            var isNeedReset = doCheckIsNeedResetCurrentEffect(other);

            if (isNeedReset)
            {
                CurrentEffectName = "";
            }
        }

        /// <summary>
        /// The cool-down holds the time before which further spawn attempts are skipped, so it
        /// lasts 0.15 seconds of real time.
        /// </summary>
        async UniTaskVoid spawnEffect(string effectName, Vector3 position)
        {
            if (effectName.Length == 0 || !figure_.Visible)
            {
                return;
            }

            if (Time.time < coolDown_)
            {
                return;
            }

            // Example: a spawn at Time.time 2.00 sets the limit to 2.15. An entry at 2.10 is then
            // skipped, and one at 2.20 spawns.
            coolDown_ = Time.time + DefaultCoolDown;

            var presetData = Game.G.FindEffectPresetById(effectName, true);
            if (presetData == null)
            {
                Logger.LogWarning($"Input FootStep Effect was Empty! => {this.gameObject.name}", $"SimpleFootStepEffectSpawner=>{gameObject.name}");
                return;
            }

            var cts = new CancellationTokenSource();
            var effectObject = await Toybox.Instance.CreateEffect(presetData.EffectAssetsName, cts.Token, null);
            effectObject.transform.position = position;
            // The preset's Scale multiplies the created object's own local scale instead of
            // replacing it.
            var scale = effectObject.transform.localScale * presetData.Scale;
            effectObject.transform.SetLocalScale(scale);
        }

        private void doCheckIsNeedChangeEffect(Collider targetCollider)
        {
            if (ReplaceEffectTriggerEnterTagList.Contains(targetCollider.tag))
            {
                var setter = targetCollider.GetComponent<SimpleFootStepEffectSetter>();
                CurrentEffectName = setter?.GetEffectName() ?? "";
            }
        }

        private bool doCheckIsNeedResetCurrentEffect(Collider targetCollider)
        {
            return ReplaceEffectTriggerEnterTagList.Contains(targetCollider.tag);
        }

        private bool doCheckIsNeedSpawnFootStepEffect(Collider other)
        {
            if (TriggerEnterTagList.Contains(other.tag))
            {
                if (Animator && Animator.GetFloat(walkKeyId) > 0.2f)
                {
                    return true;
                }
                else
                {
                    // 由外物發動的FootStep
                    return true;
                }

            }
            return false;
        }

    }
}
