/*
 * A MonoBehaviour that, when it starts, applies the chosen override packs to the
 * LayerAnimationEventMachine behaviours of this GameObject's Animator. For each pack it clones the
 * pack's reference menu, swaps in every non-null override, and hands the clone to each machine
 * whose Menu is that reference menu. Only the clone is edited, so the shared menu asset stays
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimationEventSystem
{
    public class OverrideActionEventDataSetter : MonoBehaviour
    {
        [SerializeField, HideInInspector] private List<OverrideActionEventDataPack> overrideDataList_;

        public List<OverrideActionEventDataPack> OverrideDataList
        {
            get
            {
                if (overrideDataList_ == null)
                {
                    overrideDataList_ = new List<OverrideActionEventDataPack>();
                }

                // Outside play mode, each read drops the packs that match the IsNull test.
                if (Application.isPlaying == false)
                {
                    overrideDataList_.RemoveAll(o => o.IsNull());
                }
                return overrideDataList_;
            }
            set => overrideDataList_ = value;
        }

        /// <summary>
        /// Replaces any pack for the same reference menu, so packs added this way number at most
        /// one per menu. It uses the field directly, so the backing list must already exist.
        /// </summary>
        public void UseOverrideDataPack(OverrideActionEventDataPack useTarget)
        {
            overrideDataList_.RemoveAll(o => o.ReferenceMenu == useTarget.ReferenceMenu);
            overrideDataList_.Add(useTarget);
        }

        public bool IsOverrideDataPackUsing(OverrideActionEventDataPack target)
        {
            return overrideDataList_.Contains(target);
        }
        

        public void ClearOverrideDataPack(ActionEventDataMenu baseDataPack)
        {
            overrideDataList_.RemoveAll(o => o.ReferenceMenu == baseDataPack);
        }

        public bool AnyOverrideDataPack(ActionEventDataMenu baseDataPack)
        {
            return overrideDataList_.Exists(o => o.ReferenceMenu == baseDataPack);
        }

        /// <summary>
        /// Returns the first pack in list order whose reference menu matches, or null.
        /// </summary>
        public OverrideActionEventDataPack GetOverrideDataPack(ActionEventDataMenu baseDataPack)
        {
            foreach (var d in OverrideDataList)
            {
                if (d.ReferenceMenu == baseDataPack)
                {
                    return d;
                }
            }

            return null;
        }

        /// <summary>
        /// Overrides are applied once here; later changes to the list need an explicit call to
        /// CreateOverrideDataPack.
        /// </summary>
        private void Start()
        {
            CreateOverrideDataPack();
        }

        //一意の基礎情報を持つlayerを探して上書きする
        public void CreateOverrideDataPack()
        {
            var machineList = getMachineList();

            
            foreach (var d in OverrideDataList)
            {
                // This query is lazy and runs only in the assignment loop below. Once a machine
                // gets a clone it no longer matches the reference menu, so a second pack for the
                // same menu finds no machines.
                var targetMachine = machineList.Where(m => m.Menu == d.ReferenceMenu);
                var newMenu = d.ReferenceMenu.Clone();
                
                foreach (var o in d.OverrideInfoList)
                {
                    var overrideData = o.OverrideData;
                    // Skipping placeholder entries lets those clips keep the reference data.
                    if (overrideData.IsNull()) continue;
                
                    // Removing first keeps a single entry per clip. Both steps use the override
                    // data's own Clip, so if it differs from o.Reference.Clip, the reference entry
                    // stays and the override is added as another clip.
                    newMenu.RemoveClipData(overrideData.Clip);
                    newMenu.AddData(overrideData);
                }

                foreach (var m in targetMachine)
                {
                    m.Menu = newMenu;
                }
            }
            

        }

        /// <summary>
        /// Returns an empty list when this GameObject has no Animator. Otherwise it returns the
        /// controller's LayerAnimationEventMachine state behaviours.
        /// </summary>
        private List<LayerAnimationEventMachine> getMachineList()
        {
            var targetMachineList = new List<LayerAnimationEventMachine>();
            if (TryGetComponent<Animator>(out var animator))
            {
                targetMachineList = animator.GetBehaviours<LayerAnimationEventMachine>().ToList();
            }

            return targetMachineList;
        }
    }
}
