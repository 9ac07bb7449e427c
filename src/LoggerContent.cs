/*
 * Displays one log entry as an infinite-scroll item, coloring warnings yellow and errors red with
 * TextMeshPro rich-text color tags, then showing the text and activating the object.
 */
using Scrmizu;
using TMPro;
using UnityEngine;

public class LoggerContent : MonoBehaviourEx, IInfiniteScrollItem
{
    public TextMeshProUGUI Content;

    public void UpdateItemData(object data)
    {
        LoggerContentData updateData = data as LoggerContentData;

        // Other levels are shown uncolored; the tagged text is written back into the passed data
        // object.
        switch (updateData.Level)
        {
            case Logger.Level.WARNING:
                updateData.LogText = $"<color=yellow>{updateData.LogText}</color>";
                break;
            case Logger.Level.ERROR:
                updateData.LogText = $"<color=red>{updateData.LogText}</color>";
                break;
        }

        Content.SetText(updateData.LogText);
        gameObject.SetActiveEx(true);
    }

    /// <summary>
    /// インターフェースで強制的に使わされるのを防止
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
}
