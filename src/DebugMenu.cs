// The debug menu: a tree built from DebugMenuInfo rows whose leaves call the listener's methods by name, and lists pushed on top of it (OpenTree).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The menu is a stack of levels; the top level takes the choice (Select). Choosing an item with children opens
/// them as a new level; choosing a leaf calls the listener's public method named by its Action (optional
/// parameters get their defaults). An item's Shortcut, a KeyCode name such as "F6", calls its action directly. The
/// object is created on first use if the scene has none.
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

    public bool IsShown { get; private set; }

    /// <summary>
    /// Open levels, root first.
    /// </summary>
    public IReadOnlyList<Level> Levels => levels_;

    public RenriRia.Debug.InputArgumentField ArgumentField =>
        argumentField_ != null ? argumentField_ : argumentField_ = GetComponentInChildren<RenriRia.Debug.InputArgumentField>(true);

    public static void Open(Item root, object listener, bool show)
    {
        var menu = Instance;
        menu.listener_ = listener;
        menu.levels_.Clear();
        menu.push(root);
        menu.shortcuts_.Clear();
        menu.addShortcuts(root);
        menu.IsShown = show;
    }

    /// <summary>
    /// Shows names as a new level; choosing entry i calls onSelect(i). The level stays open until closed.
    /// </summary>
    public static void OpenTree(string title, IReadOnlyList<string> names, Action<int> onSelect)
    {
        var menu = Instance;
        menu.levels_.Add(new Level { Title = title, Names = names, OnSelect = onSelect });
        menu.IsShown = true;
    }

    /// <summary>
    /// Chooses entry index of the top level (what a click on its button does).
    /// </summary>
    public void Select(int index)
    {
        if (levels_.Count == 0) return;
        var level = levels_[levels_.Count - 1];
        if (index >= 0 && index < level.Names.Count) level.OnSelect(index);
    }

    public void Hide() => IsShown = false;

    /// <summary>
    /// Closes the top depth levels; the root stays.
    /// </summary>
    public void Close(int depth)
    {
        var count = Math.Min(depth, levels_.Count - 1);
        if (count > 0) levels_.RemoveRange(levels_.Count - count, count);
    }

    /// <summary>
    /// Back to the root level, hidden.
    /// </summary>
    public void CloseAll()
    {
        Close(levels_.Count);
        Hide();
    }

    void Update()
    {
        foreach (var (key, action) in shortcuts_)
        {
            if (Input.GetKeyDown(key)) invoke(action);
        }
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
