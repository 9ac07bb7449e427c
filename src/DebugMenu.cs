// The debug menu: a tree built from DebugMenuInfo rows whose leaves call the listener's methods by name, and lists pushed on top of it (OpenTree).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu is a stack of levels; the top level takes the choice (Select). Choosing an item with children opens
/// them as a new level; choosing a leaf calls the listener's public method named by its Action (optional
/// parameters get their defaults). An item's Shortcut, a KeyCode name such as "F6", calls its action directly. The
/// object is created on first use if the scene has none.
/// While shown it draws the top level on its own canvas: the title, a button a name (a click or submit on it chooses
/// it) and, while a sub-level is open, a back row that closes it; the first row is selected. F12 shows the menu from
/// its root and hides it.
/// </summary>
public class DebugMenu : MonoBehaviour
{
    public class Item
    {
        public string Name;
        public string Action;
        public string Shortcut;
        public List<Item> Children = new List<Item>();
    }

    public class Level
    {
        public string Title;
        public IReadOnlyList<string> Names;
        internal Action<int> OnSelect;
    }

    static DebugMenu instance_;

    public static DebugMenu Instance
    {
        get
        {
            if (instance_ != null) return instance_;
            instance_ = FindObjectOfType<DebugMenu>();
            if (instance_ != null) return instance_;
            var go = new GameObject(nameof(DebugMenu));
            DontDestroyOnLoad(go);
            return instance_ = go.AddComponent<DebugMenu>();
        }
    }

    private readonly List<Level> levels_ = new List<Level>();
    private readonly List<(KeyCode Key, string Action)> shortcuts_ = new List<(KeyCode, string)>();
    private object listener_;
    private RenriRia.Debug.InputArgumentField argumentField_;
    private bool usable_;
    private GameObject view_;
    private TMPro.TextMeshProUGUI title_;
    private readonly List<Button> rows_ = new List<Button>();
    // The level whose entry is being chosen (Select).
    private Level choosing_;

    const KeyCode ToggleKey = KeyCode.F12;
    const string BackName = "戻る";

    public bool IsShown { get; private set; }

    /// <summary>
    /// Open levels, root first.
    /// </summary>
    public IReadOnlyList<Level> Levels => levels_;

    /// <summary>
    /// The panel that asks an action for a value, on the menu's canvas (the debug panel "InputArgumentField" the first
    /// time); its button hands the typed text on.
    /// </summary>
    public RenriRia.Debug.InputArgumentField ArgumentField
    {
        get
        {
            if (argumentField_ != null) return argumentField_;
            argumentField_ = ResourceCache.Create<RenriRia.Debug.InputArgumentField>("InputArgumentField").GetAwaiter().GetResult();
            argumentField_.transform.SetParent(view_.transform, false);
            argumentField_.gameObject.SetActive(true);
            argumentField_.GetComponentInChildren<Button>(true)?.onClick.AddListener(argumentField_.Invoke);
            argumentField_.Close();
            return argumentField_;
        }
    }

    /// <summary>
    /// Sets the tree, hidden; usable: the toggle key may show it.
    /// </summary>
    public static void Open(Item root, object listener, bool usable)
    {
        var menu = Instance;
        menu.listener_ = listener;
        menu.levels_.Clear();
        menu.push(root);
        menu.shortcuts_.Clear();
        menu.addShortcuts(root);
        menu.usable_ = usable;
        menu.IsShown = false;
        menu.draw();
    }

    /// <summary>
    /// Shows names as a new level; choosing entry i calls onSelect(i). The level stays open until closed. A level that
    /// opens itself again (the same title) while one of its entries is chosen is redrawn in place (a switch showing its
    /// new value).
    /// </summary>
    public static void OpenTree(string title, IReadOnlyList<string> names, Action<int> onSelect)
    {
        var menu = Instance;
        var level = new Level { Title = title, Names = names, OnSelect = onSelect };
        if (menu.choosing_ != null && menu.levels_.Count > 1 && menu.levels_[menu.levels_.Count - 1] == menu.choosing_ && menu.choosing_.Title == title)
            menu.levels_[menu.levels_.Count - 1] = level;
        else menu.levels_.Add(level);
        menu.IsShown = true;
        menu.draw();
    }

    /// <summary>
    /// Chooses entry index of the top level (what a click on its button does).
    /// </summary>
    public void Select(int index)
    {
        if (levels_.Count == 0) return;
        var level = levels_[levels_.Count - 1];
        if (index >= 0 && index < level.Names.Count)
        {
            choosing_ = level;
            try { level.OnSelect(index); }
            finally { choosing_ = null; }
        }
        draw();
    }

