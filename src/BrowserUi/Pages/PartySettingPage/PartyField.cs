/*
 * Shows the party as exactly three member slots, plus one skill row for each member's attack skill
 * and support skill, and edits the party through Home.Instance. lastFocusIndex_ remembers the last
 * selected slot. ChangeMember, RemoveMember and GetCurrentCharacterData all act on that slot, and
 * each edit is saved with StateSerializer.SaveHome. SetHolder must come before SetPartyField,
 * because building the slots ends by focusing one of them through the holder page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage
{
    public class PartyField : MonoBehaviour
    {
        [SerializeField, Label("メンバー名前")]
        private PartyMemberNameButton partyMemberBtnTemplate_;
        [SerializeField, Label("スキル名前")]
        private PartyFieldSkillInfo skillInfoTemplate_;
        private List<PartyMemberNameButton> memberBtnList_ = new List<PartyMemberNameButton>();
        private List<PartyFieldSkillInfo> skillInfoList_ = new List<PartyFieldSkillInfo>();
        private Page holder_;
        /// <summary>
        /// -1 means no slot has been selected yet. RemoveMember and GetCurrentCharacterData index
        /// the list with this value, so a slot must be selected before either is called.
        /// </summary>
        private int lastFocusIndex_ = -1;

        public Action<IReadOnlyFigureModel> OnPartyMemberClick { get; set; }
        public Action<IReadOnlyFigureModel> OnPartyMemberSelect { get; set; }

        public void SetHolder(Page holder)
        {
            holder_ = holder;
        }

        /// <summary>
        /// If the slot is occupied, this tries to swap the occupant with data's Hid, and adds data
        /// at the slot when TrySwap returns false. If the slot is empty, data is added only when it
        /// is not already a member, so an existing member picked for an empty slot stays where it
        /// is.
        /// </summary>
        public void ChangeMember(IReadOnlyFigureModel data)
        {
            if (Home.Info.TryGetMemberAt(lastFocusIndex_, out int swapTarget))
            {
                if (!Home.Instance.TrySwap(swapTarget, data.Hid))
                {
                    Home.Instance.AddPartyAt(data.Hid, lastFocusIndex_);
                }
            }
            else
            {
                if (!Home.Info.HasMember(data.Hid))
                {
                    Home.Instance.AddPartyAt(data.Hid, lastFocusIndex_);
                }
            }
            StateSerializer.SaveHome();
        }

        public void SetPartyField()
        {
            setPartyMemberList();
            setSKillList();
        }

        private void setPartyMemberList()
        {
            var party = Home.Info.Party;
            partyMemberBtnTemplate_.ReleaseAll();
            memberBtnList_.Clear();

            int partyMaxCount = 3;

            for (int i = 0; i < partyMaxCount; i++)
            {
                PartyMemberNameButton memberBtn =
                    partyMemberBtnTemplate_.CloneSelf(true);
                // Slots past the party size get null. With two members, slot 2 is an empty slot.
                IReadOnlyFigureModel data = i < party.Count ? party[i] : null;

                memberBtn.SetData(data);
                memberBtn.SetClickEvent(() => OnPartyMemberClick(data));

                // The loop counter is copied so each select handler keeps its own slot. Capturing
                // i directly would give every handler the value 3.
                int index = i;
                memberBtn.SetSelectEvent(() => onSelectMember(index));
                memberBtnList_.Add(memberBtn);
            }

            UiCommonAction.SetSelectableNavigation(memberBtnList_
                .Select(v => v as Selectable)
                .ToList(), UiCommonAction.NavigationDirection.Vertical);

            FocusOnPartyMemberList();
        }

        private void onSelectMember(int selectIndex)
        {
            // The event fires before lastFocusIndex_ moves, so a handler that calls
            // GetCurrentCharacterData still sees the previous slot.
            OnPartyMemberSelect?.Invoke(memberBtnList_[selectIndex].FigureData);
            lastFocusIndex_ = selectIndex;
        }

        public void FocusOnPartyMemberList()
        {
            InactiveMemberFade();

            // An index of -1 picks the first slot, an index past the end picks the last slot, and
            // any other index picks that slot.
            PartyMemberNameButton target =
                lastFocusIndex_ < 0 ? memberBtnList_.First() :
                lastFocusIndex_ >= memberBtnList_.Count ? memberBtnList_.Last() :
                memberBtnList_[lastFocusIndex_];

            holder_.CommonAction.Select(target);
        }

        public void RemoveMember()
        {
            IReadOnlyFigureModel target = memberBtnList_[lastFocusIndex_].FigureData;

            // An empty slot is ignored. Otherwise the member is removed, the change is saved, and
            // both lists are rebuilt.
            if (target != null)
            {
                int hid = target.Hid;
                Home.Instance.RemoveParty(hid);
                StateSerializer.SaveHome();
                SetPartyField();
            }
        }

        private void setSKillList()
        {
            skillInfoTemplate_.ReleaseAll();
            skillInfoList_.Clear();

            // Two rows are added per member in party order, attack skill then support skill, so
            // three members give six rows.
            foreach (var member in Home.Info.Party)
            {
                var skillSlot = member.Inventory.SkillSlot;
                addSkillInfo(skillSlot.AttackSkill);
                addSkillInfo(skillSlot.SupportSkill);
            }
        }

        private void addSkillInfo(IReadOnlyItemData item)
        {
            var skillInfo = skillInfoTemplate_.CloneSelf();
            skillInfo.SetData(item);
            skillInfoList_.Add(skillInfo);
        }

        public void FadeNotFocusingMember(IReadOnlyFigureModel data)
        {
            foreach (var member in memberBtnList_)
            {
                // A member stays bright only when both it and data have a figure with the same
                // TemplateId. Null data fades every member and every skill row.
                bool toFade = !(data != null && member.FigureData != null) ||
                    member.FigureData.TemplateId != data.TemplateId;
                member.SetFade(toFade);
            }

            foreach (var info in skillInfoList_)
            {
                // A skill row stays bright only when data's skill slot has that skill's Id
                // equipped.
                bool toFade = data == null ||
                    (!data.Inventory.SkillSlot.HasEquipped(info.SkillInfo.Id));
                info.SetFade(toFade);
            }
        }

        public void InactiveMemberFade()
        {
            foreach (var member in memberBtnList_)
            {
                member.SetFade(false);
            }

            foreach (var info in skillInfoList_)
            {
                info.SetFade(false);
            }
        }

        public IReadOnlyFigureModel GetCurrentCharacterData()
        {
            return memberBtnList_[lastFocusIndex_].FigureData;
        }
    }
}
