/*
 * Sizes a GridLayoutGroup's RectTransform to hold whole rows for a data count, and shifts a
 * ScrollRect's content vertically so the selected UI object stays inside a padded band.
 * GetElementCount rounds the count up to a full row, with ColumnCount × RowCount as the minimum.
 * CheckSize uses that count to set width and height from cell size, spacing and the layout's own
 * padding. UpdatePosition reads EventSystem.current and compares world Y positions.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UiAction
{
    /// <summary>
    /// GridLayoutGroupが表示する要素数を設定するヘルパー
    /// </summary>
    [Serializable]
    public class GridLayoutGroupElementCountSettingData
    {
        [Label("調整するターゲット"), AllowNesting]
        public GridLayoutGroup TargetLayoutGroup;

        [Label("列(Column) 個数"), AllowNesting]
        public int ColumnCount;

        [Label("行(Row) 個数"), AllowNesting]
        public int RowCount;

        [Label("スクロールComponent")] [SerializeField]
        private ScrollRect scrollRect_;

        /// <summary>
        /// 上下の Padding
        /// 左右は他の制御でパディングとターゲット EquipmentItemBlock の横幅が合致してるため、ない
        /// <seealso href="Prefabs/UiPrefabs/DetailMenu/EquipmentListBlock.prefab"/>
        /// </summary>
        [Serializable]
        private struct Padding
        {
            public float Top;
            public float Bottom;
        }

        [Label("Padding"), SerializeField, AllowNesting] private Padding padding_;


        /// <summary>
        /// セットした列数 と列数から求められるブロック総数を乗算した数
        /// </summary>
        public int ElementTotalCount => ColumnCount * RowCount;

        /// <summary>
        /// ブロック内の 本来の表示数 ( あくまで UIState の Ui.Nodes としての表示数 )
        /// </summary>
        /// <returns></returns>
        public int GetElementCount(int showUPListCount)
        {
            // Below the grid's capacity the full capacity is used, e.g. 3 columns × 2 rows with 4
            // items gives 6.
            if( showUPListCount < ElementTotalCount )
            {
                return ElementTotalCount;
            }

            // The remainder counts items in the last partial row; e.g. 3 columns and 7 items give
            // 1, so 2 are added for 9.
            int extraRow = showUPListCount % ColumnCount;
            if( extraRow == 0 )
            {
                // ex. (9,3) 新規エレメントはいらない
                return showUPListCount;
            }

            int elementCountDelta = ColumnCount - extraRow;

            // ex. (4,3) 1つ生成する
            //     (5,3) 1つ生成する
            return showUPListCount + elementCountDelta;
        }

        /// <summary>
        /// 列数からブロックの全長を取得し、サイズを調整する
        /// <para><seealso cref="UpdatePosition"/> と対となるメソッド</para>
        /// </summary>
        public void CheckSize(int dataCount = 0)
        {
            var elementCount  = GetElementCount(dataCount);
            var preciseColumn = ColumnCount;
            // Division is exact because both branches of GetElementCount return a multiple of
            // ColumnCount.
            var preciseRow    = elementCount / preciseColumn;

            // n cells have n−1 gaps; e.g. 3 columns of width 100, spacing 10 and padding 5+5 give
            // 5+5+20+300 = 330.
            var extraSpaceX = (preciseColumn - 1) * TargetLayoutGroup.spacing.x;
            var extraSpaceY = ( preciseRow - 1 )  * TargetLayoutGroup.spacing.y;

            var contentSizeX = TargetLayoutGroup.cellSize.x * preciseColumn;
            var contentSizeY = TargetLayoutGroup.cellSize.y * preciseRow;

            var thisRt = TargetLayoutGroup.transform.RectTransform();

            var adjustSizeX = TargetLayoutGroup.padding.left +
                              TargetLayoutGroup.padding.right + extraSpaceX + contentSizeX;
            thisRt.SetSizeX(adjustSizeX);

            var adjustSizeY = TargetLayoutGroup.padding.top +
                              TargetLayoutGroup.padding.bottom + extraSpaceY + contentSizeY;
            thisRt.SetSizeY(adjustSizeY);
        }

        /// <summary>
        /// スクロールビューに対するスクロール位置を更新する
        /// <para><seealso cref="CheckSize"/> と対となるメソッド</para>
        /// </summary>
        public void UpdatePosition()
        {
            var currentEventSystem = EventSystem.current;
            if( currentEventSystem == null )
            {
                Debug.LogWarning("EventSystem.current は null です。 スクロール更新しない");
                return;
            }
            // With nothing selected there is nothing to scroll to, so the content stays put.
            if( currentEventSystem.currentSelectedGameObject == null ) { return; }

            var selected = currentEventSystem.currentSelectedGameObject.transform.RectTransform();
            var scrollRT = scrollRect_.transform.RectTransform();

            // The band runs from the scroll rect's Y down by its sizeDelta height, shrunk by Top
            // and Bottom padding.
            var visibleBoundUp = scrollRT.position.y - padding_.Top;
            var visibleBoundDown = scrollRT.position.y - scrollRT.sizeDelta.y + padding_.Bottom;
            float deltaY = 0;

            // Above the band gives a negative delta that moves content down, below gives a
            // positive one; e.g. bound 500 and selection at 520 gives −20, and inside the band the
            // delta stays 0.
            if( selected.position.y > visibleBoundUp )
            {
                deltaY = visibleBoundUp - selected.position.y;
            }
            else if( selected.position.y < visibleBoundDown )
            {
                deltaY = visibleBoundDown - selected.position.y;
            }
            
            scrollRect_.content.AddPositionY(deltaY);
        }
    }
}
