/*
 * A party HUD that keeps one face icon per player-group figure in play. A creation response adds
 * an icon: the fixed one for template 100001, or one taken from the pool. It then reorders the
 * active icons to match the party order and applies the InGame UI setting. A leave-from-world
 * response hides the matching icon and releases it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Quabetro.Middleware;
using Ui.UiMediator.UiSetting;
using Command;
using UniRx;

public class PartyStatusView : MonoBehaviourEx, IMediatorSettingMember
{
    [SerializeField]
    private FigureFaceIcon laiosFigureFaceIcon_;

    [Label("パーティーメンバーUIのPool"), SerializeField]
    private PoolBehaviour figureFaceIconPool_;

    [Label("通用UIテンプレート"), SerializeField]
    private QuabetroUiSettingHolder uiSettingHolder_;

    private void Awake()
    {
        // AddTo(this) ends both subscriptions together with this component.
        GameMaster.GameBoard.OnCreateCharacter.Subscribe(onCreateCharacter).AddTo(this);
        GameMaster.FigureAll.OnLeaveFromWorld.Subscribe(onLeaveFromWorld).AddTo(this);
    }

    private void onCreateCharacter(CreateFigureResponse res)
    {
        // Only members of the player's group get an icon; characters of any other group are ignored here.
        if (res.FigureData.Party.GroupId != Game.PartyModel.PlayerGroupId)
        {
            return;
        }

        // Template 100001 reuses the serialized laiosFigureFaceIcon_ instead of taking an icon
        // from the pool.
        var templateId = res.FigureData.TemplateId;
        switch (templateId)
        {
            case 100001:
                laiosFigureFaceIcon_.SetFigureTemplateId(res);
                hpBarList_.Add(laiosFigureFaceIcon_);
                break;
            
            default:
                createFigureFaceIcon(res);
                break;
        }
        
        // Reordering runs after the add, so the new icon moves into its party slot.
        checkPartyIndex();

        uiSettingHolder_.UseUiSetting("InGame");
    }

    private void onLeaveFromWorld(LeaveFromWorldResponse res)
    {
        // The icon is matched by figure id among active children only, and the first match is
        // used.
        var figure = GameMaster.ReadField.GetFigure(res.FigureId);
        var face = gameObject.GetComponentsInChildren<FigureFaceIcon>().
                   Where(v => v.gameObject.activeSelf).
                   FirstOrDefault(v => v.FigureId == figure.Id);
        if (face != null)
        {
            // The icon is hidden and a pooled one goes back to the pool, and its entry leaves hpBarList_.
            hpBarList_.Remove(face);
            face.gameObject.SetActive(false);
            figureFaceIconPool_.Release(face.gameObject);
        }
    }

    private void onChangeExtraEquipment()
    {
        foreach (var hpBar in hpBarList_)
        {
            hpBar.UpdateSkillSet();
        }
    }

    private void createFigureFaceIcon(CreateFigureResponse res)
    {
        var iconObject = figureFaceIconPool_.CreateOrReuse();
        var hpBar      = iconObject.GetComponent<FigureFaceIcon>();
        hpBar.SetFigureTemplateId(res);
        hpBarList_.Add(hpBar);
    }

    /// <summary>
    /// This list holds the added icons in creation order. onChangeExtraEquipment refreshes every
    /// icon in it.
    /// </summary>
    private List<FigureFaceIcon> hpBarList_ = new List<FigureFaceIcon>();

    /// <summary>
    /// Each party member's icon is moved to the end in party order, so the icons end in that order.
    /// For example, icons C, A, B with party A, B, C become A, B, C. Icons whose figure is not in
    /// the party stay in front.
    /// </summary>
    private void checkPartyIndex()
    {
        var partyMembers = Home.Info.Party;
        var activeIcons  = gameObject.GetComponentsInChildren<FigureFaceIcon>().Where(v => v.gameObject.activeSelf).ToList();
        foreach (var memberData in partyMembers)
        {
            var findMember = activeIcons.Find(v => v.FigureId == memberData.Id);
            findMember?.transform.SetAsLastSibling();
        }
    }

    /// <inheritdoc/>
    public UiMediatorControlTarget MediatorControlTarget { get; set; }

    /// <inheritdoc/>
    public Transform GetSelfTransform()
    {
        return transform;
    }

    private void onDebugSetUiActive(DebugSetUiActiveResponse res)
    {
        // res.Active shows or hides the whole view.
        gameObject.SetActiveEx(res.Active);
    }
}
