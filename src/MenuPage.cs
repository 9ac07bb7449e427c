/*
 * A menu page that, on activation with a MenuPageParam, clears its button pool, builds one button
 * per info entry, focuses the first one and shows an optional hint row. When a button with a task
 * is clicked, input is blocked and the Close animation plays while the task is awaited. After the
 * task, the Open animation plays, focus goes back to the last selected button and input is
 * re-enabled. The East button closes the menu, and the Start button closes it only when the
 * parameter allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class MenuPage : Page, UiSettingTarget
{
    [Label("DMP通用設定")]
    [SerializeField]
    private QuabetroUiSettingHolder settingHolder_;

    [Label("メニューのボタン")]
    [SerializeField]
    private MenuButton menuButtonTemplate_;

    [Label("メニューの下のボタンヒント")]
    [SerializeField]
    private ButtonInfoContainer buttonInfoUnderMenu_;

    public QuabetroUiSettingHolder SettingHolder => settingHolder_;

    private MenuButton lastSelectButton_;
    private bool canReceiveInput_ = true;

    /// <summary>
    /// Set again from the parameter on each activation.
    /// </summary>
    private bool closeWithStartButton_ = false;

    public override void OnActivatePage(PageOption opt)
    {
        // Any other parameter type only logs an error, so no buttons are built.
        if (opt.Param is MenuPageParam p)
        {
            init(p);
            setReceiveInput(true);
            closeWithStartButton_ = p.CloseWithStartButton;
        }
        else
        {
            Debug.LogError($"NPC Menu Modal パラメータエラー: type of param is {opt.Param.GetType()}");
        }
    }

    private void setReceiveInput(bool active)
    {
        // These two are kept in step: the CanvasGroup blocks UI clicks, and the flag blocks the
        // East and Start handlers, which do not go through the canvas.
        CanvasGroup.interactable = active;
        canReceiveInput_ = active;
    }

    private void init(MenuPageParam param)
    {
        SettingHolder.UseUiSetting(param.MenuSettingKey);

        //メニュー初期化
        menuButtonTemplate_.ReleaseAll();
        // メニューボタンをリスト化
        var buttons = param.ButtonInfoList.Select(createMenuButton).ToList();
        // First() throws on an empty ButtonInfoList, so at least one entry is required.
        CommonAction.Select(buttons.First());

        // 一番したのボタンヒント
        createButtonHintUnderMenu(param.ButtonHintUnderMenu);
    }

    private MenuButton createMenuButton(MenuButtonInfo info)
    {
        var button = menuButtonTemplate_.CloneSelf();
        setButtonInfo(button, info);
        button.SetDisable(info.IsDisable);
        return button;
    }

    private void createButtonHintUnderMenu(List<ButtonInfoContainer.ButtonInfoStruct>? buttonInfoUnderMenu)
    {
        if (buttonInfoUnderMenu is not null)
        {
            buttonInfoUnderMenu_.SetInfo(buttonInfoUnderMenu);
            buttonInfoUnderMenu_.gameObject.SetActiveEx(true);
        }
        else
        {
            buttonInfoUnderMenu_.gameObject.SetActiveEx(false);
        }
    }

    private async UniTask doBtnCallback(Func<UniTask> callback)
    {
        setReceiveInput(false);
        
        // The Close animation is not awaited, so it runs while the callback runs.
        this.DoAnimation("Close").Forget();

        // awaitしないと非同期でウィンドウ移動してしまうのでawaitです
        await UniTask
            .Defer(callback)
            .AttachExternalCancellation(gameObject.GetCancellationTokenOnDestroy());
        
        // これから表示するメニューにサイズを変化させます
        this.DoAnimation("Open").Forget();

        // If the page is destroyed during the await, cancellation ends the method before this
        // point, and input stays off.
        CommonAction.Select(lastSelectButton_);
        setReceiveInput(true);
    }

    private void updateLastSelectButton(MenuButton btn)
    {
        lastSelectButton_ = btn;
    }

    public struct MenuButtonInfo
    {
        public string ButtonMessage;
        /// <summary>
        /// When this is null, clicking the button does nothing.
        /// </summary>
        public Func<UniTask>? ButtonTask;
        public string? IconAddress;
        public IObservable<MenuButtonInfo>? OnUpdateButtonInfo;
        public bool IsDisable;
    }

    private void setButtonInfo(MenuButton btn, MenuButtonInfo info)
    {
        btn.CommonReset();
        btn.SetMessage(info.ButtonMessage);
        btn.SetIcon(info.IconAddress);

        if (info.ButtonTask is not null)
        {
            // callback内でUniTaskを返しウィンドウ移動中は入力を受け付けないように制御しています
            btn.SetClickEvent(() => doBtnCallback(info.ButtonTask).Forget());
        }
        btn.SetSelectEvent(() => updateLastSelectButton(btn));

        if (info.OnUpdateButtonInfo is not null)
        {
            info.OnUpdateButtonInfo
                .Subscribe(res =>
                {
                    // Clearing the observable on the received copy stops the recursive
                    // setButtonInfo call from subscribing again. Each emission only refreshes the
                    // same button, and the subscription is disposed together with the page's
                    // gameObject.
                    res.OnUpdateButtonInfo = null;
                    setButtonInfo(btn, res);
                })
                .AddTo(gameObject);
        }
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if(!canReceiveInput_) return;
        
        // Only the started phase is checked, so one press closes the menu once rather than on
        // every phase.
        if(context.started)
            Close();
    }

    public override void OnStartButton(InputAction.CallbackContext context)
    {
        if(!canReceiveInput_) return;

        if (context.started && closeWithStartButton_)
        {
            Close();
        }
    }

    /// <summary>
    /// Closing means opening an empty page through the UI manager in place of this one.
    /// </summary>
    private void Close()
    {
        // 空っぽのページを開く
        GameManager.Ui.OpenPage<EmptyPage>().Forget();
    }
}
