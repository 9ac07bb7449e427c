/*
 * Base for serializable graph element data, carrying a validity flag that the constructor sets to
 * true and that outside code can only read; NodeInfo.Clone uses it to decide whether to copy the
 * next node.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.NodeGraphData
{
    /// <summary>
    /// 派生ClsはAttributeを設定し Editor側でスクリプトファインダに表示させ
    /// Graph側から新規生成出来るようにする
    /// </summary>
    [Serializable]
    public class NodeGraphElementInfo
    { 
        [SerializeField]
        private bool isValid_;
        public bool IsValid=>isValid_;

        public NodeGraphElementInfo()
        {
            this.isValid_ = true;
        }
    }
}
