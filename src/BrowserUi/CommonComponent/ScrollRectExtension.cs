/*
 * Keeps a ScrollRect's GridLayoutGroup content sized to its active children and scrolls so the
 * selected child stays in view. Each LateUpdate, checkSize counts the active children and rounds
 * the count up with GetElementCount. It resizes the content only when that count has changed.
 * updatePosition then takes the EventSystem's selection, or the first active child when nothing is
 * selected, and shifts the content's anchored position. The inspector column and row counts fix
 * the grid's minimum size, and the scroll direction decides which of them grows.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// ScrollRectの拡張
    /// </summary>
    public class ScrollRectExtension : MonoBehaviour
    {
        /// <summary>
        /// スクロール方向
        /// </summary>
        [Label("スクロール方向")]
        [SerializeField] private ScrollDirection scrollDirection_ = ScrollDirection.Vertical;
        /// <summary>
        /// 列(Column) 個数
        /// </summary>
        [Label("列(Column) 個数")]
        [SerializeField] private int columnCount_;
        /// <summary>
        /// 行(Row) 個数
        /// </summary>
        [Label("行(Row) 個数")]
        [SerializeField] private int rowCount_;
        /// <summary>
        /// 更新Frame数
        /// </summary>
        [Label("更新Frame数")]
        [SerializeField] private int updateFrame_;
        
        /// <summary>
        /// 最新の要素数
        /// </summary>
        private int newestElementCount = 0;
        
        /// <summary>
        /// テンポラリとしてレイアウトと要素の大きさを加えておくパディング
        /// </summary>
        private Padding padding_;

        /// <summary>
        /// 含むコンテナやScrollRect_のレイアウト
        /// </summary>
        private GridLayoutGroup layoutGroup_;

        /// <summary>
        /// ScrollRectのキャッシュ
        /// </summary>
        private ScrollRect scrollRect_;

        /// <summary>
        /// 常にスクロールContent内の要素の数
        /// </summary>
        private int elementTotalCount_ => columnCount_ * rowCount_;

        /// <summary>
        /// スクロールする方向
        /// </summary>
        [System.Serializable]
        enum ScrollDirection
        {
            /// <summary>
            /// 下に増えるよ
            /// </summary>
            Vertical,
            /// <summary>
            /// 右に増えるよ
            /// </summary>
            Horizontal
        }
        
        /// <summary>
        /// 余白
        /// </summary>
        private struct Padding
        {
            /// <summary>
            /// Margins inside the viewport, used by checkVerticalPosition as scroll bounds.
            /// </summary>
            public float Top;
            public float Bottom;
        }

        /// <summary>
        /// 此処に近づいたら更新しようねみたいな
        /// </summary>
        private const int BUFFER_SIZE = 15;


        private void Awake()
        {
            scrollRect_ = this.GetComponentSafe<ScrollRect>();
            layoutGroup_ = scrollRect_.content.GetComponentSafe<GridLayoutGroup>();
            
            // Example: a cell 100 high gives margins of 50, so the view scrolls once the selected
            // cell's position comes within half a cell of the top or bottom edge.
            padding_.Top = padding_.Bottom = (layoutGroup_.cellSize.y / 2);
        }

        private void LateUpdate()
        {
            if (!gameObject.activeInHierarchy)
                return;
            
            checkSize();
            updatePosition();
        }

        /// <summary>
        /// サイズが変更されたかを見る
        /// </summary>
        private void checkSize()
        {
            // Example: with 3 columns and 2 rows, 4 active children give 6. When that matches
            // newestElementCount, the resize is skipped.
            var actualElementCount = GetElementCount(getCurrentElementCount());
            // ** 表示を最新の状態に修正 **
            if (actualElementCount == newestElementCount)
                return;
            
            int column = columnCount_;
            int row = rowCount_;
            
            if (scrollDirection_ == ScrollDirection.Vertical)
            {
                // Vertical grows downward: the column count stays fixed and rows follow the count.
                // GetElementCount always returns a multiple of the column count, so this divides
                // exactly, for example 6 / 3 = 2 rows.
                row = actualElementCount / column;
            }
            else
            {
                // Horizontal grows sideways: the row count stays fixed and columns are the count
                // divided by rows, rounded up. Example: 3 columns, 2 rows and 7 children round to
                // 9, and (9 + 1) / 2 gives 5 columns.
                column = (actualElementCount + row - 1) / row;
            }
                
            // 幅の計算
            var horizontalBetweenSizeTotal = (column - 1) * layoutGroup_.spacing.x;
            // Spacing lies only between cells, so n cells along an axis add n - 1 gaps.
            var verticalBetweenSizeTotal = (row - 1) * layoutGroup_.spacing.y;
            
            // 自分自身の大きさ 
            float selfWidth = (layoutGroup_.cellSize.x) * column;
            float selfHeight = (layoutGroup_.cellSize.y) * row;
            
            var content = layoutGroup_.transform.RectTransform();
            // Example: left and right padding of 10 each, plus 3 columns 100 wide with spacing 5,
            // gives 20 + 10 + 300 = 330.
            float newWidth = (layoutGroup_.padding.left + layoutGroup_.padding.right) + horizontalBetweenSizeTotal + selfWidth;
            content.SetSizeX(newWidth); // 余白 + 間隔 + 要素数 * 幅
            float newHeight = (layoutGroup_.padding.top + layoutGroup_.padding.bottom) + verticalBetweenSizeTotal + selfHeight;
            // Height gets BUFFER_SIZE extra, but width does not. Example: no padding, plus 2 rows
            // 100 high with spacing 5, gives 205 + 15 = 220.
            content.SetSizeY(newHeight + BUFFER_SIZE);
            
            // Stored only after resizing, so later frames with the same count return early.
            newestElementCount = actualElementCount;
        }

        /// <summary>
        /// 舞い表示をするか元にして
        /// 行列揃える
        /// </summary>
        /// <param name="toShowElementCount">舞い</param>
        /// <returns>表示する要素数</returns>
        public int GetElementCount(int toShowElementCount)
        {
            // Fewer than columnCount_ × rowCount_ still reports that full count, so the content
            // never shrinks below the grid. Example: a 3 × 2 grid showing 4 returns 6.
            if (toShowElementCount < elementTotalCount_)
            {
                return elementTotalCount_;
            }
            
            if(columnCount_ == 1)
            {
                // With one column, every count already fills whole rows.
                return toShowElementCount;
            }
            
            // Counts are rounded up to a multiple of columnCount_. Example: 3 columns and 8 shown
            // gives 8 % 3 = 2, so 1 is added for 9.
            int allowanceCount = toShowElementCount % columnCount_;
            if (allowanceCount == 0)
            {
                //綺麗に収まってる
                return toShowElementCount;
            }
            else
            {
                //足りない分＋
                int diffCount = columnCount_ - allowanceCount;
                return toShowElementCount + diffCount;
            }
        }

        /// <summary>
        /// 現在の舞い表示のする要素数
        /// </summary>
        /// <returns></returns>
        private int getCurrentElementCount()
        {
            int count = 0;
            for (int i = 0; i < scrollRect_.content.childCount; i++)
            {
                // Counts children by their own active flag, in any sibling order.
                if (scrollRect_.content.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }
            return count;
        }
        
        /// <summary>
        /// スクロール位置の更新
        /// </summary>
        private void updatePosition()
        {
            var currentEvent = EventSystem.current;
            if (currentEvent == null)
            {
                // Without an EventSystem this warns and skips scrolling on every frame it stays
                // missing.
                Logger.LogWarning("EventSystem.current は null です。 スクロール更新しない", "Ui");
                return;
            }
            if (currentEvent.currentSelectedGameObject == null)
            {
                // With nothing selected, the first active child is brought into view instead.
                setFirstPosition();
                return;
            }
            
            var selected = currentEvent.currentSelectedGameObject.transform;
            // Selections that are not direct children of the content leave the scroll position
            // untouched.
            if (selected.parent != scrollRect_.content.transform)
                return;
            
            var rect = selected.RectTransform();

            checkPosition(rect);
        }
        
        /// <summary>
        /// スクロール位置の確認
        /// </summary>
        /// <param name="target">選択した対象の場所</param>
        private void checkPosition(RectTransform target)
        {
            // The ScrollRect's own RectTransform is the viewport whose height bounds the vertical
            // check.
            var container = scrollRect_.transform.RectTransform();
            if(scrollDirection_ == ScrollDirection.Vertical)
                checkVerticalPosition(target, container);
            else
                checkHorizontalPosition(target, container);
            
        }
        
        /// <summary>
        /// 最初のスクロール位置を調整する
        /// </summary>
        private void setFirstPosition()
        {
            RectTransform firstElement = null;
            for (int i = 0; i < scrollRect_.content.childCount; i++)
            {
                var element = scrollRect_.content.GetChild(i);
                if (element.gameObject.activeSelf)
                {
                    firstElement = element.RectTransform();
                    break;
                }
            }

            // If no child is active, nothing scrolls.
            if (firstElement != null)
            {
                checkPosition(firstElement);
            }
            
        }

        /// <summary>
        /// 縦の確認
        /// </summary>
        /// <param name="selectTarget">選択対象</param>
        /// <param name="container">対象を包含するコンテナ</param>
        private void checkVerticalPosition(RectTransform selectTarget, RectTransform container)
        {
            // Lines are in the ScrollRect's local space, with y = 0 taken as the top edge and
            // -height as the bottom. Example: a viewport 500 high with margins of 50 gives lines
            // at -50 and -450.
            var topLine = -padding_.Top;
            var bottomLine = -container.sizeDelta.y + padding_.Bottom;
            var diff = 0f;
            
            var selfTargetPosition = scrollRect_.transform.InverseTransformPoint(selectTarget.position);
            // Example with those lines: a target at y = -20 is above the top line, so diff = -50 -
            // (-20) = -30. A target between the lines leaves diff at 0.
            if (selfTargetPosition.y > topLine)
            {
                // 選択対象が上へ行きすぎている
                diff = topLine - selfTargetPosition.y;
            }
            else if (selfTargetPosition.y < bottomLine)
            {
                //選択対象が下に行きすぎている
                diff = bottomLine - selfTargetPosition.y;
            }

            // The content's y moves by diff. Repeating this each frame pulls the target back
            // inside the lines.
            scrollRect_.content.RectTransform().SetAnchoredPositionY(
                scrollRect_.content.RectTransform().anchoredPosition.y + diff);
        }

        /// <summary>
        /// 横の確認
        /// </summary>
        /// <param name="selectTarget">選択対象</param>
        /// <param name="container">対象を包含するコンテナ</param>
        private void checkHorizontalPosition(RectTransform selectTarget, RectTransform container)
        {
            // Horizontal mode has no margins. The content moves until the target's local x is 0;
            // for example, a target at x = 120 shifts the content by -120.
            var selfTargetPosition = scrollRect_.transform.InverseTransformPoint(selectTarget.position);
            var diff = -selfTargetPosition.x;
            
            scrollRect_.content.RectTransform().SetAnchoredPositionX(scrollRect_.content.RectTransform().anchoredPosition.x + diff);
        }
        
    }
}
