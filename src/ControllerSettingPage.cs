/*
 * Lets the player view and rebind the Battle action map for one device group at a time. Activation
 * pauses the game, puts the player in menu mode and builds one pooled button per binding that
 * passes the filters. The shoulder buttons step between Gamepad and keyboard/mouse and rebuild the
 * list. Clicking a row clears its key and then asks the TdInputSystem component found in the scene
 * for a new one, while isChangeButton_ blocks other input. The east button asks whether to save,
 * writes the rows' data back on yes, then opens EmptyPage and resumes play.
 */
using System.Linq;
using Game;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.InputSystem;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine.EventSystems;


using UnityEngine.InputSystem.Controls;

public class ControllerSettingPage : Page
{
    public enum ControllerSettingType
    {
        /// <summary>
        /// ゲームパッド
        /// </summary>
        Gamepad,
        /// <summary>
        /// キーボード＋マウス
        /// </summary>
        KeyboradAndMouse
    }

    [SerializeField, LabelAttribute("ゲームボタンオブジェクトPool")]
    private ControllerButton controllerButtonPool_;

    [SerializeField, LabelAttribute("コントローラーのデータUi")]
    private ControllerTypePanel controllerTypePanel_;

    private List<ControllerButton> controllerButtonList_ = new List<ControllerButton>();
    /// <summary>
    /// Current device group; its integer value is also given to the type panel as its start index.
    /// </summary>
    ControllerSettingType currentControllerSettingType_ = ControllerSettingType.Gamepad;
    private TdInputSystem inputSystem_ = null;
    /// <summary>
    /// Set for the whole of a rebind; shoulder, east and row clicks return early while it is true.
    /// </summary>
    private bool isChangeButton_ = false;

    public override void OnStartPage(PageOption opt)
    {

    }

    public override async UniTask OnLoadPage(PageOption opt)
    {

    }

    public override void OnActivatePage(PageOption opt)
    {
        diplayButtonList();
        Quabetro.Middleware.GameMaster.Instance.GamePauseStart();

        Quabetro.Middleware.GameMaster.Player.ChangeOperationMode(Player.OperationMode.Menu);
        controllerTypePanel_.Init((int)currentControllerSettingType_);
    }

    public override async UniTask OnDeactivatePage()
    {

    }

