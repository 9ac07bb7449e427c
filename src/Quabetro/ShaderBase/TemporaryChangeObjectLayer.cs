/*
 * Moves a chosen object to a named layer and puts back its earlier layer when the component is
 * rebound or destroyed. The target is this object, its parent, or the object at the end of a chain
 * of ParentConstraint sources. Awake removes the component when no layer name is set, and in
 * AutoStart mode it applies the change at once. In CallByScript mode nothing happens until
 * BindTargetAndChangeLayer is called, which can also supply another base object to search from.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Animations;

namespace Quabetro.ShaderBase
{
    public class TemporaryChangeObjectLayer : MonoBehaviour
    {
        protected enum ActivateTypes
        {
            AutoStart,
            CallByScript
        }
        
        protected enum ChangetTargetFrom
        {
            Self  = 0,
            Parent = 1,
            RootParentConstraint  = 2
            
        }
        
        protected enum ChangetLayerOptions
        {
            OnlySelf  = 0,
            IncludeChild = 1
        }
        [SerializeField]
        [Header("機能の動作パタン")]
        [Tooltip("AutoStart=エフェクトが生成した後自動敵に開始する、CallByScript=コードから機能開始のタイミングを決める")]
        protected ActivateTypes ActivateType;
        [SerializeField]
        [Header("ターゲットの選ぶ方法")]
        [Tooltip("Self=自分がターゲットにする、Parent=親をターゲットにする、RootParentConstraint=最初のParentConstraintからWhileLoopでRootを選んでターゲットにする")]
        protected ChangetTargetFrom Target;
        
        [SerializeField]
        [Header("レイヤーを変更する時影響の範囲")]
        [Tooltip("OnlySelf=自分だけレイヤーを変更する、IncludeChild=子供のレイヤーにも一緒に変更する")]
        protected ChangetLayerOptions ChangeLayerOption;
        
        [SerializeField]
        [Header("暫く変更して欲しいレイヤー名")]
        public string ChangeToLayer;
        
        [ReadOnly]
        public GameObject TargetObject;
        /// <summary>
        /// Only the target's own layer is stored; that single value is handed back to SetLayer on
        /// restore, with children included when IncludeChild is chosen.
        /// </summary>
        private int defaultLayer_;
        
        void Awake()
        {
            if (!(ChangeToLayer.Length > 0))
            {
                // Removes only this component, before any layer is changed.
                Destroy(this);
                return;
            }
            if (ActivateType == ActivateTypes.AutoStart) doChangeLayer();
        }
        
        private void doChangeLayer(GameObject newBase = null)
        {
            if(GetTargetObject(Target, out var foundObject, newBase)) {
                TargetObject   = foundObject;
                defaultLayer_   = TargetObject.layer;
                // NameToLayer looks the name up in the project's layer settings and returns -1 for
                // an unknown name.
                TargetObject.SetLayer(LayerMask.NameToLayer(ChangeToLayer), ChangeLayerOption == ChangetLayerOptions.IncludeChild);
            }
        }
        
        /// <summary>
        /// May be called more than once; each call first restores the previous target's stored
        /// layer, then stores the new target's current one.
        /// </summary>
        public void BindTargetAndChangeLayer(GameObject newBase = null)
        {
            if (TargetObject != null)
            {
                TargetObject.SetLayer(defaultLayer_, ChangeLayerOption == ChangetLayerOptions.IncludeChild);
            }
            doChangeLayer(newBase);
        }
        
        bool GetTargetObject(ChangetTargetFrom target, out GameObject result, GameObject newBaseObject = null)
        {
            // A base passed in replaces this object as the starting point for every target mode.
            var target_base = newBaseObject != null ? newBaseObject : gameObject;
            switch (target)
            {
                case ChangetTargetFrom.Self:
                    result = target_base;
                    return true;
                case ChangetTargetFrom.Parent:
                    result = target_base.transform.parent.gameObject;
                    return true;
                case ChangetTargetFrom.RootParentConstraint:
                    ParentConstraint constraint = target_base.GetComponent<ParentConstraint>();
                    // Follows the chain one link at a time: from each constraint only the first
                    // source with a transform is taken, and a source with no ParentConstraint of
                    // its own is the result. Example: A constrained to B, and B constrained to C,
                    // with C unconstrained, gives C.
                    while (constraint != null)
                    {
                        var current = constraint;
                        for (int i = 0; i < current.sourceCount; i++)
                        {
                            var source = current.GetSource(i).sourceTransform;
                            if (source == null) continue;
                            constraint = source.GetComponent<ParentConstraint>();
                            if (constraint == null)
                            {
                                result = source.gameObject;
                                return true;
                            }
                            break;
                        }
                        // The constraint is unchanged only when every source was null, so the walk
                        // stops with nothing found; a base without a ParentConstraint also finds
                        // nothing.
                        if (constraint == current) break;
                    }
                    break;
            }
            result = null;
            return false;
        }

        void OnDestroy()
        {
            // Puts the target back on its stored layer when the component goes away.
            if (TargetObject != null)
            {
                TargetObject.SetLayer(defaultLayer_, ChangeLayerOption == ChangetLayerOptions.IncludeChild);
            }
        }
    }
}
