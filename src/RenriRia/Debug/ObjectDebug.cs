/*
 * Right-click debug context menu run as a state machine. Initialize hides everything. SelectFigure
 * waits for a right-click release over an object that the subclass supplies. CreateMenu builds the
 * first menu from that object's node data, and Main handles clicks until the menu closes. Menus
 * are instantiated under menuPool_, tracked in menus_, and sized together inside contents_, which
 * is clamped to stay on the canvas. The click helpers record whether the physical or the virtual
 * mouse fired, so later position reads use that same device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Master;

namespace RenriRia.Debug
{
	public abstract class ObjectDebug : StateMachine<ObjectDebug.Status>
	{
		public enum Status
		{
			Initialize,
			SelectFigure,
			CreateMenu,
			Main
		}

		//各メニュー
		[SerializeField] private RectTransform contents_ = null;
		[SerializeField] private Transform menuPool_ = null;
		[SerializeField] private TextMeshProUGUI objectName_ = null;
		[SerializeField] private ObjectDebugMenu debugMenu_ = null;
		[SerializeField] private TextMeshProUGUI ruler_;

		/// <summary>
		/// Caps a menu's visible height at this many rows of NodeSize.
		/// </summary>
		public int MinNodeLength { get; } = 10;

		List<GameObject> menus_ = new List<GameObject>();
		GameObject currentSelected_ = null;
		RectTransform canvasRect_;
		Canvas parentCanvas_ = null;

		public static ObjectDebug Current { get; protected set; }

		public static bool Disable = false;

		public GameObject CurrentSelected => currentSelected_;

		/// <summary>
		/// Height of one menu row in canvas units.
		/// </summary>
		private const int NodeSize = 44;

		private enum MouseType
		{
			Default,
			Virtual,
		}

		/// <summary>
		/// Set by the click helpers below; MousePosition reads from the device recorded here.
		/// </summary>
		MouseType mouseType_ = MouseType.Default;
		protected abstract GameObject getCurrentSelectedObject();

		protected abstract string getObjectName(GameObject g);

		protected abstract NodeData getNodeData(GameObject g);

		/// <summary>
		/// canvasRect_ comes from the nearest Canvas at or above this object and is the reference
		/// size for all position maths; parentCanvas_ is set only when the direct parent holds a
		/// Canvas, otherwise sorting-order changes are skipped.
		/// </summary>
		protected void Awake()
		{
			canvasRect_ = GetComponentInParent<Canvas>().transform.RectTransform();
			if (base.transform_.parent == null) return;

			if (base.transform_.parent.TryGetComponent<Canvas>(out var canvas))
			{
				parentCanvas_ = canvas;
			}
		}

		protected override void onUpdate(Status status)
		{
			switch (status)
			{
				case Status.Initialize:
					processInitialize();
					break;
				case Status.SelectFigure:
					processObjectSelect();
					break;
				case Status.CreateMenu:
					processCreateMenu();
					break;
				case Status.Main:
					processSelectCommand();
					break;
			}
		}

		private void processInitialize()
		{
            contents_.gameObject.SetActive(false);
            setParentSortingOrder(0);
			setMode(Status.SelectFigure);
			// Current is cleared so no instance counts as the owner of an open menu until the next
			// selection.
			Current = null;
		}

		private void processObjectSelect()
		{
			// The right-click check runs first, so the subclass lookup happens only on a release;
			// currentSelected_ is overwritten even when the lookup returns null.
			if (GetRightClickUp() && (currentSelected_ = getCurrentSelectedObject()) != null)
			{
				Current = this;
                objectName_.SetText(getObjectName(currentSelected_));
				setMode(Status.CreateMenu);
			}
		}

		private void processCreateMenu()
		{
			menus_.Clear();
			//しかるべきオブジェクトを削除する
			for (int i = 0; i < menuPool_.transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays constant and
				// indexing by i reaches every child.
				Destroy(menuPool_.GetChild(i).gameObject);
			}

			// A new menu starts at the first page: the page is set before the page's nodes are taken.
			pageIndex_ = 0;
			var nodeLength = getNodeData(currentSelected_);

			pageCountText_.SetText($"{pageIndex_ + 1}");
			CreateMenu(nodeLength);
			setMode(Status.Main);
        }

        public void CreateMenu(NodeData tree)
        {
            var menu = GameObject.Instantiate(debugMenu_, menuPool_);
			menu.name = $"{menu}: {menus_.Count}";
			contents_.gameObject.gameObject.SetActive(true);
			menu.gameObject.SetActive(true);
			// The parent canvas is raised to 2 while a menu is open; processInitialize sets it
			// back to 0.
			setParentSortingOrder(2);
			menu.SetItemData(tree.Children);

			//最小幅を決める
			float minSize = 0;
			foreach (var value in tree.Children)
			{
				ruler_.SetText(value.Name);
				// ruler_ measures each label's preferred width, and the widest becomes the menu
				// width.
				minSize = Mathf.Max(minSize, ruler_.preferredWidth);
			}

			if (menus_.Count == 0)
			{	
				// Height is the row count times NodeSize, capped at MinNodeLength rows: 3 children
				// give 132, and 15 give min(440, 660) = 440.
				menu.Resize(minSize, Mathf.Min(MinNodeLength * NodeSize, NodeSize * tree.Children.Count));
			}
			else
			{
				// Unity's overloaded null check drops menus already destroyed, for example by
				// DeleteTree, before the new one is added.
				menus_ = menus_.Where(m => m != null).ToList();
				menu.Resize(minSize, Mathf.Min(MinNodeLength * NodeSize, NodeSize * tree.Children.Count));
            }

			menus_.Add(menu.gameObject);
            resizeContentFolder();

			// The first menu opens at the pointer; later menus keep the panel's current position
			// and are only re-clamped after the resize.
			if(menus_.Count == 1)
			{
                var content = mousePosition_;
                // mousePosition_ is measured from the canvas's bottom-left, and shifting it by
                // half the canvas size makes it centre-based like localPosition.
                content = changePositionToBaseOnCenter(content);
                content = getContentBestPosition(content);
                contents_.SetLocalPosition(content);
			}
			else
			{
				var content = contents_.localPosition;
				content = getContentBestPosition(content);
                contents_.SetLocalPosition(content);
            }
        }

		private void resizeContentFolder()
		{
			// Width is the larger of the summed menu widths and the page label's width; height is
			// the tallest menu plus one NodeSize row plus the page label's height.
			var width = Mathf.Max(menus_.Sum(v => v.transform.RectTransform().sizeDelta.x),
					  pageCountText_.rectTransform.sizeDelta.x);
			contents_.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			contents_.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, menus_.Max(v => v.transform.RectTransform().sizeDelta.y) + NodeSize +
			                                pageCountText_.rectTransform.sizeDelta.y);
		}

		private void processSelectCommand()
		{
            if (Disable)
            {
                return;
            }

            // A left press that hits no object named with "Node", no child of "PagingSystem", and
            // not the contents_ panel closes the menu.
            if (GetLeftClickDown())
            {
                //もし何もメニューに触れていなかったら終了
                var pointer = new PointerEventData(EventSystem.current);
                pointer.position = MousePosition();
                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, results);
                bool isSelected = results.Where(v => v.gameObject.name.Contains("Node") || v.gameObject.transform.parent.name.Contains("PagingSystem")
                                                     || v.gameObject.GetComponent<RectTransform>() == contents_).Count() > 0;

                if (isSelected == false)
                {
                    setMode(Status.Initialize);
                }
            }

            // A right press opens a fresh menu for whatever is under the pointer, or closes the
            // menu if nothing is there.
            if (GetRightClickDown())
            {
                if ((currentSelected_ = getCurrentSelectedObject()) != null)
                {
                    objectName_.SetText(getObjectName(currentSelected_));
                    setMode(Status.CreateMenu);
                }
                else
                {
                    setMode(Status.Initialize);
                }
            }
        }

		/// <summary>
		/// Keeps menus 0 to index and destroys the rest from the end, so DeleteTree(-1) removes
		/// them all.
		/// </summary>
		public void DeleteTree(int index)
		{
			while (menus_.Count > index + 1)
			{
				var target = menus_.Last();
				menus_.Remove(target);
				Destroy(target);
			}
		}

		void setParentSortingOrder(int sortingOrder)
		{
			if(parentCanvas_ is not null) 
			parentCanvas_.sortingOrder = sortingOrder;
        }

		Vector3 mousePosition_
		{
			get
			{
				var result = MousePosition();
				// Scales screen pixels to canvas units: on a 960-pixel-wide screen with a
				// 1920-wide canvas, x 480 becomes 960, which changePositionToBaseOnCenter then
				// turns into 0.
				result.x = result.x / Screen.width * canvasRect_.sizeDelta.x;
				result.y = result.y / Screen.height * canvasRect_.sizeDelta.y;
				result.z = transform.localPosition.z;
				return result;
			}
		}

		private Vector3 changePositionToBaseOnCenter(Vector3 baseOnLeftDown)
		{
			return baseOnLeftDown - new Vector3(canvasRect_.sizeDelta.x / 2, canvasRect_.sizeDelta.y / 2);
		}

		/// <summary>
		/// Clamps a centre-based position so the panel stays inside the canvas: with a 1920-wide
		/// canvas and a 400-wide panel, x is held in [-960, 560]; the y bounds also leave room for
		/// the page label.
		/// </summary>
		private Vector3 getContentBestPosition(Vector3 position)
		{
            var defaultWidth = canvasRect_.sizeDelta.x / 2;
            var defaultHeight = canvasRect_.sizeDelta.y / 2;
            position.x = Mathf.Clamp(position.x, -defaultWidth, defaultWidth - contents_.sizeDelta.x);
            position.y = Mathf.Clamp(position.y, -(defaultHeight - (contents_.sizeDelta.y + pageCountText_.rectTransform.sizeDelta.y)), defaultHeight);

			return position;
        }
		
		[SerializeField] protected TextMeshProUGUI pageCountText_ = null;
		protected int pageIndex_ = 0;

		public void PageNext()
		{
			PageUpdate(pageIndex_ + 1);
		}

		public void PageBack()
		{
			PageUpdate(pageIndex_ - 1);
		}

		public void PageUpdate(int pageIndex)
		{
			// The panel position is saved here and restored after the rebuild, because CreateMenu
			// re-clamps the position.
			var tmp = contents_.transform.localPosition;

            var menus = getFigureDebugItems(); 
			// The base getFigureDebugItems returns null, so paging does nothing unless a subclass
			// supplies items.
			if (menus == null || menus.Count() == 0) return;

			var maxIndex = menus.Max(v => v.PageIndex);
			var minIndex = menus.Min(v => v.PageIndex);
			// Requests outside the existing page numbers are clamped, so PageNext on the last page
			// shows that page again.
			pageIndex = Mathf.Clamp(pageIndex, minIndex, maxIndex);

            var batches = menus.Where(v => v.PageIndex == pageIndex);

            DeleteTree(-1);
            //ここにページを管理する
            if (batches.Count() > 0)
            {
                CreateMenu(NodeData.MakeTree(batches.Select(v =>
                new NodeData
                {
                    Name = v.Name,
                    Action = v.Action,
                    Target = CurrentSelected
                })));
            }

            pageIndex_ = pageIndex;
            contents_.SetLocalPosition(tmp);
            pageCountText_.SetText($"{pageIndex_ + 1}");
		}

		/// <summary>
		/// Supplies the items used for paging; each item's PageIndex decides which page it appears
		/// on.
		/// </summary>
		public virtual System.Collections.Generic.IEnumerable<FigureDebug> getFigureDebugItems()
		{
			return null;
		}

        //以下マウスの状態を判定する
        protected Vector3 MousePosition()
        {
            switch (mouseType_)
            {
                case MouseType.Default:
                    return Input.mousePosition;
                case MouseType.Virtual:
                    return DebugVirtualMouse.Instance.MousePosition();
            }

            return Input.mousePosition;
        }

        /// <summary>
        /// Each click helper checks the physical mouse first and records which device fired, so if
        /// both fire in one frame, Default wins.
        /// </summary>
        bool GetLeftClickUp()
        {
            if (Input.GetMouseButtonUp(0))
            {
                mouseType_ = MouseType.Default;
                return true;
            }
            else if (DebugVirtualMouse.Instance.GetButtonUp(VitualMouseButton.Left))
            {
                mouseType_ = MouseType.Virtual;
                return true;
            }

            return false;
        }

        bool GetLeftClickDown()
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseType_ = MouseType.Default;
                return true;
            }
            else if (DebugVirtualMouse.Instance.GetButtonDown(VitualMouseButton.Left))
            {
                mouseType_ = MouseType.Virtual;
                return true;
            }

            return false;
        }

        bool GetRightClickUp()
        {
            if (Input.GetMouseButtonUp(1))
            {
                mouseType_ = MouseType.Default;
                return true;
            }
            else if (DebugVirtualMouse.Instance.GetButtonUp(VitualMouseButton.Right))
            {
                mouseType_ = MouseType.Virtual;
                return true;
            }

            return false;
        }

        bool GetRightClickDown()
        {
            if (Input.GetMouseButtonDown(1))
            {
                mouseType_ = MouseType.Default;
                return true;
            }
            else if (DebugVirtualMouse.Instance.GetButtonDown(VitualMouseButton.Right))
            {
                mouseType_ = MouseType.Virtual;
                return true;
            }

            return false;
        }
    }
}
