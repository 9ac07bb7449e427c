// The party page: choose a party slot, then the figure to put there; North removes the slot's member, East steps back and leaves.
using BrowserUi.Pages.PartySettingPage;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;

public class PartySettingPage : Page
{
    [SerializeField] private PartyField partyField_;
    [SerializeField] private CharacterField characterField_;
    [SerializeField] private PartyMemberDataInfo memberInfo_;

    /// <summary>
    /// True while the figure list has focus. It decides what North and East do, and only
    /// choosePartySlot and chooseCharacter set it.
    /// </summary>
    private bool choosingCharacter_;

    public override void OnActivatePage(PageOption opt)
    {
        partyField_.SetHolder(this);
        characterField_.SetHolder(this);
        partyField_.OnPartyMemberSelect = memberInfo_.SetCharacterInfo;
        partyField_.OnPartyMemberClick = _ => chooseCharacter();
        // Selecting a figure only previews it in the info panel and fades the other members.
        // Clicking puts it into the current slot and returns to slot mode.
        characterField_.OnCharacterBtnSelect = figure =>
        {
            memberInfo_.SetCharacterInfo(figure);
            partyField_.FadeNotFocusingMember(figure);
        };
        characterField_.OnCharacterBtnClick = figure =>
        {
            partyField_.ChangeMember(figure);
            choosePartySlot();
        };
        characterField_.SetCharacterList();
        choosePartySlot();
    }

    public override void OnNorthButtonClick(InputAction.CallbackContext context)
    {
        // Acts only in the started phase, so one press removes one member; while a figure is being
        // chosen, North does nothing.
        if (!context.started || choosingCharacter_) return;
        partyField_.RemoveMember();
        // The panel shows the slot's data again after the removal.
        memberInfo_.SetCharacterInfo(partyField_.GetCurrentCharacterData());
    }

    public override void OnEastButtonClick(InputAction.CallbackContext context)
    {
        if (!context.started) return;
        if (choosingCharacter_)
        {
            choosePartySlot();
            return;
        }

        // The home state is saved before the next page opens; OpenPage is not awaited, so this
        // handler returns at once.
        StateSerializer.SaveHome();
        GameManager.Ui.OpenPage<EmptyPage>().Forget();
    }

    /// <summary>
    /// Rebuilds the party slots and focuses them; the figure list is dimmed.
    /// </summary>
    private void choosePartySlot()
    {
        choosingCharacter_ = false;
        characterField_.SetEnable(false);
        partyField_.SetPartyField();
    }

    private void chooseCharacter()
    {
        choosingCharacter_ = true;
        characterField_.SetEnable(true);
        characterField_.FocusOnCharacterList(partyField_.GetCurrentCharacterData());
    }
}
