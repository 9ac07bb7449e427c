/*
 * Lists the skills each party member has slotted and the player's amulets, each group in its own
 * cloned selection container, with one shared detail panel. OnActivateWidget collects one attack,
 * one support and one passive entry per member, builds four containers, and focuses the first
 * entry of the main skill container. Every entry carries partySkillViewSkillInfo_.Set as its
 * update callback, so the detail panel shows whichever entry its container reports. The east
 * button sets ModalResult to true and closes.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi.Modals.PartySkillViewModal;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using GameMaster = Quabetro.Middleware.GameMaster;

/// <summary>
/// パーティスキルを確認するModal
/// </summary>
public class PartySkillViewModal : Modal, UiSettingTarget
{
  // ==========================================================================
  // SerializeField
  // ==========================================================================

  [NaughtyAttributes.Label("DMP通用設定")]
  [SerializeField]
  private QuabetroUiSettingHolder settingHolder_;

  [NaughtyAttributes.Label("スキルのContainer")]
  [SerializeField]
  private SkillSelectionContainer skillSelectionContainer_;

  [NaughtyAttributes.Label("アミュレットのContainer")]
  [SerializeField]
  private SkillSelectionContainer amuletSelectionContainer_;

  [NaughtyAttributes.Label("詳細データ表示")]
  [SerializeField]
  private PartySkillViewSkillInfo partySkillViewSkillInfo_;

  // ==========================================================================
  // Property
  // ==========================================================================

  public QuabetroUiSettingHolder SettingHolder => settingHolder_;

  // ==========================================================================
  // GameProcess
  // ==========================================================================

  public override void OnActivateWidget(ModalOption Option)
  {
    // The three lists grow in parallel with one entry per member each, so index i in every list
    // belongs to the same member in party order.
    var mainSkillList = new List<SkillSelectionContainer.SkillSelectionInfo>();
    var supportSkillList = new List<SkillSelectionContainer.SkillSelectionInfo>();
    var passiveSkillList = new List<SkillSelectionContainer.SkillSelectionInfo>();

    foreach (var member in GameMaster.Player.Party.Members)
    {
      mainSkillList.Add(new SkillSelectionContainer.SkillSelectionInfo
      {
        SkillData = member.Inventory.SkillSlot.AttackSkill.Template,
        UpdateSkillInfo = partySkillViewSkillInfo_.Set,
      });
      supportSkillList.Add(new SkillSelectionContainer.SkillSelectionInfo
      {
        SkillData = member.Inventory.SkillSlot.SupportSkill.Template,
        UpdateSkillInfo = partySkillViewSkillInfo_.Set,
      });
      passiveSkillList.Add(new SkillSelectionContainer.SkillSelectionInfo
      {
        SkillData = member.Inventory.SkillSlot.PassiveSkill.Template,
        UpdateSkillInfo = partySkillViewSkillInfo_.Set,
      });
    }

    // Only the main container's reference is kept, because focus starts on its first selection.
    // The other containers are only created.
    var mainSkillContainer = createSkillContainer("メインスキル", mainSkillList);
    createSkillContainer("サポートスキル", supportSkillList);
    createSkillContainer("パッシブスキル", passiveSkillList);
    createAmuletContainer();
    var firstSelection = mainSkillContainer.GetFirstSelection();
    CommonAction.Select(firstSelection);
  }

  private SkillSelectionContainer createSkillContainer(string containerName,
    List<SkillSelectionContainer.SkillSelectionInfo> infoList)
  {
    // The serialized container serves as a template. It is cloned once for each group rather than
    // filled itself.
    var container = skillSelectionContainer_.CloneSelf();
    container.Set(containerName, infoList);
    return container;
  }

  private void createAmuletContainer()
  {
    var skillList = new List<SkillSelectionContainer.SkillSelectionInfo>();
    // Amulets come only from the player figure's inventory, not from the other party members.
    var amulets = GameMaster.Player.Figure.Inventory.Amulets;
    // Amulets are grouped by template so each kind appears once. GroupBy keeps the order in which
    // each template first appears.
    var groupedAmulets = amulets.GroupBy(a => a.Template);
    foreach (var amuletGroup in groupedAmulets)
    {
      var amuletTemplate = amuletGroup.Key;
      skillList.Add(new SkillSelectionContainer.SkillSelectionInfo
      {
        SkillData = amuletTemplate,
        UpdateSkillInfo = partySkillViewSkillInfo_.Set,
        Count = amuletGroup.Count() > 1 ? amuletGroup.Count().ToString() : string.Empty,
      });
    }

    var container = amuletSelectionContainer_.CloneSelf();
    container.Set("パーティスキル", skillList);
  }

  // ==========================================================================
  // Action
  // ==========================================================================

  public override void OnEastButtonClick(InputAction.CallbackContext context)
  {
    if (context.started)
    {
      ModalResult = true;
      // Close is called directly instead of DoCloseAnimation. ModalResult is set to true first, so
      // it is already in place when the modal closes.
      Close();
    }
  }
}
