/*
 * Puts "Commit Id: " plus GameSetting.CommitId into a label when the game starts, or an empty
 * label if the id is empty.
 */
using TMPro;
using UnityEngine;

public class CommitId : MonoBehaviourEx
{
    [SerializeField]
    TextMeshProUGUI commitId_;

    void Start()
    {
        string commitId = GameSetting.CommitId;
        this.commitId_.SetText(commitId.IsNullOrEmpty() ? string.Empty : "Commit Id: " + GameSetting.CommitId, true);
    }
}
