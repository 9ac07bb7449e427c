/*
 * A pooled button that shows one input binding as an action label, a key label and an icon looked
 * up from the key name, and hands itself to a click callback. The struct below holds the row's
 * binding data; a rebind changes its key fields, and ToInputActionBinding maps OriginActionName,
 * BindingName and BindingPath back to the ActionName, BindingTypeId and BindingPath of the stored
 * binding.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

using UnityEngine.InputSystem;
using Cysharp.Threading.Tasks;
using TMPro;

public class ControllerButton : CustomizedButtonPool<ControllerButton>
{
    [SerializeField, LabelAttribute("表示用UI")]
    private ControllerDataDisplayComponent data_;

    [SerializeField, LabelAttribute("アクション名テキスト")]
    private TextMeshProUGUI actionNameText_;

    [SerializeField, LabelAttribute("キー名テキスト")]
    private TextMeshProUGUI keyNameText_;

    [SerializeField, LabelAttribute("アイコン")]
    private Image icon_;

    protected override void Awake()
    {
        base.Awake();
    }

    public void SetText(ControllerDataDisplayComponent data)
    {
        data_ = data;
        actionNameText_.text = data_.ActionName;
        keyNameText_.text = data_.BindingName;
        // The two texts are set at once; the icon update is fire-and-forget, so it may finish
        // later than this call.
        setIcon().Forget();
    }

    public void SetClickEvent(System.Action<ControllerButton> clickEvent)
    {
        ClearClickEvent();
        // Clearing first means repeated calls replace the handler instead of adding another; the
        // wrapper passes this button to the callback.
        SetClickEvent(() => clickEvent(this));
    }

    public ControllerDataDisplayComponent GetControllerData()
    {
        return data_;
    }

    private async UniTask setIcon()
    {
        // An empty key name hides the icon and returns before any waiting.
        if (string.IsNullOrEmpty(data_.BindingName))
        {
            icon_.SetAlpha(0);
            return;
        }
        await UniTask.WaitUntil(()=>icon_!=null);
        UiAction.UiCommonAction.SetInputIcon(icon_, data_.BindingName);
        // The icon stays hidden when SetInputIcon leaves no sprite for the key name.
        float alpha = icon_.sprite == null ? 0 : 255;
        icon_.SetAlpha(alpha);
    }
}

[System.Serializable]
public struct ControllerDataDisplayComponent
{
    // アクションの表示名(Input Actionの)名前
    public string ActionName;
    // アクションの名前
    public string OriginActionName;
    // キーの名前
    public string BindingName;
    // 直前のキーの名前（変更後、被っていた場合に代謝表示を行うため）
    public string LastBindingName;
    // InputKeyMapping.Path
    public string BindingPath;
    // 直前のInputKeyMapping.Path
    public string LastBindingPath;

    public Game.InputActionBinding ToInputActionBindings()
    {
        return new Game.InputActionBinding{
            ActionName = OriginActionName,
            BindingTypeId = BindingName,
            BindingPath = BindingPath
        };
    }
}
