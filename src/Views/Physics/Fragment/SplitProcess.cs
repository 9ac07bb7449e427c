/*
 * Applies the physics settings chosen by an animation key to every fragment when it splits, then
 * shows the fragments. The step chain for a key is the key's own steps followed by the shared
 * template steps. Only the chain for the most recent key is cached.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

using Views.Physics.Fragment.SplitProperty;
using Views.Physics.Fragment.SplitProperty.Setting;

namespace Views.Physics.Fragment
{
    [System.Serializable]
    public class SplitProcess : FragmentProcessBase
    {
        [SerializeField, Label("各Animation Keyの設定"), DeepNaughty]
        private AnimationKeyPropertyCollection animationKeyPropertyCollection_ = null;
        
        /// <summary>
        /// Template of mass, drag and angular drag, applied after every key's steps. EnableSelect
        /// false keeps its type fixed to all three.
        /// </summary>
        [SerializeField, Label("個別設定できる設定のTemplate"), AllowNesting]
        private FixablePropertyCollection fixablePropertyBase_ = new FixablePropertyCollection
        {
            EnableSelect = false,
            PropertyType = SplitPropertyType.Mass | SplitPropertyType.Drag | SplitPropertyType.AngularDrag
        };

        private ISplitPropertyProcess processCache_    = null;
        private string                processCacheKey_ = null;


        
        private ISplitPropertyProcess getProcess(string key)
        {
            if (key.IsNullOrEmpty())
            {
                Debug.LogError("Fragment play animation key is empty");
                return null;
            }

            if (processCache_ != null && processCacheKey_ == key)
            {
                return processCache_;
            }
            else
            {
                var processCache = animationKeyPropertyCollection_.GetProcess(key);
                if (processCache == null)
                {
                    // An unknown key leaves the previous cache and its key in place.
                    return null;
                }
                // Attaching the template to a clone keeps the collection's cached chain for this
                // key free of the template steps.
                processCache_ = processCache.Clone();
                processCache_.AttachNextProcess(fixablePropertyBase_.GetProcess());
            }

            return processCache_;
        }

        public void Execute(List<Fragment> fragments, string animationKey)
        {
            var process = getProcess(animationKey);
            
            foreach (var fragment in fragments)
            {
                // With no chain, fragments still get SplitSetting and are shown, just without
                // per-key physics.
                process?.Execute(fragment.Rigidbody);
                fragment.SplitSetting();
            }

            // A split during recovery stops the recovery before the fragments are enabled.
            controller_.CancelRecovery();
            controller_.SetFragmentEnable(true);
        }

        public void UpdateProcess()
        {
            animationKeyPropertyCollection_.UpdateProcess();
            fixablePropertyBase_.UpdateProcess();
        }
    }
}
