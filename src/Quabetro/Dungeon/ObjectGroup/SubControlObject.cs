/*
 * Generic component holding a list of objects that are switched together. EnableObjects and
 * DisableObjects both forward to Process, which does nothing here and is overridden for each
 * object type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using NaughtyAttributes;

namespace Quabetro.Dungeon.ObjectGroup
{
    [Serializable]
    public abstract class SubControlObject<T> : MonoBehaviourEx, ISubControl
    {
        [Label("操作対象リスト")]
        public List<T> ControlObjectList = new List<T>();       
        
        public virtual void EnableObjects() { Process(true); }
        public virtual void DisableObjects() { Process(false); }
        public virtual void Process(bool isEnable) { }
    }
}
