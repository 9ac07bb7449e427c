/*
 * Drives a Dropdown over a list of GameObjects and reports the chosen object through myEvent, with
 * option 0 being a placeholder that reports null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestMotionSelectObject : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown;
    [SerializeField] private List<GameObject> dropOptions = new List<GameObject>();

    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<GameObject> { }
    [SerializeField]
    private MyEvent myEvent = null;

    // ２．イベント登録処理部
    private void Awake()
    {
        dropdown.AddOptions(new List<string> { "----" });
        dropdown.onValueChanged.AddListener((a) =>
        {
            OnValueChanged();
        });
    }

    // ※任意（リスト構造） デバッグ目的で追加
    public void SetList(List<GameObject> gameobjects)
    {
        dropdown.ClearOptions();
        // Copies the list, so later changes to the caller's list do not shift the indices shown.
        this.dropOptions = new(gameobjects);

        var data = dropOptions.Select(x => x.name).ToList();
        data.Insert(0, "----");

        dropdown.AddOptions(data);
    }

    // ３．イベントで呼び出される処理内容
    public void OnValueChanged()
    {
        // Option n maps to dropOptions[n - 1] because the placeholder sits at index 0; e.g. value
        // 2 reports the second object.
        myEvent.Invoke(dropdown.value == 0 ? null : dropOptions[dropdown.value - 1]);
    }
}
