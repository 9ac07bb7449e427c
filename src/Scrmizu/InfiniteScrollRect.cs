// Scroll list fed with data objects: each entry is shown by a clone of the item template (a child of the content with an IInfiniteScrollItem).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scrmizu
{
    public interface IInfiniteScrollItem
    {
        void UpdateItemData(object data);

        void Hide();
    }

    /// <summary>
    /// One item object per entry (the list is not virtualised); items beyond the data are hidden and reused later.
    /// </summary>
    public class InfiniteScrollRect : ScrollRect
    {
        [SerializeField] private GameObject itemBase_;

        private readonly List<object> itemData_ = new List<object>();
        private readonly List<IInfiniteScrollItem> items_ = new List<IInfiniteScrollItem>();

        public int Count => itemData_.Count;

        /// <summary>
        /// The entry at the top of the view.
        /// </summary>
        public int CurrentItemIndex { get; private set; }

        /// <summary>
        /// Scrolls the content so that entry index is at the top (items are as high as the template).
        /// </summary>
        public void MovePositionAt(int index)
        {
            CurrentItemIndex = Mathf.Clamp(index, 0, Mathf.Max(0, Count - 1));
            var height = template().transform is RectTransform rect ? rect.sizeDelta.y : 0f;
            var root = content;
            if (root != null) root.anchoredPosition = new Vector2(root.anchoredPosition.x, CurrentItemIndex * height);
        }

        public void AddItemData(object data)
        {
            itemData_.Add(data);
            show(itemData_.Count - 1);
        }

        public void SetItemData(IEnumerable<object> data)
        {
            template(); // hidden, with no data too
            itemData_.Clear();
            itemData_.AddRange(data);
            for (int i = 0; i < itemData_.Count; i++) show(i);
            hideFrom(itemData_.Count);
        }

        public void ClearItemData()
        {
            itemData_.Clear();
            hideFrom(0);
        }

        private void show(int index)
        {
            while (items_.Count <= index)
            {
                var item = Instantiate(template(), itemBase_.transform.parent, false);
                item.SetActive(true);
                items_.Add(item.GetComponent<IInfiniteScrollItem>());
            }

            items_[index].UpdateItemData(itemData_[index]);
        }

        private void hideFrom(int index)
        {
            for (int i = index; i < items_.Count; i++) items_[i].Hide();
        }

        /// <summary>
        /// The template is the first child of the content that has an IInfiniteScrollItem; it stays hidden.
        /// </summary>
        private GameObject template()
        {
            if (itemBase_ == null)
            {
                var root = content != null ? content : transform;
                itemBase_ = root.GetComponentInChildren<IInfiniteScrollItem>(true) is Component c ? c.gameObject : null;
            }

            itemBase_.SetActive(false);
            return itemBase_;
        }
    }
}
