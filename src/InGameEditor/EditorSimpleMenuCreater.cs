/*
 * Builds a simple in-game editor menu of text buttons grouped into pages. EditorSimpleMenuCreater
 * registers itself as Instance in Awake and clones the Container template to make the Main page.
 * BindNewButton then makes sure the requested group's page exists and clones ButtonTemplate into
 * it. The first button bound to a new group also creates that page with a Back button and puts an
 * entry button for it on Main; these two buttons swap which page is active and what ScrollRect
 * scrolls. BindNewButton relies on Awake having created Main first.
 */
using UniRx;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace InGameEditor
{
    public struct BaseButtonInfo
    {
        public UnityAction Action;
        public string ButtonTitle;
        public bool AutoToggleButton;
        public object Param;
        /// <summary>
        /// The constructor overloads differ only in whether a caller may pass AutoToggleButton and
        /// Param; any left out default to false and null.
        /// </summary>
        public BaseButtonInfo(UnityAction action, string buttonTitle, bool autoToggleButton = false, object param = null)
        {
            Action = action;
            ButtonTitle = buttonTitle;
            AutoToggleButton = autoToggleButton;
            Param = param;
        }
        public BaseButtonInfo(UnityAction action, string buttonTitle, object param = null)
        {
            Action = action;
            ButtonTitle = buttonTitle;
            AutoToggleButton = false;
            Param = param;
        }
        public BaseButtonInfo(UnityAction action, string buttonTitle)
        {
            Action = action;
            ButtonTitle = buttonTitle;
            AutoToggleButton = false;
            Param = null;
        }
    }
    public class EditorSimpleMenuCreater : MonoBehaviour
    {
        public static EditorSimpleMenuCreater Instance;
        public GameObject ButtonTemplate;
        public Transform Container;
        public ScrollRect ScrollRect;
        /// <summary>
        /// Maps each group to its page; Main is added in Awake and other groups on first use.
        /// </summary>
        public Dictionary<UiMenuEnum.MenuGroupNameList, Transform> MenuDic = new Dictionary<UiMenuEnum.MenuGroupNameList, Transform>();

        public const UiMenuEnum.MenuGroupNameList MainRoot = UiMenuEnum.MenuGroupNameList.Main;
        private UiMenuEnum.MenuGroupNameList currentRoot_;
        private Transform mainRoot_;
        public void Awake()
        {
            Instance = this;
            mainRoot_ = createNewRoot(UiMenuEnum.MenuGroupNameList.Main);
            mainRoot_.gameObject.SetActive(true);
        }
        private Transform createNewRoot(UiMenuEnum.MenuGroupNameList rootName)
        {
            // The Container object acts as a template: each page is a copy placed beside it under
            // the same parent, and it starts hidden.
            Transform newRoot = Instantiate(Container, Container.parent);
            newRoot.gameObject.name =  rootName.ToString();
            newRoot.gameObject.SetActive(false);
            if (!MenuDic.ContainsKey(rootName))
            {
                MenuDic.Add(rootName, newRoot.transform);
            }
            else
            {
                // An already registered group keeps its existing page; the new copy is destroyed
                // at once, and the existing page is hidden before it is returned.
                DestroyImmediate(newRoot.gameObject);
                MenuDic[rootName].gameObject.SetActive(false);
                return MenuDic[rootName];
            }
            return newRoot;
        }
        private void checkIsHasRoot(UiMenuEnum.MenuGroupNameList root,out Transform container)
        {
            currentRoot_ = root;
            if (!MenuDic.ContainsKey(root))
            {
                // Only the first bind to a group reaches here, so each page gets one Back button
                // and Main gets one entry button for it.
                createNewRoot(root);

                UnityAction callback1 = () =>
                {
                    MenuDic[root].gameObject.SetActive(false);
                    mainRoot_.gameObject.SetActive(true);
                    ScrollRect.content = mainRoot_.GetComponent<RectTransform>();
                };
                var backButtonInfo = new BaseButtonInfo(callback1, "Back");

                UnityAction callback = () =>
                {
                    MenuDic[root].gameObject.SetActive(true);
                    mainRoot_.gameObject.SetActive(false);
                    ScrollRect.content = MenuDic[root].GetComponent<RectTransform>();
                };
                var newButtonInfo = new BaseButtonInfo(callback, root.ToString());
                BindNewButton(backButtonInfo, root);
                BindNewButton(newButtonInfo, UiMenuEnum.MenuGroupNameList.Main);
            }

            container =  MenuDic[root];
        }
        public void BindNewButton(BaseButtonInfo baseButtonInfo, UiMenuEnum.MenuGroupNameList root = UiMenuEnum.MenuGroupNameList.Main)
        {
            Transform container = mainRoot_;
            // Binding to Main adds no Back or entry button, because Awake already registered Main.
            checkIsHasRoot(root, out container);
            setupButton(baseButtonInfo, container);
        }

        private void setupButton(BaseButtonInfo baseButtonInfo, Transform container)
        {
            // Instantiate keeps the template's active state, so the clone is activated only after
            // its text and listeners are set.
            var buttonGameObject = Instantiate(ButtonTemplate, container);
            var button = buttonGameObject.GetComponent<Button>();
            var textMesh = buttonGameObject.GetComponentInChildren<TextMeshProUGUI>();

            textMesh.text = baseButtonInfo.ButtonTitle;
            button.onClick.AddListener(baseButtonInfo.Action);
            if (baseButtonInfo.AutoToggleButton)
            {
                button.onClick.AddListener(() =>
                {
                    Image image = button.GetComponent<Image>();
                    // Flips the button's Image between white and red on each click; any other
                    // starting color becomes white on the first click.
                    image.color = image.color == Color.white ? Color.red : Color.white;
                });
            }
            buttonGameObject.SetActive(true);
        }
    }
}
