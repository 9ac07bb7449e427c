/*
 * Keeps one entry of a serialized list of controller-type choices focused by enabling only that
 * entry's cursor; Init sets the starting index, and the left and right methods step it by one.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using UnityEngine;

public class ControllerTypePanel : MonoBehaviour
{
    [Label("コントローラーの選択肢")]
    [SerializeField]
    [ReorderableList]
    private List<ControllerTypeDisplayPick> controllerTypeDisplayPickList_;

    public void Init(int fousingIndex)
    {
        founsOnNextIndex(fousingIndex);
    }
    public void ChangeToRightType()
    {
        founsOnNextIndex(currentFousingIndex_ + 1);
    }

    public void ChangeToLeftType()
    {
        founsOnNextIndex(currentFousingIndex_ - 1);
    }

    private void founsOnNextIndex(int index)
    {
        // Clamping means there is no wrap-around: Init(-1) focuses index 0, and stepping right
        // from the last entry stays on it.
        index = Mathf.Clamp(index, 0, controllerTypeDisplayPickList_.Count - 1);
        currentFousingIndex_ = index;
        for (int i = 0; i < controllerTypeDisplayPickList_.Count; i++)
        {
            controllerTypeDisplayPickList_[i].Currsor.enabled = i == currentFousingIndex_;
        }
        
    }

    private int currentFousingIndex_ = -1;
}
