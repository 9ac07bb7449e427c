/*
 * Drives a Dropdown over a list of strings and reports the chosen string through myEvent, reading
 * dropOptions at the same index the dropdown shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestMotionSelectText : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown;
    [SerializeField] private List<string> dropOptions = new List<string>();

    [System.Serializable]
    private class MyEvent : UnityEngine.Events.UnityEvent<string> { }
    [SerializeField]
    private MyEvent myEvent = null;

    // ２．イベント登録処理部
    private void Awake()
    {
        // The placeholder is appended after the serialized entries, so it is the last option, not
        // the first.
        dropOptions.Add("----");
        dropdown.AddOptions(dropOptions);
        dropdown.onValueChanged.AddListener((a) =>
        {
            OnValueChanged();
        });
    }

    // ３．イベントで呼び出される処理内容
    public void OnValueChanged()
    {
        myEvent.Invoke(dropOptions[dropdown.value]);
    }

    // ※任意（リスト構造） デバッグ目的で追加
    public void SetData(List<string> list)
    {
        dropOptions = new List<string>(list);

        dropdown.ClearOptions();
        dropdown.AddOptions(list);
    }
}
