/*
 * Holds split settings for mass, drag and angular drag, each applied only when its flag is
 * selected in PropertyType. The flags also decide which fields the inspector shows. EnableSelect
 * hides the flag selector where the choice is fixed, as in SplitProcess's template.
 */
using System;
using UnityEngine;
using NaughtyAttributes;

namespace Views.Physics.Fragment.SplitProperty.Setting
{
    [System.Serializable]
    public class FixablePropertyCollection : SplitPropertySettingBase
    {
        [HideInInspector]
        public bool EnableSelect = true;

        [SerializeField, Label("設定のタイプ"), ShowIf("EnableSelect"), EnumFlags, AllowNesting]
        public SplitPropertyType PropertyType;
        
        [SerializeField, Label("質量"), ShowIf("hasMass_"), AllowNesting]
        public SplitProperty<float> Mass = new SplitProperty<float>();

        [SerializeField, Label("移動抗力"), ShowIf("hasDrag_"), AllowNesting]
        public SplitProperty<float> Drag = new SplitProperty<float>();
        
        [SerializeField, Label("転動抗力"), ShowIf("hasAngularDrag_"), AllowNesting]
        public SplitProperty<float> AngularDrag = new SplitProperty<float>();


        private bool hasMass_        => isContainsType(SplitPropertyType.Mass);
        private bool hasDrag_        => isContainsType(SplitPropertyType.Drag);
        private bool hasAngularDrag_ => isContainsType(SplitPropertyType.AngularDrag);
        
        /// <summary>
        /// True only when all bits of target are set in PropertyType.
        /// </summary>
        private bool isContainsType(SplitPropertyType target) => (PropertyType & target) == target;


        /// <summary>
        /// Steps are added in the order mass, drag, angular drag; for example, Mass | AngularDrag
        /// builds SetMass then SetAngularDrag. With no flag set the result is null. The float
        /// values are copied when the chain is built.
        /// </summary>
        protected override ISplitPropertyProcess getProcessCache()
        {
            ISplitPropertyProcess result = null;

            tryAttachProcess(ref result, SplitPropertyType.Mass,
                typeof(SplitPropertyProcessImplement.SetMass), Mass.Value);
            
            tryAttachProcess(ref result, SplitPropertyType.Drag,
                typeof(SplitPropertyProcessImplement.SetDrag), Drag.Value);
            
            tryAttachProcess(ref result, SplitPropertyType.AngularDrag,
                typeof(SplitPropertyProcessImplement.SetAngularDrag), AngularDrag.Value);
         
            return result;
        }

        private void tryAttachProcess
            (ref ISplitPropertyProcess result, SplitPropertyType propertyType, Type processType, object processInfo)
        {
            // Unselected types are skipped, so their values are never applied.
            if (isContainsType(propertyType) == false) return;
            SplitPropertySettingUtility.AttachProcess(ref result, processType, processInfo);
        }
    }
}
