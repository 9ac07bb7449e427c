/*
 * Keeps track of which item type pack is focused, moving left or right through the list without
 * wrapping. Each focus change clamps the index, shows only the focused pack's cursor and updates
 * the optional name label. Callers can ask whether a type belongs to the focused pack.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UtageExtensions;

public class ItemTypePanel : MonoBehaviour
{
    [Label("選択アイテムパックの名前")]
    [SerializeField]
    private TextMeshProUGUI selectionPackName_;

    [Label("アイテムタイプの選択肢")]
    [ReorderableList, SerializeField] private List<ItemTypeDisplayPack> itemTypePanelOptionList_;

    [Label("デフォルト選択")]
    [AllowNesting, SerializeField] public ItemTypeDisplayPack defaultFocusItemTypeSetting;

    private int currentFocusingIndex_;
    public int CurrentFocusingIndex => currentFocusingIndex_;

    public bool IsIncludeInCurrentFocusType(Game.ItemType type)
    {
        // True when any entry in the focused pack has this type.
        return itemTypePanelOptionList_[currentFocusingIndex_].TypeList.Any(v => v.ItemType == type);
    }

    public void Init(int initIndex = -1)
    {
        // FindIndex gives -1 when the default pack is not in the list, which focusOnNextIndex
        // clamps to 0.
        var index = itemTypePanelOptionList_.FindIndex(v=>v == defaultFocusItemTypeSetting);

        // -1 means no explicit start, so the default pack is used; any other value overrides it
        // and is clamped.
        if (initIndex != -1)
        {
            index = initIndex;
        }
        
        focusOnNextIndex(index);
    }

    public void ChangeToRightType()
    {
        focusOnNextIndex(currentFocusingIndex_+1);
    }
    
    public void ChangeToLeftType()
    {
        focusOnNextIndex(currentFocusingIndex_-1);
    }

    private void focusOnNextIndex(int index)
    {
        // Keeps focus at the ends: on the last of four packs, moving right passes 4, which clamps
        // back to 3.
        index = Mathf.Clamp(index, 0, itemTypePanelOptionList_.Count - 1);
        currentFocusingIndex_ = index;

        for (int i = 0; i < itemTypePanelOptionList_.Count; i++)
        {
            // Turns on only the focused pack's cursor and turns off all the others.
            itemTypePanelOptionList_[i].Cursor.enabled = i == currentFocusingIndex_;
        }

        // The name label is optional; without it only the cursors change.
        if (selectionPackName_ != null)
        {
            selectionPackName_.text = itemTypePanelOptionList_[currentFocusingIndex_].DisplayPackName;
        }
    }
}
