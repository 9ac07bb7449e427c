/*
 * Pairs an element info with its editor rectangle and deep-copies both. Clone hands the element
 * copy to the element's own Clone, so nested graphs are copied recursively.
 */
using System;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.NodeGraphData
{
    /// <summary>
    /// EditorGraphを表現するデータ <br/>
    /// Inheritance systemを使用するのでClassにした
    /// </summary>
    [Serializable]
    public class NodeGraphData<T>:IRangeSkillEngineCloneable<NodeGraphData<T>> where T:NodeGraphElementInfo
    {
        /// <summary>
        /// Save時に最新の状態に保存しておく
        /// </summary>
        [SerializeField]
        public Rect RectInfo;

        /// <summary>
        /// 派生clsは abstract<br/>
        /// base ClsのObjectを保持するのでGeneric対応分ける
        /// </summary>
        [SerializeField]
        public T ElementInfo;
        
        public NodeGraphData<T> Clone()
        {
            var cloned = new NodeGraphData<T>()
            {
                RectInfo = new Rect(RectInfo),
            };
            // A null ElementInfo also fails this pattern test and throws, which is why
            // NodeInfo.Clone checks the next element before cloning it.
            if (ElementInfo is not IRangeSkillEngineCloneable<T> cloneableElementInfo)
            {
                throw new UnityException($"{typeof(T)} can't be cloned");
            }

            cloned.ElementInfo = cloneableElementInfo.Clone();

            return cloned;
        }
    }

}
