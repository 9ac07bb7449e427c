/*
 * Builds a runtime "UI" action map from key mappings looked up by that map's name. Each action's
 * started, performed and canceled callbacks go to a public method, found by name through
 * reflection, on whatever UI action the browser reports as current at callback time. Every
 * callback first stops any running repeat loop and then invokes the method if the target allows
 * it. A performed callback on a repeatable target also starts a loop that re-invokes it until the
 * next callback or the target's destruction. Start must run before the other methods, since it
 * creates the asset and finds the input module.
 */
using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

using Master;

/// <summary>
/// リフレクションでメソッドを調べて動的にバインディング
/// </summary>
public class TdUiInputSystem : MonoSingleton<TdUiInputSystem>
{
    UiInputAction uiInputAction_;
    InputActionAsset uiInputActionAsset_;
    InputSystemUIInputModule inputModule_;

    CancellationTokenSource repeatActionCts_;

    void Start()
    {
        uiInputAction_ = new UiInputAction();

        // The asset starts empty; the UI map is only added by RebindUiKeybindings.
        uiInputActionAsset_ = ScriptableObject.CreateInstance<InputActionAsset>();

        inputModule_ = gameObject.GetComponentSafe<InputSystemUIInputModule>();
    }

    public void RebindUiKeybindings()
    {
        // The old map is disabled and removed first, so a rebind replaces bindings instead of
        // stacking them; the new map starts disabled, so Enable is needed afterwards.
        var actionMap = uiInputActionAsset_.FindActionMap("UI");
        if (actionMap != null)
        {
            actionMap.Disable();
            uiInputActionAsset_.RemoveActionMap(actionMap);
        }

        actionMap = uiInputActionAsset_.AddActionMap("UI");
        IReadOnlyList<InputKeyMapping> mappings = Game.G.FindInputKeyMappingById(actionMap.name, true);
        foreach (InputKeyMapping info in mappings)
        {
            var action = actionMap.AddAction(info.ActionName, type: info.UnityInputActionType, binding: info.Path, interactions: info.Interaction);
            // Each lambda captures that iteration's info, so every action calls its own
            // CustomAction.
            action.started += context => execMethod(info.CustomAction, context);
            action.performed += context => execMethod(info.CustomAction, context);
            action.canceled += context => execMethod(info.CustomAction, context);

            // 特殊処理： [9]キーも東に回転
            if (info.Name == "/OnEast")
            {
                action.AddBinding("<Keyboard>/9");
            }
        }
    }

    /// <summary>
    /// イベント→アクション
    /// </summary>
    void execMethod(string methodName, InputAction.CallbackContext context)
    {
        // The method is resolved on the current target at each callback, so changing screens
        // changes which type's method runs; a missing name throws KeyNotFoundException.
        MethodInfo method = this.getMethod(methodName);

        IUiInputAction uiInputAction = Browser.Instance.GetCurrentUiAction();

        // ※押し続けアクションはキャンセル
        this.cancelRepeatAction();

        // 実行アクション
        this.actionProcess(uiInputAction, method, context);

        // 押し続けアクション開始
        if (context.performed && (uiInputAction is IRepeatableUiInputAction repeatAction))
        {
            this.repeatAction(repeatAction, () => this.actionProcess(uiInputAction, method, context)).Forget();
        }
    }

    void actionProcess(IUiInputAction uiInputAction, MethodInfo methodInfo, InputAction.CallbackContext context)
    {
        if (uiInputAction.CanDoAction)
        {
            methodInfo.Invoke(uiInputAction, new object[] { context });
        }
    }

    MethodInfo getMethod(string methodName)
    {
        IUiInputAction dstUiInputAction = Browser.Instance.GetCurrentUiAction();
        MethodInfo method = dstUiInputAction.GetType().GetMethod(methodName);
        if (method == null)
        {
            throw new KeyNotFoundException($"Ui Method \"{methodName}\" is not found.");
        }

        return method;
    }

    async UniTask repeatAction(IRepeatableUiInputAction uiAction, Action action)
    {
        // ※アクション中にシーンが破棄されたらそれも中止
        repeatActionCts_ = CancellationTokenSource.CreateLinkedTokenSource(uiAction.Self.GetCancellationTokenOnDestroy());

        while (true)
        {
            // With an interval of 10, the first repeat comes 10 frames after the press, then every
            // 10 frames, reusing the press-time context.
            await UniTask.DelayFrame(uiAction.RepeatIntervalFrame, PlayerLoopTiming.Update, repeatActionCts_.Token);
            action();
        }
    }

    void cancelRepeatAction()
    {
        // Cleared after cancelling, so a second call does nothing.
        repeatActionCts_?.Cancel();
        repeatActionCts_ = null;
    }

    //---------------------------public メソッド---------------------------//
    public void Enable()
    {
        this.uiInputAction_.Enable();
        this.uiInputActionAsset_.Enable();
        // The UI input module follows the same switch as the action assets.
        this.inputModule_.enabled = true;
    }
    //--------------------------------------------------------------------//

    //---------------------------public メソッド---------------------------//
    public void Disable()
    {
        this.uiInputAction_.Disable();
        this.uiInputActionAsset_.Disable();
        this.inputModule_.enabled = false;
    }
    //--------------------------------------------------------------------//
}