    public override void OnFinishPage()
    {
    }
    public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        if (isChangeButton_) { return; }
        controllerTypePanel_.ChangeToLeftType();
        // changeState clamps rather than wraps: Gamepad (0) plus -1 gives -1, which is clamped
        // back to 0.
        changeState(-1);
        diplayButtonList();
    }
    public override void OnRShoulderButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        if (isChangeButton_) { return; }
        controllerTypePanel_.ChangeToRightType();
        changeState(1);
        diplayButtonList();
    }

    private void changeState(int addIndex)
    {
        currentControllerSettingType_ += addIndex;
        // The range is 0 to KeyboradAndMouse, so KeyboradAndMouse (1) plus 1 gives 2 and is
        // clamped to 1.
        currentControllerSettingType_ = (ControllerSettingType)Mathf.Clamp((int)currentControllerSettingType_, 0, (int)ControllerSettingType.KeyboradAndMouse);

    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) { return; }
        if (isChangeButton_) { return; }

        // The UniTask is discarded, so this handler returns at once while the save dialog runs.
        _ = Cloce();
    }

    // 決定を押したときの処理
    private async UniTask Cloce()
    {
        var input = await GameManager.Ui.OpenYesNoModal(new ModalOption {
            Param = new YesNoModalParam { Message = "変更を保存しますか?" , UseBackground = true},
            DelayAcceptInputSecond = 0.5f
        });

        // Only a yes saves; with either answer the page is left and the pause ended below.
        if (input)
        {
            reflectChanges();
            StateSerializer.SaveHome();
        };


        // Home Page へ移行
        GameManager.Ui.OpenPage<EmptyPage>()
            .Forget();

        // 処理を再開
        Quabetro.Middleware.GameMaster.Instance.GamePauseEnd();
        // Order matters here: the pause is ended before the player's operation mode is switched
        // back for battle.
        Quabetro.Middleware.GameMaster.Player.ChangeOperationModeByBattle();
    }

    private void reflectChanges()
    {
        // Collects each row's current data in list order, including keys changed by rebinds and by
        // overlap swaps.
        var currentAssets = new List<ControllerDataDisplayComponent>(controllerButtonList_.Count);
        foreach (var controllerBtn in controllerButtonList_)
        {
            currentAssets.Add(controllerBtn.GetControllerData());
        }

        // The whole list is written back to the "Battle" map.
        inputSystem_.ReflectChanges("Battle", currentAssets);
    }

    private void diplayButtonList()
    {
        // Pooled clones and the list are emptied first, or rows from the previous device group
        // would remain.
        controllerButtonPool_.ReleaseAll();
        controllerButtonList_.Clear();

        // The input system is looked up by GameObject name on every rebuild; a missing object or
        // component throws.
        GameObject inputSystemObj = GameObject.Find("TdInputSystem");
        if (inputSystemObj == null)
        {
            throw new System.Exception("TdInputSystemが見当たりません");
        }
        if (!inputSystemObj.TryGetComponent(out inputSystem_))
        {
            throw new System.Exception("TdInputSystemがありません");
        }

        var actionBindingList = getInputActionBindingList();
        foreach (var binding in actionBindingList)
        {
            // isDisplay returns true when the path does not belong to the current group, so true
            // means skip this binding.
            if (isDisplay(binding.BindingPath)) { continue;}
            var controllerBtn = controllerButtonPool_.CloneSelf(true);
            // Action names are built as "Id/ActionName"; index 1 of the split is the shown label,
            // e.g. "Map/Attack" shows "Attack". A name with no "/" throws here.
            var controllerData = new ControllerDataDisplayComponent()
            {
                OriginActionName = binding.ActionName,
                ActionName = binding.ActionName.Split("/")[1],
                BindingName = binding.BindingTypeId,
                BindingPath = binding.BindingPath
            };

            controllerBtn.SetClickEvent(buttonTarget);
            controllerBtn.SetText(controllerData);
            controllerButtonList_.Add(controllerBtn);
        }

        // FirstOrDefault passes null when no binding passed the filters.
        CommonAction.Select(controllerButtonList_.FirstOrDefault());
    }

    private bool isDisplay(string bindingPath)
    {
        // Each group maps to comma-separated path fragments; the result is true (hide) only when
        // the path contains none of them.
        string typeName = string.Empty;
        switch (currentControllerSettingType_)
        {
            case ControllerSettingType.Gamepad:
                typeName = "Gamepad";
                break;
            case ControllerSettingType.KeyboradAndMouse:
                typeName = "Keyboard,Mouse";
                break;
        }

        string[] bindingStringList = typeName.Split(",");

        bool isNotDisplay = true;

        // Example: for "Keyboard,Mouse" and a path "<Mouse>/leftButton", "Keyboard" is not found,
        // "Mouse" is, the loop breaks and false (show) is returned.
        if(bindingStringList.Count() == 1)
        {
            isNotDisplay = !bindingPath.Contains(bindingStringList[0]);
        }
        else
        {
            foreach (var s in bindingStringList)
            {
                isNotDisplay = bindingPath.IndexOf(s) < 0;
                if (!isNotDisplay)
                {
                    break;
                }
            }
        }

        return isNotDisplay;
    }

    /// <summary>
    /// Builds bindings from the master key mappings of a map, joining Id and ActionName with "/",
    /// the form that diplayButtonList splits.
    /// </summary>
    public List<IReadOnlyInputActionBinding> CreateInputActionBindings(string map)
    {
        var list = new List<IReadOnlyInputActionBinding>();
        var masterList = G.FindInputKeyMappingById(map, true);
        foreach (var master in masterList)
        {
            var binding = new InputActionBinding();
            binding.ActionName = master.Id + "/" + master.ActionName;
            binding.BindingTypeId = master.BindingTypeId;
            binding.BindingPath = master.Path;
            list.Add(binding);
        }

        return list;
    }
    private List<IReadOnlyInputActionBinding> getInputActionBindingList()
    {
        // Saved bindings are used when present; an empty saved list falls back to the master data
        // for "Battle".
        List<IReadOnlyInputActionBinding> bindingList = Home.Info.InputActionBindings;
        if (bindingList.Count == 0)
        {
            bindingList = CreateInputActionBindings("Battle");
        }
        // Keeps bindings whose action name contains "Battle" but not "Camera" or "Restart", and
        // whose binding type contains none of doNotChangeInputs.
        return bindingList.Where(binding => shouldChangeInput(binding))
               .Where(binding => doNotChangeInput(binding)).ToList();   ;
    }

    private void buttonTarget(ControllerButton controllerBtn)
    {
        // A second rebind cannot start while one is running.
        if (isChangeButton_) { return; }
        _ = changeButton(controllerBtn);
    }

    private async UniTask changeButton(ControllerButton controllerBth)
    {
        // 操作を止める
        CanvasGroup.interactable = false;
        isChangeButton_ = true;

        var data = controllerBth.GetControllerData();
        // The cleared key is shown before the new one is taken, with one yielded frame between;
        // the yield is cancelled if the page is destroyed.
        data = await inputSystem_.ClearButton(currentControllerSettingType_, data);
        controllerBth.SetText(data);


        await UniTask.Yield(this.GetCancellationTokenOnDestroy());

        data = await inputSystem_.ChangeButton(currentControllerSettingType_, data);
        controllerBth.SetText(data);

        // Any other row already using the new key is given this row's previous key.
        overlappedButtonConfirmation(data);

        // フォーカスを現在の項目に戻す
        CommonAction.Select(controllerBth);
        // If the button is destroyed during this ten-frame wait, the wait is cancelled and the two
        // lines that restore input do not run.
        await UniTask.DelayFrame(10, cancellationToken: controllerBth.GetCancellationTokenOnDestroy());
        isChangeButton_ = false;

        // 操作をできるようにする
        CanvasGroup.interactable = true;
    }

    private void overlappedButtonConfirmation(ControllerDataDisplayComponent data)
    {
        foreach (var btn in controllerButtonList_)
        {
            var data_key = btn.GetControllerData();
            // A row is changed only when its action name does not contain the edited row's name,
            // which skips the edited row, and its key name equals the new one. E.g. row A changed
            // from X to Y while row B held Y: B becomes X with A's previous path.
            bool isNotSame = !data_key.ActionName.Contains(data.ActionName) && data_key.BindingName.Equals(data.BindingName);
            if (!isNotSame) { continue; }

            data_key.BindingName = data.LastBindingName;
            data_key.BindingPath = data.LastBindingPath;
            btn.SetText(data_key);
        }
    }

    /// <summary>
    /// Binding type ids containing any of these substrings are left out of the list.
    /// </summary>
    private static readonly string[] doNotChangeInputs = new[]
    {
        "RightStickPress", "RightStick", "LeftStick"
    };

    static bool shouldChangeInput(IReadOnlyInputActionBinding binding)
    {
        return binding.ActionName.IndexOf("Battle") >= 0 && binding.ActionName.IndexOf("Camera") < 0 && binding.ActionName.IndexOf("Restart") < 0;
    }
    static bool doNotChangeInput(IReadOnlyInputActionBinding binding)
    {
        foreach (string changeTarget in doNotChangeInputs)
        {
            // This is a substring test, so one entry excludes every type id that contains it.
            if (binding.BindingTypeId.IndexOf(changeTarget) >= 0)
            {
                return false;
            }
        }
        return true;
    }
}
