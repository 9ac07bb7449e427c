/*
 * A gimmick that, when used, turns the figure to face it and opens a UI page chosen in the
 * inspector. The shop modal goes through a dedicated menu action with the shop parameters. Any
 * other name is opened by name through GoPageWithPause, with shop parameters attached only when
 * the parameter type is ShopModal.
 */
using System;
using Game;
using NaughtyAttributes;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class UiActionGimmick : BaseGimmick
{
    private enum UiParameterType
    {
        NoneSet,
        ShopModal,
    }

    [SerializeField, Label("Ui名前")]
    [BoxGroup("Ui 設定")]
    [Space(10f), DropdownAttribute(nameof(uiNameList_))]
    private string showUiName_;

    [SerializeField, Label("パラメータタイプ")]
    [BoxGroup("Ui 設定")]
    private UiParameterType parameterType_;

    [SerializeField, Label("ショップのパラメータ")]
    [BoxGroup("Ui 設定")]
    [ShowIf(nameof(isShopParam_))]
    private ShopModal.ShopPageParameter shopPageParameter_;

    /// <summary>
    /// The shop parameter field shows in the inspector only while this is true.
    /// </summary>
    private bool isShopParam_ => parameterType_ == UiParameterType.ShopModal;

    /// <summary>
    /// This list feeds the inspector dropdown. Type.ToString gives the namespace-qualified type
    /// name, while tryGetMenuAction compares against nameof, which gives the simple name.
    /// </summary>
    private List<string> uiNameList_ = new List<string>()
    {
        typeof(EquipmentSettingPage).ToString(),
        typeof(PartySettingPage).ToString(),
        typeof(ShopModal).ToString(),
    };

    protected override void initByAwake()
    {
    }

    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        figure.Transform.LookAtAroundAxis(transform, Vector3.up);
        await uiAction();
    }

    private UniTask uiAction()
    {
        // When a menu action applies, it fully replaces the GoPageWithPause call.
        if (tryGetMenuAction(out var action))
        {
            return action();
        }

        return GameManager.Instance.GoPageWithPause(showUiName_, getPageOption());
    }

    private bool tryGetMenuAction(out Func<UniTask> menuAction)
    {
        switch (showUiName_)
        {
            case nameof(ShopModal):
                // The lambda reads shopPageParameter_ when it is invoked, not when it is created.
                menuAction = () => MenuAction.OpenTraderMenu(shopPageParameter_);
                return true;

            default:
                // A completed no-op fills the out parameter. Callers only run it when true is
                // returned.
                menuAction = () => UniTask.CompletedTask;
                return false;
        }
    }

    private PageOption getPageOption()
    {
        // A ModalOption is always returned. Param is set only for the shop parameter type.
        if(isShopParam_)
        {
            return new ModalOption()
            {
                Param = shopPageParameter_
            };
        }

        return new ModalOption();
    }
}
