/*
 * Ties an ActionEventDataMenu to a list of OverrideInfo entries. Each entry pairs one of the
 * menu's MenuStruct entries with replacement ActionEventData, which may be null. Setting
 * ReferenceMenu calls CheckReference, which keeps the list in step with the menu. Overrides and
 * lookups match entries by their Reference's Clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimationEventSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "OverrideActionEventDataPack", menuName = "アニメーションイベントデータ/新規Overrideメニューを作成")]
    public class OverrideActionEventDataPack : ScriptableObject
    {
        [SerializeReference] private ActionEventDataMenu referenceMenu_;
        [SerializeReference] private List<OverrideInfo> overrideInfoList_;


        public ActionEventDataMenu ReferenceMenu
        {
            get => referenceMenu_;
            set
            {
                referenceMenu_ = value;
                CheckReference();
            }
        }

        public List<OverrideInfo> OverrideInfoList
        {
            get
            {
                if (overrideInfoList_ == null)
                {
                    overrideInfoList_ = new List<OverrideInfo>();
                }
                return overrideInfoList_;
            }
            set => overrideInfoList_ = value;
        }

        /// <summary>
        /// Tries three ways in order: update existing entries with the same clip, wrap the menu's
        /// own entry for that clip, or build a MenuStruct that is not in the menu. An entry built
        /// the third way is dropped by the next CheckReference, because the menu's list does not
        /// contain it.
        /// </summary>
        public void AddOverrideData(ActionEventData overrideData)
        {
            if (tryAddToCurrentOverrideData(overrideData))
            {
                return;
            }

            // ReferenceMenu must be set whenever no existing entry matches the clip.
            if (ReferenceMenu.TryGetMenuStruct(overrideData.Clip, out var menu))
            {
                OverrideInfoList.Add(new OverrideInfo(menu,overrideData));
                return;
            }

            //ない場合空白データ作る
            var newMenu = new ActionEventDataMenu.MenuStruct()
            {
                Clip = overrideData.Clip,
                EventData = overrideData
            };
            OverrideInfoList.Add(new OverrideInfo(newMenu,overrideData));
        }

        /// <summary>
        /// Updates every entry with a matching clip, not just the first, and reports whether any
        /// matched.
        /// </summary>
        private bool tryAddToCurrentOverrideData(ActionEventData overrideData)
        {
            var result = false;
            foreach (var o in OverrideInfoList)
            {
                if (o.Reference.Clip == overrideData.Clip)
                {
                    o.OverrideData = overrideData;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces the list with a filtered copy, so a list a caller obtained earlier is no longer
        /// the live one.
        /// </summary>
        public void RemoveOverrideData(AnimationClip clip)
        {
            OverrideInfoList =
                OverrideInfoList
                    .Where(o => o.Reference.Clip != clip)
                    .ToList();
        }

        /// <summary>
        /// Returns the first match. The out value can be null even when the result is true, because
        /// CheckReference adds placeholders with no override.
        /// </summary>
        public bool TryGetEventData(AnimationClip clip, out ActionEventData overrideData)
        {
            foreach (var o in OverrideInfoList)
            {
                if (o.Reference.Clip == clip)
                {
                    overrideData = o.OverrideData;
                    return true;
                }
            }

            overrideData = null;
            return false;
        }

        public bool IsDataExist(ActionEventData data)
        {
            return OverrideInfoList.AnyFast(o => o.OverrideData == data);
        }

        /// <summary>
        /// Contains compares MenuStruct objects by reference. Surviving entries keep their order
        /// and new null-override placeholders are appended in menu order. Reading EditDataList
        /// outside play mode also prunes the menu's incomplete entries.
        /// </summary>
        public void CheckReference()
        {
            if (ReferenceMenu == null) return;

            OverrideInfoList =
                OverrideInfoList
                    .Where(o => ReferenceMenu.EditDataList.Contains(o.Reference))
                    .ToList();


            var needUpdateDataList =
                ReferenceMenu.EditDataList
                .Where(d => OverrideInfoList.AnyFast(o => o.Reference == d) == false)
                .ToList();
            
            foreach (var d in needUpdateDataList)
            {
                OverrideInfoList.Add(new OverrideInfo(d,null));
            }
        }


        [Serializable]
        public class OverrideInfo
        {
            public ActionEventDataMenu.MenuStruct Reference;
            public ActionEventData OverrideData;

            public OverrideInfo(ActionEventDataMenu.MenuStruct reference, ActionEventData overrideData)
            {
                Reference = reference;
                OverrideData = overrideData;
            }
        }
    }
}
