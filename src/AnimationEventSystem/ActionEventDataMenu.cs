/*
 * Maps animation clips to ActionEventData assets through a serialized list of clip and data pairs,
 * using two separate lookup paths. In the editor, TryGetMenuStruct reads a cache dictionary that
 * is rebuilt lazily and checked against the list. In play mode, SetUpPlayModeData builds a
 * clip-to-data dictionary once and PlayModeTryGetEventData reads only that dictionary, so later
 * list edits are not seen until setup runs again. Outside play mode, every read of EditDataList
 * drops null or incomplete entries. For duplicate clips, both dictionaries keep the first entry in
 * list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimationEventSystem
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ActionEventDataMenu", menuName = "アニメーションイベントデータ/新規メニューを作成")]
    public class ActionEventDataMenu : ScriptableObject
    {
            /// <summary>
            /// This list is the only stored state. Both dictionaries are derived from it and are
            /// not serialized.
            /// </summary>
            [SerializeReference] private List<MenuStruct> allData_;
            private Dictionary<AnimationClip, ActionEventData> clipDataDictionary_;
            private Dictionary<AnimationClip, MenuStruct> searchDataDictionary_;

            public List<MenuStruct> EditDataList
            {
                get
                {
                    if (allData_ == null)
                    {
                        allData_ = new List<MenuStruct>();
                    }

                    // Because pruning runs on every editor read, a MenuStruct added with a null
                    // Clip or EventData disappears at the next access. In play mode, entries are
                    // left as they are.
                    if (Application.isPlaying == false)
                    {
                        allData_.RemoveAll(v => v == null || v.IsEmpty());
                    }

                    return allData_;
                }
                set
                {
                    allData_ = value;
                }

            }

            //常にチェックしたくないけど、とりあえず常にチェックする
            private void checkSearchDataDic()
            {
                if (searchDataDictionary_ == null)
                {
                    searchDataDictionary_ = new();
                }

                // The cache is only rebuilt here when counts differ; a hit that no longer matches
                // the list is caught at lookup, which then forces a rebuild.
                if (searchDataDictionary_.Count != EditDataList.Count)
                {
                    resetSearchDic();
                }
            }

            /// <summary>
            /// Runs only after checkSearchDataDic has created the dictionary.
            /// </summary>
            private void resetSearchDic()
            {
                searchDataDictionary_.Clear();
                foreach (var d in EditDataList)
                {
                    // TryAdd keeps the first entry for a duplicate clip, as in play mode.
                    searchDataDictionary_.TryAdd(d.Clip,d);
                }
            }
            
            
            /// <summary>
            /// Clears and rebuilds the dictionary and skips incomplete entries. It must run before
            /// PlayModeTryGetEventData, which reads only this dictionary.
            /// </summary>
            public void SetUpPlayModeData()
            {
                if (clipDataDictionary_ == null)
                {
                    clipDataDictionary_ = new Dictionary<AnimationClip, ActionEventData>();
                }
                
                clipDataDictionary_.Clear();
                foreach (var s in EditDataList)
                {
                    if (s.Clip != null && s.EventData != null)
                    {
                        clipDataDictionary_.TryAdd(s.Clip,s.EventData);
                    }
                }
            }
            
            public void AddMenuStruct(MenuStruct data)
            {
                EditDataList.Add(data);
            }
            
            /// <summary>
            /// The clip is copied from data.Clip at call time; changing data.Clip later does not
            /// update this entry.
            /// </summary>
            public void AddData(ActionEventData data)
            {
                AddMenuStruct(new MenuStruct()
                {
                    Clip = data.Clip,
                    EventData = data
                });
            }

            /// <summary>
            /// Removal goes by clip, so it also removes other entries that share data's clip even
            /// if they point at different data.
            /// </summary>
            public void RemoveTargetData(ActionEventData data)
            {
                RemoveClipData(data.Clip);
            }

            public void RemoveClipData(AnimationClip clip)
            {
                EditDataList.RemoveAll(v => v.Clip == clip);
            }

            public void ClearMenu()
            {
                EditDataList.Clear();
            }

            /// <summary>
            /// A cached hit is accepted only if that MenuStruct is still in the list; otherwise the
            /// cache is rebuilt and the lookup tried once more. For example, if the list is
            /// replaced through the setter with one of the same length, the stale hit fails
            /// Contains and forces the rebuild. Contains is a linear scan, so each hit costs a pass
            /// over the list.
            /// </summary>
            public bool TryGetMenuStruct(AnimationClip clip, out MenuStruct menuStruct)
            {
                if (clip == null)
                {
                    menuStruct = null;
                    return false;
                }
                
                checkSearchDataDic();
                
                if (searchDataDictionary_.TryGetValue(clip, out menuStruct) && EditDataList.Contains(menuStruct))
                {
                    return true;
                }
                else
                {
                    resetSearchDic();
                    if (searchDataDictionary_.TryGetValue(clip, out menuStruct))
                    {
                        return true;
                    }

                    menuStruct = null;
                    return false;
                }
            }
            
            //自分でチェックしないといけない
            public bool TryGetEventData(AnimationClip clip, out ActionEventData data)
            {
                if (TryGetMenuStruct(clip, out var menuStruct))
                {
                    data = menuStruct.EventData;
                    return true;
                }
                else
                {
                    data = null;
                    return false;
                }
            }

            /// <summary>
            /// With a null clip, Dictionary.TryGetValue throws ArgumentNullException instead of
            /// returning false.
            /// </summary>
            public bool PlayModeTryGetEventData(AnimationClip clip, out ActionEventData data)
            {
                return clipDataDictionary_.TryGetValue(clip, out data);
            }

            /// <summary>
            /// Compares EventData by reference, so a different asset with the same contents does
            /// not count.
            /// </summary>
            public bool IsExistData(ActionEventData data)
            {
                var nonNullEntries = EditDataList.Where(v => v != null);
                return nonNullEntries.Any(v => v.EventData == data);
            }

            /// <summary>
            /// The copy is shallow: a new list holding the same MenuStruct objects. The
            /// dictionaries are not copied, so the clone needs SetUpPlayModeData before play-mode
            /// lookups.
            /// </summary>
            public ActionEventDataMenu Clone()
            {
                var clone = CreateInstance<ActionEventDataMenu>();
                clone.EditDataList = EditDataList.ToList();
                return clone;
            }

            [Serializable]
            public class MenuStruct
            {
                public AnimationClip Clip;
                public ActionEventData EventData;

                public bool IsEmpty()
                {
                    return Clip == null || EventData == null;
                }
            }
            
    }
}