    public void Hide()
    {
        IsShown = false;
        draw();
    }

    /// <summary>
    /// Closes the top depth levels; the root stays.
    /// </summary>
    public void Close(int depth)
    {
        var count = Math.Min(depth, levels_.Count - 1);
        if (count > 0) levels_.RemoveRange(levels_.Count - count, count);
        draw();
    }

    /// <summary>
    /// Back to the root level, hidden.
    /// </summary>
    public void CloseAll()
    {
        Close(levels_.Count);
        Hide();
    }

    void Awake()
    {
        view_ = new GameObject("View", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        view_.transform.SetParent(transform, false);
        view_.SetActive(false);
        var canvas = view_.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 100;
        title_ = place(new GameObject("Title", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)), 0).GetComponent<TMPro.TextMeshProUGUI>();
    }

    void Update()
    {
        if (usable_ && Input.GetKeyDown(ToggleKey))
        {
            Close(levels_.Count);
            IsShown = !IsShown;
            draw();
        }

        // A new scene's event system starts with nothing selected: the shown menu takes the selection again.
        var events = EventSystem.current;
        if (view_.activeSelf && events != null && events.currentSelectedGameObject == null && rows_.Count > 0 && rows_[0].IsActive()) rows_[0].Select();

        foreach (var (key, action) in shortcuts_)
        {
            if (Input.GetKeyDown(key)) invoke(action);
        }
    }

    /// <summary>
    /// Shows the top level while shown, selecting its first row; hidden, lets go of the selection.
    /// </summary>
    private void draw()
    {
        var shown = IsShown && levels_.Count > 0;
        view_.SetActive(shown);
        var events = EventSystem.current;
        if (!shown)
        {
            if (events != null && events.currentSelectedGameObject != null && events.currentSelectedGameObject.transform.IsChildOf(view_.transform))
                events.SetSelectedGameObject(null);
            return;
        }

        var level = levels_[levels_.Count - 1];
        var names = levels_.Count > 1 ? level.Names.Append(BackName).ToList() : level.Names;
        title_.text = level.Title ?? nameof(DebugMenu);
        while (rows_.Count < names.Count) rows_.Add(row(rows_.Count));
        for (var i = 0; i < rows_.Count; i++)
        {
            rows_[i].gameObject.SetActive(i < names.Count);
            if (i >= names.Count) continue;
            rows_[i].GetComponent<TMPro.TextMeshProUGUI>().text = names[i];
            rows_[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? rows_[i - 1] : null, selectOnDown = i + 1 < names.Count ? rows_[i + 1] : null };
        }

        if (names.Count > 0) rows_[0].Select();
    }

    private Button row(int index)
    {
        var button = place(new GameObject("Row" + index, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(Button)), index + 1).GetComponent<Button>();
        // The back row follows the level's names.
        button.onClick.AddListener(() =>
        {
            if (index < levels_[levels_.Count - 1].Names.Count) Select(index);
            else Close(1);
        });
        return button;
    }

    /// <summary>
    /// Puts a line of the view at that line from the top left.
    /// </summary>
    private GameObject place(GameObject go, int line)
    {
        var rect = (RectTransform)go.transform;
        rect.SetParent(view_.transform, false);
        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0f, 1f);
        rect.sizeDelta = new Vector2(640f, 32f);
        rect.anchoredPosition = new Vector2(16f, -16f - 32f * line);
        return go;
    }

    private void push(Item item) =>
        levels_.Add(new Level { Title = item.Name, Names = item.Children.Select(c => c.Name).ToList(), OnSelect = i => choose(item.Children[i]) });

    private void choose(Item item)
    {
        if (item.Children.Count > 0) push(item);
        else invoke(item.Action);
    }

    private void addShortcuts(Item item)
    {
        if (!string.IsNullOrEmpty(item.Shortcut) && Enum.TryParse(item.Shortcut, true, out KeyCode key)) shortcuts_.Add((key, item.Action));
        foreach (var child in item.Children) addShortcuts(child);
    }

    private void invoke(string action)
    {
        if (string.IsNullOrEmpty(action) || listener_ == null) return;
        var method = listener_.GetType().GetMethod(action, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
        if (method == null)
        {
            Logger.LogWarning($"no debug action {action}", nameof(DebugMenu));
            return;
        }

        try
        {
            method.Invoke(method.IsStatic ? null : listener_, method.GetParameters().Select(_ => Type.Missing).ToArray());
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }
}
