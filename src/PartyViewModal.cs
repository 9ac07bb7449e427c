/*
 * Shows the player's party as a row of panels, one per party member. The player's panel comes from
 * its own pool and is the only one with an enabled equipment button. A SelectingState records
 * whether focus is on the player, another member or the player's equipment. Each change applies a
 * named UI setting through SettingHolder, and the west and east buttons read the state. Clicking a
 * member opens MemberInfoModal, and clicking an equipment slot opens InventoryModal. Both go
 * through openAnotherModal, which hides this modal, waits for the inner modal, rebuilds every
 * panel and then restores the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using BrowserUi.Modals.PartyViewModal;
using BrowserUi.Pages.PartySettingPage;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using UiAction;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PartyViewModal : Modal, UiSettingTarget
{
    [Label("DMP通用設定")]
    [SerializeField]
    private QuabetroUiSettingHolder settingHolder_;

    [Label("プレーヤーのデータUI")]
    [SerializeField]
    private PartyMemberPanel playerInfoPanel_;

    [Label("仲間のオブジェクトPool")]
    [SerializeField]
    private PartyMemberPanel partyMemberPanelPool_;

    private enum SelectingState
    {
        OnPlayer,
        OnMember,
        OnEquipment
    }

    public QuabetroUiSettingHolder SettingHolder => settingHolder_;

    /// <summary>
    /// Panels in the order of Party.Members, so a list index is the member's position in the party.
    /// </summary>
    private List<PartyMemberPanel> infoPanelList_ = new();
    private PartyMemberPanel playerPanel_;
    /// <summary>
    /// The player's equipment-click subscription is disposed on each rebuild so the subscriptions
    /// do not pile up across rebuilds.
    /// </summary>
    private IDisposable onPlayerPanelEquipmentBtnClick_;
    /// <summary>
    /// Kept across openAnotherModal because the rebuild replaces the panels, so only the position
    /// survives.
    /// </summary>
    private int lastSelectedMemberIndex_;
    private SelectingState currentSelectingState_;

    public override void OnActivateWidget(ModalOption Option)
    {
        setInfos();
        selectMember();
    }

    private void setInfos()
    {
        // The rebuild starts from nothing: the list is cleared, both pools release their clones
        // and the old subscription is dropped.
        infoPanelList_.Clear();
        playerInfoPanel_.ReleaseAll();
        partyMemberPanelPool_.ReleaseAll();
        onPlayerPanelEquipmentBtnClick_?.Dispose();

        var index = 0;
        foreach (var member in Quabetro.Middleware.GameMaster.Player.Party.Members)
        {
            var pool = member.IsPlayer ? playerInfoPanel_ : partyMemberPanelPool_;
            var panel = setPartyMemberPanel(pool, member, index);
            panel.Info.SetButtonInteractable(PartyMemberDataInfo.ButtonType.Skill, false);
            // Skill buttons are off for everyone. The equipment button is on only for the player's
            // panel.
            panel.Info.SetButtonInteractable(PartyMemberDataInfo.ButtonType.Equipment, member.IsPlayer);
            infoPanelList_.Add(panel);

            // The index is incremented before the continue, so it counts every member and stays
            // equal to the panel's list position.
            ++index;

            if (!member.IsPlayer)
            {
                continue;
            }

            // playerPanel_ is what the west button and the return from InventoryModal select
            // equipment on.
            playerPanel_ = panel;
            onPlayerPanelEquipmentBtnClick_ = panel.Info.OnEquipmentButtonClick
                .Subscribe(res => onPlayerEquipmentClick(res).Forget())
                .AddTo(gameObject);
        }

        UiCommonAction.SetSelectableNavigation(
            infoPanelList_.Select(i => (Selectable)i).ToList(),
            UiCommonAction.NavigationDirection.Horizon, false
        );
    }

    private void selectMember(int index = 0)
    {
        // The default index 0 selects the first panel in party order.
        CommonAction.Select(infoPanelList_[index]);
    }

    private PartyMemberPanel setPartyMemberPanel(PartyMemberPanel pool, IReadOnlyFigureModel member, int index)
    {
        var panel = pool.CloneSelf();
        // Links copied from the template are cleared here. Horizontal links are set in setInfos
        // once every panel exists.
        UiCommonAction.ClearNavigation(panel);
        panel.SetData(member);
        // The index is captured per panel, so a click reports that panel's own position.
        panel.SetClickEvent(() => onMemberInfoClick(index));
        panel.SetSelectEvent(() => onMemberInfoSelect(member));
        return panel;
    }

    private void onMemberInfoClick(int index)
    {
        lastSelectedMemberIndex_ = index;
        openMemberInfoModal().Forget();
    }

    private async UniTask openMemberInfoModal()
    {
        // The template id is read before the inner modal opens, because setInfos inside
        // openAnotherModal swaps in new panels.
        var memberTemplateId = infoPanelList_[lastSelectedMemberIndex_].FigureTemplateId;
        await openAnotherModal(async () =>
        {
            await GameManager.Ui.OpenModal<MemberInfoModal>(
                new MemberInfoModal.Option() { DisplayFigureTemplateId = memberTemplateId });
        });
        selectMember(lastSelectedMemberIndex_);
    }

    private async UniTask openAnotherModal(Func<UniTask> task)
    {
        // The steps run in this order: block input, play Close, await the inner modal, rebuild the
        // panels so they show changes made there, play Open, then allow input. Callers select only
        // after this returns, because the old panels are gone by then.
        SetInteractive(false);
        await DoAnimation("Close");
        await task();
        setInfos();
        await DoAnimation("Open");
        SetInteractive(true);
    }

    private void onMemberInfoSelect(IReadOnlyFigureModel member)
    {
        if (member.IsPlayer)
        {
            setSelectState(SelectingState.OnPlayer);
        }
        else
        {
            setSelectState(SelectingState.OnMember);
        }
    }

    private void setSelectState(SelectingState state)
    {
        currentSelectingState_ = state;
        var editorKey = state switch
        {
            SelectingState.OnPlayer    => "PartyViewModalSelectPlayer",
            SelectingState.OnMember    => "PartyViewModalSelectMember",
            SelectingState.OnEquipment => "PartyViewModalSelectEquipment",
            _                          => "",
        };
        SettingHolder.UseUiSetting(editorKey);
    }

    private async UniTask onPlayerEquipmentClick(PartyMemberDataInfo.OnEquipmentClick res)
    {
        var equipmentIndex = res.EquipmentIndex;

        UiCommonAction.ReleaseSelection();
        await openAnotherModal(async () => { await GameManager.Ui.OpenModal<InventoryModal>(null); });

        // The buttons are fetched after the rebuild, so they belong to the new player panel. The
        // index from the click event reselects the same slot.
        var equipmentButtons = playerPanel_.Info.GetEquipmentButtons();
        CommonAction.Select(equipmentButtons[equipmentIndex]);
    }

    public override void OnWestButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            // The west button only acts while the player's panel is selected.
            if (currentSelectingState_ == SelectingState.OnPlayer)
            {
                selectPlayerEquipment();
            }
        }
    }

    private void selectPlayerEquipment()
    {
        setSelectState(SelectingState.OnEquipment);
        var equipmentBtn = playerPanel_.Info.GetEquipmentButtons().First();
        CommonAction.Select(equipmentBtn);
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (context.started)
        {
            // From equipment, east returns to panel 0. From any other state it closes the modal.
            if (currentSelectingState_ == SelectingState.OnEquipment)
            {
                selectMember();
            }
            else
            {
                toCloseModal();
            }
        }
    }

    private void toCloseModal()
    {
        // Input is blocked before the result is set and the close animation starts, so no further
        // press can act while it plays.
        SetInteractive(false);
        ModalResult = true;
        DoCloseAnimation().Forget();
    }
}
