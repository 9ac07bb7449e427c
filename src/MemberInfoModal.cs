/*
 * Shows one party member's details and skill list, lets the user equip skills, and cycles through
 * party members with the shoulder buttons. setInfo is the single entry point for a member: it
 * resets selection state, setMemberInfo fills the info panel, setSkillList rebuilds the pooled
 * skill buttons, and selectSkillList focuses one of them. For the player, equipping takes two
 * steps tracked by currentSelectingState_. A skill-list click subscribes to the info panel's slot
 * buttons, and the chosen slot's click equips the skill and returns focus. Other members equip on
 * the first click. The east button either backs out of slot choice or closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.Modals.MemberInfoModal;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// 仲間メンバーの情報を表示するModal
///   スキルの情報を確認、装備変更ができる。複数種類切り替えて見れます
/// </summary>
public class MemberInfoModal : Modal, UiSettingTarget
{
  public class Option : ModalOption
  {
    /// <summary>
    /// TemplateId of the party member to show first. It is matched against each member's
    /// TemplateId.
    /// </summary>
    public int DisplayFigureTemplateId;
  }

  private enum SelectingState
  {
    /// <summary>
    /// Focus is in this modal's skill list, and the east button closes the modal.
    /// </summary>
    OnSkillList,
    /// <summary>
    /// The player is choosing a slot among the info panel's skill buttons. In this state the east
    /// button cancels back to the list instead of closing.
    /// </summary>
    OnCharacterSkill
  }

  // ==========================================================================
  // SerializeField 
  // ==========================================================================

  [NaughtyAttributes.Label("DMP通用設定")]
  [SerializeField]
  private QuabetroUiSettingHolder settingHolder_;

  [NaughtyAttributes.Label("仲間のInfo")]
  [SerializeField]
  private BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo partyMemberDataInfo_;

  [NaughtyAttributes.Label("スキルボタン")]
  [SerializeField]
  private MemberSkillInfoButton skillInfoButtonPool_;

  [NaughtyAttributes.Label("スキルの詳細")]
  [SerializeField]
  private SkillDetailContainer skillDetailContainer_;

  // ==========================================================================
  // Property
  // ==========================================================================

  public QuabetroUiSettingHolder SettingHolder => settingHolder_;

  // ==========================================================================
  // Var
  // ==========================================================================

  // 前回選択したスキルリストのボタン キャラのスキル選択から戻ったときにフォーカスできる
  private MemberSkillInfoButton lastSelectedSkillBtn_;
  private List<MemberSkillInfoButton> skillBtnList_ = new();
  private int figureTemplateId_;
  /// <summary>
  /// Holds the pending slot-click subscription while the player picks a slot. It is disposed when a
  /// slot is chosen, when the choice is cancelled, or when another member is shown.
  /// </summary>
  private IDisposable onSwitchPlayerSkill_;
  private SelectingState currentSelectingState_;

  // ==========================================================================
  // GameProcess
  // ==========================================================================

  /// <summary>初期化</summary>
  public override void OnActivateWidget(ModalOption Option)
  {
    if (Option is Option modalData)
    {
      setInfo(modalData.DisplayFigureTemplateId);
    }
  }

  private void setInfo(int figureTemplateId)
  {
    // Clearing the remembered button makes selectSkillList fall back to the first button for the
    // newly shown member.
    lastSelectedSkillBtn_ = null;
    onSwitchPlayerSkill_?.Dispose();
    onSwitchPlayerSkill_ = null;
    figureTemplateId_ = figureTemplateId;
    setMemberInfo();
    setSkillList();
    selectSkillList();
  }

  /// <summary>キャラの情報を設定する</summary>
  private void setMemberInfo()
  {
    var figureModel = getFigureModel();
    partyMemberDataInfo_.SetCharacterInfo(figureModel);
    partyMemberDataInfo_.SetButtonInteractable(BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo.ButtonType.Equipment, false);
    partyMemberDataInfo_.SetButtonInteractable(BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo.ButtonType.Skill, true);
  }

  /// <summary>IdからFigureのModel引っ張り出す</summary>
  private IReadOnlyFigureModel getFigureModel()
  {
    // A linear search by TemplateId returns the first match. On no match it logs an error, closes
    // the modal and returns null.
    var members = GameMaster.Player.Party.Members;
    foreach (var model in members)
    {
      if (model.TemplateId != figureTemplateId_) continue;
      return model;
    }

    Debug.LogError($"パーティーの中に{figureTemplateId_}が存在してない");
    Close();
    return null;
  }

  /// <summary>スキルリストを設定する</summary>
  private void setSkillList()
  {
    skillBtnList_.Clear();
    // The button list is cleared and the pooled buttons from the previous build are released, so
    // the rebuild starts empty.
    skillInfoButtonPool_.ReleaseAll();
    var figureModel = getFigureModel();
    var skillList = figureModel.GetSkillTree();

    // Skills are ordered by the item type of each skill's current node: AttackTech 0, SupportTech
    // 1, PassiveItem 2, anything else 3. OrderBy is stable, so a tree of passive, attack, support,
    // attack yields attack, attack, support, passive, with the two attacks in their original
    // order.
    var orderList = skillList.OrderBy(l => G.FindItemById(l.CurrentNode.Id, true).ItemType switch
    {
      ItemType.AttackTech => 0,
      ItemType.SupportTech => 1,
      ItemType.PassiveItem => 2,
      _ => 3,
    });

    // btn生成
    foreach (var skillTreeData in orderList)
    {
      var btn = skillInfoButtonPool_.CloneSelf(true);
      // Navigation is cleared on each button and then set once for the whole list below. It runs
      // vertically without looping, so the top and bottom buttons stop at the ends.
      UiAction.UiCommonAction.ClearNavigation(btn);
      // Selecting a button only updates the detail panel. Clicking also remembers the button, so
      // focus can return to it after a slot is chosen.
      btn.SetSelectEvent(() => skillDetailContainer_.Set(figureModel, skillTreeData));
      btn.SetClickEvent(() =>
      {
        lastSelectedSkillBtn_ = btn;
        onSkillListButtonClick(skillTreeData);
      });
      btn.Set(figureModel, skillTreeData);
      btn.UpdateEquippedState(figureModel);
      skillBtnList_.Add(btn);
    }

    UiAction.UiCommonAction.SetSelectableNavigation(skillBtnList_.Select(b => b as Selectable).ToList(),
      UiAction.UiCommonAction.NavigationDirection.Vertical, isLoop: false);
  }

  /// <summary>スキルリストのボタンを選択する</summary>
  private void selectSkillList()
  {
    int selectBtnIndex = 0;
    // The remembered button's index is used only while that button is still in the current list.
    // Otherwise focus goes to index 0.
    if (lastSelectedSkillBtn_ != null && skillBtnList_.Contains(lastSelectedSkillBtn_))
    {
      selectBtnIndex = skillBtnList_.IndexOf(lastSelectedSkillBtn_);
    }

    CommonAction.Select(skillBtnList_[selectBtnIndex]);
    currentSelectingState_ = SelectingState.OnSkillList;
  }

  /// <summary>スキルを選択したとき</summary>
  private void onSkillListButtonClick(SkillTreeData skillTreeData)
  {
    var model = getFigureModel();
    if (model.IsPlayer)
    {
      switchPlayerSkill(skillTreeData);
    }
    else
    {
      switchPartyMemberSkill(skillTreeData);
    }
  }

  /// <summary>プレイヤーのスキルを変更する</summary>
  private void switchPlayerSkill(SkillTreeData skillTreeData)
  {
    // AddTo ties the subscription to the game object. It is also disposed explicitly once a slot
    // is picked, so a later slot click does not equip the same skill again.
    onSwitchPlayerSkill_ = partyMemberDataInfo_.OnSkillButtonClick
                                               .Subscribe(res => onCharacterSkillButtonClick(res, skillTreeData))
                                               .AddTo(gameObject);

    var skillSetList = partyMemberDataInfo_.GetSkillButtons();
    CommonAction.Select(skillSetList.First());
    currentSelectingState_ = SelectingState.OnCharacterSkill;
  }

  private async UniTask onCharacterSkillButtonClick(BrowserUi.Pages.PartySettingPage.PartyMemberDataInfo.SkillButtonInfo res,
    SkillTreeData skillTreeData)
  {
    onSwitchPlayerSkill_?.Dispose();
    onSwitchPlayerSkill_ = null;
    var figure = getFigureModel();
    // The slot argument is the slot button's zero-based SlotDataIndex plus one, so the first slot
    // button (index 0) passes 1.
    GameMaster.Player.EquipSkillSlot(figure.Id, skillTreeData.ItemId, res.SlotDataIndex + 1);
    // The one-frame yield puts the focus change and the refresh after the frame in which the slot
    // was clicked.
    await UniTask.Yield();
    selectSkillList();
    afterSwitchSkill(figure);
  }

  /// <summary>
  /// Refreshes the info panel and every skill button's equipped state after any equip, for the
  /// player and for other members.
  /// </summary>
  private void afterSwitchSkill(IReadOnlyFigureModel figure)
  {
    setMemberInfo();
    // Btnも反映
    foreach (var skillBtn in skillBtnList_)
    {
      skillBtn.UpdateEquippedState(figure);
    }
  }

  /// <summary>プレイヤー以外のスキル</summary>
  private void switchPartyMemberSkill(SkillTreeData skillTreeData)
  {
    var figure = getFigureModel();
    // Members other than the player are equipped in one click, with no slot number passed.
    GameMaster.Player.EquipSkillSlot(figure.Id, skillTreeData.ItemId);
    afterSwitchSkill(figure);
  }

  // ==========================================================================
  // Action
  // ==========================================================================

  public override void OnEastButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      // While a slot is being chosen, east cancels the choice. It drops the slot subscription and
      // returns focus to the remembered skill button without equipping anything.
      if (currentSelectingState_ == SelectingState.OnCharacterSkill)
      {
        onSwitchPlayerSkill_?.Dispose();
        selectSkillList();
        return;
      }

      // Interaction is turned off before the close animation, so further input does not act while
      // the modal closes.
      SetInteractive(false);
      DoCloseAnimation().Forget();
    }
  }

  public override void OnRShoulderButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      var nextId = getNextMemberFigureTemplateId(1);
      setInfo(nextId);
    }
  }

  public override void OnLShoulderButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      var nextId = getNextMemberFigureTemplateId(-1);
      setInfo(nextId);
    }
  }

  /// <summary>
  /// Finds the current member's index, adds the offset and wraps around the party. With three
  /// members, -1 from index 0 gives 2, and +1 from index 2 gives 0. If the current TemplateId is
  /// not in the party, nextIndex stays 0 and the first member is returned.
  /// </summary>
  private int getNextMemberFigureTemplateId(int indexOffset)
  {
    var nextIndex = 0;
    for (var i = 0; i < GameMaster.Player.Party.Members.Count(); i++)
    {
      if (GameMaster.Player.Party.Members.ElementAt(i).TemplateId != figureTemplateId_) continue;
      nextIndex = i + indexOffset;
      if (nextIndex < 0)
      {
        nextIndex = GameMaster.Player.Party.Members.Count() - 1;
      }
      else if (nextIndex >= GameMaster.Player.Party.Members.Count())
      {
        nextIndex = 0;
      }

      break;
    }

    return GameMaster.Player.Party.Members.ElementAt(nextIndex).TemplateId;
  }
}
