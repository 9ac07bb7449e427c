/*
 * Builds a list of pooled views from a list of entry objects: spacers, subtitle lines and
 * before/after rows, each cloned from one of three templates. Set replaces the whole list on each
 * call, and while building it remembers rows flagged for delayed display, keyed by their entry
 * object, and rows flagged for a delayed flash. DisplayLazyInfo later reveals one remembered row
 * by its entry, and DisplayLazyFlashInDiff flashes the flagged rows in order; Clear, which Set
 * calls first, empties both lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    /// <summary>
    /// 能力値の差分情報を表示します。
    /// </summary>
    public partial class ItemDiffContainer : MonoBehaviour
    {
        /// <summary>
        /// 空白の部分
        /// </summary>
        [SerializeField, Label("空白")]
        private PoolBehaviour space_;
        
        /// <summary>
        /// 能力値の差分情報
        /// </summary>
        [SerializeField, Label("差の表示")]
        private ItemDiff itemDiff_;

        /// <summary>
        /// サブタイトル
        /// </summary>
        [SerializeField, Label("Sub Title")]
        private GrowingInfoSubTitle subTitle_;
        
        /// <summary>
        /// 差分情報を設定したい時に呼び出します。
        /// </summary>
        /// <param name="diffInfos">表示したい差分情報のリスト</param>
        public void Set(params DiffContainerInfoBase[] diffInfos)
        {
            // The params form copies the arguments into a list and defers to the list overload.
            Set(diffInfos.ToList());
        }
        
        /// <summary>
        /// 差分情報を設定したい時に呼び出します。
        /// </summary>
        /// <param name="diffInfoList">表示したい差分情報のリスト</param>
        public void Set(List<DiffContainerInfoBase> diffInfoList)
        {
            // Clearing first releases every view from the previous call, so the container shows
            // exactly this list; an empty list leaves it empty.
            Clear();
            
            foreach(DiffContainerInfoBase diffContainerInfo in diffInfoList)
            {
                // Entries are matched by type and create views in list order; an entry that is
                // none of Space, SubTitle or IDiffInfoData creates nothing.
                switch (diffContainerInfo)
                {
                    // 上下の情報と少し離すための処理
                    case Space space:
                    {
                        space_.CreateOrReuse(null, true);
                        break;
                    }
                    // サブタイトル情報
                    case SubTitle subTitle:
                    {
                        var subTitleView = subTitle_.CloneSelf();
                        subTitleView.Set(subTitle.SubTitleText);
                        break;
                    }
                    // 差分情報
                    case ItemDiff.IDiffInfoData diffInfo:
                    {
                        var differ = itemDiff_.CloneSelf();
                        differ.Set(diffInfo);
                        // A lazy row is created inactive and stays hidden until DisplayLazyInfo
                        // gets the same entry object.
                        differ.gameObject.SetActiveEx(!diffInfo.IsLazyDisplay);
                        if (diffInfo.IsLazyDisplay)
                        {
                            // Dictionary.Add throws on a duplicate key, so one entry object may
                            // appear only once with IsLazyDisplay set in a single Set call.
                            lazyDisplayDic_.Add(diffInfo, differ);
                        }

                        if (diffInfo.IsLazyFlashInDiff)
                        {
                            // Flagged rows flash in the order they were added here.
                            lazyFlashInDiffList_.Add(differ);
                        }
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// リセット
        /// </summary>
        public void Clear()
        {
            // Both lookups are emptied along with the pooled views, so they never point at views
            // released here.
            space_.ReleaseAll();
            itemDiff_.ReleaseAll();
            subTitle_.ReleaseAll();
            lazyDisplayDic_.Clear();
            lazyFlashInDiffList_.Clear();
        }
        
        /// <summary>
        /// 遅延する情報を表示します。
        /// </summary>
        /// <param name="lazyInfo">表示したい情報</param>
        public void DisplayLazyInfo(ItemDiff.IDiffInfoData lazyInfo)
        {
            // 情報が遅延して表示する情報ではないなら、抜ける
            if (!lazyDisplayDic_.TryGetValue(lazyInfo, out var lazyInfoView))
            {
                // An entry that the latest Set did not register as lazy is ignored.
                return;
            }
            
            lazyInfoView.gameObject.SetActiveEx(true);
            // The opening animation is not awaited, so the method returns as soon as the row is
            // active.
            lazyInfoView.PlayLazyInfoAnimation().Forget();
        }
        
        /// <summary>
        /// 遅延したちらつかせる処理を起動します。
        /// </summary>
        public async UniTask DisplayLazyFlashInDiff()
        {
            // Each flash is awaited before the next starts: three raised stats play three flashes
            // in turn, and this task ends after the last.
            foreach (var diff in lazyFlashInDiffList_)
            {
                await diff.PlayLazyFlashInDiff();
            }
        }

        /// <summary>
        /// 遅延表示情報
        /// </summary>
        private Dictionary<ItemDiff.IDiffInfoData, ItemDiff> lazyDisplayDic_ = new Dictionary<ItemDiff.IDiffInfoData, ItemDiff>();
        /// <summary>
        /// 遅延したちらつかせる表示情報リスト
        /// </summary>
        private List<ItemDiff> lazyFlashInDiffList_ = new List<ItemDiff>();

        /// <summary>
        /// 空白の情報
        /// </summary>
        public class Space : DiffContainerInfoBase
        {
        }

        /// <summary>
        /// サブタイトル情報
        /// </summary>
        public class SubTitle : DiffContainerInfoBase
        {
            /// <summary>
            /// サブタイトルの文章
            /// </summary>
            public string SubTitleText { get; set; }
        }
        
        /// <summary>
        /// Text comparison whose Growing is set by the caller instead of being derived from values.
        /// </summary>
        public class StringDiffInfo : DiffContainerInfoBase, ItemDiff.IDiffInfoData
        {
            /// <summary>
            /// 表示したい差分情報のタイトル
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// 比較したい前の差分情報の値
            /// </summary>
            public string OriDesc { get; set; }

            /// <summary>
            /// 比較したい後の差分情報の値
            /// </summary>
            public string NewDesc { get; set; }

            /// <summary>
            /// 差分情報の成果が上がるのかどうか
            /// </summary>
            public ItemDiff.GrowingType Growing { get; set; }
            
            /// <summary>
            /// 遅延して表示するか
            /// </summary>
            public bool IsLazyDisplay { get; set; }
            
            /// <summary>
            /// 遅延してちらつかせるフラグがあるか
            /// </summary>
            public bool IsLazyFlashInDiff { get; set; }
        }

        /// <summary>
        /// 数値での差分情報
        /// </summary>
        public class NumberDiffInfo : DiffContainerInfoBase, ItemDiff.IDiffInfoData
        {
            /// <summary>
            /// 表示したい差分情報のタイトル
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// 比較したい前の差分情報の値
            /// </summary>
            public string OriDesc => OriValue.ToString();

            /// <summary>
            /// 比較したい後の差分情報の値
            /// </summary>
            public string NewDesc => NewValue.ToString();

            /// <summary>
            /// 差分情報の成果
            /// </summary>
            public ItemDiff.GrowingType Growing => OriValue == NewValue ? ItemDiff.GrowingType.Same : (OriValue < NewValue ? ItemDiff.GrowingType.Up : ItemDiff.GrowingType.Down);
            
            /// <summary>
            /// 遅延して表示するか
            /// </summary>
            public bool IsLazyDisplay { get; set; }
            
            /// <summary>
            /// 遅延してちらつかせるフラグがあるか
            /// </summary>
            public bool IsLazyFlashInDiff { get; set; }

            /// <summary>
            /// Growing compares these exactly: 10 to 12 gives Up, 12 to 10 Down and 10 to 10 Same;
            /// OriDesc and NewDesc are their default ToString text.
            /// </summary>
            public float OriValue, NewValue;
        }
    }
}
