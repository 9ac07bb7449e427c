/*
 * Keeps the list of per-key split settings and looks them up by animation key.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

namespace Views.Physics.Fragment.SplitProperty.Setting
{
    [System.Serializable]
    public class AnimationKeyPropertyCollection
    {
        [SerializeField, Label("Animation Key 設定")]
        private List<AnimationKeyProperty> keyPropertyList_ = null; 
        
        
        /// <summary>
        /// Linear search, so with duplicate keys the first entry wins. An unmatched key logs an
        /// error and returns null.
        /// </summary>
        public ISplitPropertyProcess GetProcess(string key)
        {
            foreach (var property in keyPropertyList_)
            {
                if (property.Key == key)
                {
                    return property.GetProcess();
                }
            }

            Debug.LogError($"{key} は設定リストにいない");
            return null;
        }

        /// <summary>
        /// Rebuilds the cached chain of every entry.
        /// </summary>
        public void UpdateProcess()
        {
            foreach (var property in keyPropertyList_)
            {
                property.UpdateProcess();
            }
        }
    }
}
