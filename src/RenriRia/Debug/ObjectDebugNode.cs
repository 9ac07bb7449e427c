// A row of the per-object debug menu (ObjectDebugMenu's item): its button runs the node on the selected object.
using Scrmizu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RenriRia.Debug
{
    /// <summary>
    /// Shows a NodeData's name; its button runs the node's callback, or its ObjectDebugListener action on the target,
    /// and opens the sub-menu the action gives (or the node's children) next to this row's menu.
    /// </summary>
    public class ObjectDebugNode : MonoBehaviour, IInfiniteScrollItem
    {
        static readonly ObjectDebugListener listener_ = new ObjectDebugListener();

        [SerializeField] private TextMeshProUGUI name_ = null;
        [SerializeField] private Button button_ = null;
        NodeData data_;

        void Awake() => button_.onClick.AddListener(run);

        public void UpdateItemData(object data)
        {
            data_ = (NodeData)data;
            name_.SetText(data_.Name);
            gameObject.SetActive(true);
        }

        public void Hide() => gameObject.SetActive(false);

        void run()
        {
            var menu = ObjectDebug.Current;
            var sub = data_.Children.Count > 0 ? data_ : null;
            if (data_.Callback != null) data_.Callback();
            else if (!string.IsNullOrEmpty(data_.Action))
                sub = typeof(ObjectDebugListener).GetMethod(data_.Action, new[] { typeof(GameObject) }).Invoke(listener_, new object[] { data_.Target }) as NodeData;
            if (sub == null || menu == null) return;
            // The menus sit in order under the menu pool: the ones right of this row's menu give way to the sub-menu.
            menu.DeleteTree(GetComponentInParent<ObjectDebugMenu>().transform.GetSiblingIndex());
            menu.CreateMenu(sub);
        }
    }
}
