/*
 * Shows a long scrollable list by keeping scene objects only for rows near the visible area.
 * SetItems stores plain data wrapped in indexed ScrollItems; each Update, redraw asks the owner
 * component to create objects for items entering the visible row range and to delete those leaving
 * it, then resize sets the content height from the item count. Rows are a fixed pitch of
 * ItemHeight plus Margin, laid out in ColumnNum columns from the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollListBehaviour : MonoBehaviour
{
    public interface IScrollListOwner
    {
        GameObject CreateItem(ScrollItem item);

        void DeleteItem(ScrollItem item);
    }

    public class ScrollItem
    {
        public int Index;
        public System.Object Data;
        public GameObject Obj;
    }

    public GameObject Owner;
    public ScrollRect ScrollRect;
    public int MarginTop = 0;
    public int MarginBottom = 0;
    public int MarginLeft = 0;
    public int MarginRight = 0;
    public int Margin = 0;
    public int ItemHeight = 200;
    public int ItemExtent = 0;
    public GameObject EmptyText;
    public int ColumnNum = 1;
    public int ItemWidth = 200;
    public int ColumnMargin = 0;

    public List<ScrollItem> items_ = new List<ScrollItem>();
    public IList<ScrollItem> Items => items_;

    /// <summary>
    /// Taken from Owner in Awake; redraw and clearAllItems call it to build and release item
    /// objects.
    /// </summary>
    private IScrollListOwner listOwner_ = null;
    private float cachedContentHeight_ = 0;

    public void Awake()
    {
        if (Owner != null)
        {
            listOwner_ = Owner.GetComponent<IScrollListOwner>();
        }
    }

    public void Update()
    {
        redraw();
        resize();
    }

    public void RedrawAll()
    {
        // Releasing every object first makes redraw rebuild each visible item, so changed data is
        // shown at once.
        clearAllItems();
        redraw();
        resize();
    }

    public void SetItems(IEnumerable<System.Object> items)
    {
        // clear all
        clearAllItems();
        int i = 0;

        items_.Clear();

        foreach (var item in items)
        {
            // Indices run from 0 in input order; redraw compares them with the visible index
            // range.
            items_.Add(new ScrollItem() { Index = i++, Data = item });
        }
    }

    /// <summary>
    /// Integer math: with ColumnNum 2, MarginTop 10, Margin 5, ItemHeight 100, ItemWidth 200,
    /// ColumnMargin 20, MarginLeft 0, index 5 is row 2, column 1, giving y -10-210-50 = -270 and x
    /// 220+100 = 320.
    /// </summary>
    public Vector2 GetItemPosition(int index)
    {
        var row = index / ColumnNum;
        var y = -MarginTop - row * (Margin + ItemHeight) - ItemHeight / 2;

        float x = 0;
        if (ColumnNum <= 1)
        {
            x = MarginLeft;
        }
        else
        {
            var column = index % ColumnNum;
            x = MarginLeft + column * (ColumnMargin + ItemWidth) + ItemWidth / 2;
        }

        return new Vector2(x, y);
    }

    private void redraw()
    {
        var rt = ScrollRect.GetComponent<RectTransform>();
        var rect = rt.rect;

        // calc screen top and bottom position
        var top = ScrollRect.content.offsetMax.y - ItemExtent;
        var bottom = ScrollRect.content.offsetMax.y + rect.height + ItemExtent;

        // Example: top 350, bottom 850, MarginTop 10, pitch 105 gives rows 3 up to 8 (exclusive);
        // with 2 columns that is indices 6 to 15.
        var beginRow = Mathf.FloorToInt(1.0f * (top - MarginTop) / (Margin + ItemHeight));
        var endRow = Mathf.CeilToInt((bottom - MarginTop * 1.0f) / (Margin + ItemHeight));

        var beginIndex = beginRow * ColumnNum;
        var endIndex = endRow * ColumnNum;

        // create object for item
        foreach (var item in items_)
        {
            if (item.Index >= beginIndex && item.Index < endIndex)
            {
                if (item.Obj == null)
                {
                    item.Obj = listOwner_.CreateItem(item);
                    item.Obj.transform.SetParent(ScrollRect.content.transform, false);

                    var itemRt = item.Obj.GetComponent<RectTransform>();

                    var row = item.Index / ColumnNum;
                    var y = -MarginTop - row * (Margin + ItemHeight) - ItemHeight / 2;

                    float x = 0;
                    // One column anchors at top center, so x is an offset from the middle; several
                    // columns anchor at top left and x points at each column's center.
                    if (ColumnNum <= 1)
                    {
                        itemRt.anchorMax = new Vector2(0.5f, 1f);
                        itemRt.anchorMin = new Vector2(0.5f, 1f);

                        x = MarginLeft;
                    }
                    else
                    {
                        var column = item.Index % ColumnNum;

                        itemRt.anchorMax = new Vector2(0f, 1f);
                        itemRt.anchorMin = new Vector2(0f, 1f);

                        x = MarginLeft + column * (ColumnMargin + ItemWidth) + ItemWidth / 2;
                    }

                    itemRt.anchoredPosition = new Vector2(x, y);
                    item.Obj.SetActive(true);
                }
            }
            else
            {
                if (item.Obj != null)
                {
                    // The owner decides what happens to the object; the item only forgets it so a
                    // later scroll back creates a new one.
                    listOwner_.DeleteItem(item);
                    item.Obj = null;
                }
            }
        }

        if (EmptyText != null)
        {
            EmptyText.SetActive(items_.Count <= 0);
        }
    }

    private void resize()
    {
        var rt = ScrollRect.GetComponent<RectTransform>();
        var rect = rt.rect;

        var ContentRowNum = Mathf.CeilToInt(1.0f * items_.Count / ColumnNum);

        // set ContentHegiht length
        float ContentHegiht = MarginTop + MarginBottom + (ContentRowNum * (ItemHeight + Margin)) - Margin;
        // Content is never shorter than the viewport.
        if (ContentHegiht < rect.height)
        {
            ContentHegiht = rect.height;
        }

        // sizeDelta is written only when the height changes, although resize runs every frame.
        if (cachedContentHeight_ != ContentHegiht)
        {
            cachedContentHeight_ = ContentHegiht;
            ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, ContentHegiht);
        }
    }

    public void clearAllItems()
    {
        // clear all
        foreach (var item in items_)
        {
            if (item.Obj != null)
            {
                listOwner_.DeleteItem(item);
                item.Obj = null;
            }
        }
    }
}
