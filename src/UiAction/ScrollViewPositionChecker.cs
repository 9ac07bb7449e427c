/*
 * Keeps a ScrollRect's content placed so the item at a selected index is in view, using a focus
 * mode read from ScrollViewInfo at construction. The constructor re-anchors the content to the top
 * or the vertical middle of its parent. Update then computes an anchored Y from the index, the
 * child count and one child's height. Top mode moves only when the selection leaves a band kept
 * PaddingChildCount items from each edge. Middle mode rewrites the position on every call.
 */
using System;
using UnityEngine;
using UtageExtensions;

namespace UiAction
{
    /// <summary>
    /// ScrollView の中のスクロール位置をセットする
    /// </summary>
    public class ScrollViewPositionChecker
    {
        private ScrollViewInfo target_;

        private ScrollFocusType focusType_;

        [Serializable]
        public enum ScrollFocusType
        {
            AtTop,         // ScrollContentの一番上
            AtMiddle,      // ScrollContentの真ん中
        }

        public ScrollViewPositionChecker (ScrollViewInfo target)
        {
            target_ = target;
            // The focus type is copied once, so later changes on ScrollViewInfo neither re-anchor
            // nor change Update.
            focusType_ = target_.FocusType;

            setContentAnchor();
        }

        /// <summary>
        /// RectのAnchorの位置をFocusTypeによって変更する
        /// </summary>
        private void setContentAnchor()
        {
            var anchorMin = target_.TargetScrollRect.content.anchorMin;
            var anchorMax = target_.TargetScrollRect.content.anchorMax;
            var pivot = target_.TargetScrollRect.content.pivot;

            switch( focusType_ )
            {
                case ScrollFocusType.AtTop:
                    // Stretches across the width and pins to the top edge, so anchored Y 0 shows
                    // the first item at the top and a larger Y scrolls further down.
                    anchorMin = new Vector2(0,1);
                    anchorMax = new Vector2(1,1);
                    pivot = new Vector2(0.5f, 1f);
                    break;
                
                case ScrollFocusType.AtMiddle:
                    // Pins the pivot to the middle, which checkMiddleUpdate's centered offset
                    // relies on.
                    anchorMin = new Vector2(0,0.5f);
                    anchorMax = new Vector2(1,0.5f);
                    pivot = new Vector2(0.5f, 0.5f);
                    break;
                
                // An unlisted focus type leaves anchors and pivot as they were.
                default:
                    return;
            }

            target_.TargetScrollRect.content.anchorMin = anchorMin;
            target_.TargetScrollRect.content.anchorMax = anchorMax;
            target_.TargetScrollRect.content.pivot = pivot;
        }

        /// <summary>
        /// スクロールリストを更新する
        /// </summary>
        public void Update(int selectingIndex)
        {
            float newPosY = 0;

            var totalCount = target_.TargetScrollRect.content.childCount;
            // Every child is treated as having the height of ContentChildRectTransform.
            var singleHeight = target_.ContentChildRectTransform.sizeDelta.y;

            bool needUpdate = false;

            switch( focusType_ )
            {
                case ScrollFocusType.AtTop:
                    needUpdate = checkTopUpdate(selectingIndex, totalCount, singleHeight, out newPosY);
                    break;
                
                case ScrollFocusType.AtMiddle:
                    needUpdate = checkMiddleUpdate(selectingIndex, totalCount, singleHeight, out newPosY);
                    break;
                default:
                    return;
            }

            // When no update is needed the content keeps its current position; the zero written to
            // newPosY is not applied.
            if( needUpdate )
            {
                target_.TargetScrollRect.content.SetAnchoredPositionY(newPosY);
            }
        }

        private bool checkTopUpdate(int selectingIndex, int totalCount, float singleHeight, out float newPosY)
        {
            // 現在の位置
            var nowPosY = target_.TargetScrollRect.content.anchoredPosition.y;

            // 必要な位置
            var currentSelectPosInContentY = selectingIndex * singleHeight;
            var needUpdate = true;

            // Positionの設定
            // [slect] == currentPos && slect ==  content.topPos + Padding
            if( selectingIndex < target_.PaddingChildCount || selectingIndex > totalCount - target_.PaddingChildCount )
            {
                // 更新不必要
                newPosY = 0;
                needUpdate = false;
            }
            // 上にスクロールする
            else if( currentSelectPosInContentY < nowPosY + target_.PaddingChildCount * singleHeight )
            {
                // Puts the selection PaddingChildCount rows below the top; e.g. padding 2, height
                // 50 and index 5 give 150.
                newPosY = (selectingIndex - target_.PaddingChildCount) * singleHeight;
            }
            // 下にスクロールする
            else if( currentSelectPosInContentY > nowPosY + target_.TargetScrollRect.viewport.rect.height - target_.PaddingChildCount  * singleHeight)
            {
                // 上側にPaddingがあるので、下側と総数合わせをするためにPadding分余計に入れる
                newPosY = selectingIndex * singleHeight - (target_.TargetScrollRect.viewport.rect.height - target_.PaddingChildCount * singleHeight);
            }
            else
            {
                newPosY = 0;
                needUpdate = false;
            }
            
            return needUpdate;
        }

        /// <summary>
        /// 要素が常に中央にあるように更新する
        /// </summary>
        private bool checkMiddleUpdate(int selectingIndex, int totalCount, float singleHeight, out float newPosY)
        {
            // Offsets from half the content height; e.g. 10 items of 40 with index 7 gives 280 −
            // 200 = 80. It always reports true, so middle mode writes the position on every call.
            newPosY = singleHeight * selectingIndex - (singleHeight * totalCount) / 2.0f;   
            return true;
        }
    }
}
