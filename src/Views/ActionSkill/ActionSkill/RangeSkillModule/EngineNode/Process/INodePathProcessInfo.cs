/*
 * Base class for a process's configuration. It holds the serialized NeedWait flag and a Result
 * slot that the process fills after it runs. Its id is its own hash code, and Clone throws unless
 * a subclass overrides it.
 */
using System;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    [Serializable]
    public class INodePathProcessInfo<R> : INodePathProcessInfo, IRangeSkillEngineCloneable<INodePathProcessInfo> where R:INodePathProcessResult
    {
        [SerializeField]
        private bool needWait_;
        public R Result { get; set; }

        public bool NeedWait
        {
            get => needWait_;
            set => needWait_ = value;
        }

        /// <summary>
        /// The process built from this info returns this same id, so both share one id.
        /// </summary>
        public int GetId() => this.GetHashCode();
        
        public virtual INodePathProcessInfo Clone()
        {
            throw new NotImplementedException("Node path process copy haven't be implemented.");
        }
    }
}
