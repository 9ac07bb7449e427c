/*
 * Builds one button per figure in Home.Info.Figures except the player's own figure, wires each
 * button's click and select back into this component, and links the buttons for vertical
 * navigation. Selecting a button records its figure and raises OnCharacterBtnSelect. Clicking a
 * button raises OnCharacterBtnClick, or plays an error sound when the button has no figure.
 * SetHolder must be called before FocusOnCharacterList, because focus goes through the holder
 * page's CommonAction.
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
    public class CharacterField : MonoBehaviour
    {
        [SerializeField, Label("キャラリストボタン")]
        private CharacterListButton characterListBtnTemplate_;
        [SerializeField, Label("Canvas Group")]
        private CanvasGroup canvasGroup_;
        [SerializeField, Label("薄めの透明度"), MinValue(0), MaxValue(1)]
        private float disableAlpha_;
        private List<CharacterListButton> characterList_ = new List<CharacterListButton>();
        private Page holder_;
        private IReadOnlyFigureModel currentSelectedCharacterData_;

        public Action<IReadOnlyFigureModel> OnCharacterBtnClick { get; set; }
        public Action<IReadOnlyFigureModel> OnCharacterBtnSelect { get; set; }

        public void SetHolder(Page holder)
        {
            holder_ = holder;
        }

        public void FocusOnCharacterList(IReadOnlyFigureModel data)
        {
            CharacterListButton target = getFocusTarget(data);
            holder_.CommonAction.Select(target);
        }

        /// <summary>
        /// Returns the button whose figure is the same reference as data, and falls back to the
        /// first button. First throws when the list is empty, so SetCharacterList must have
        /// produced at least one button before this is used.
        /// </summary>
        private CharacterListButton getFocusTarget(IReadOnlyFigureModel data)
        {
            CharacterListButton target =
                characterList_.Find(v => v.FigureData == data);

            return target != null ? target : characterList_.First();
        }

        public void SetCharacterList()
        {
            characterList_.Clear();

            var characters = Home.Info.Figures
                    .Where(f => f.Hid != Home.Info.PlayerFigureHid);

            foreach (var character in characters)
            {
                var characterBtn = characterListBtnTemplate_.CloneSelf(true);
                characterBtn.SetData(character);
                // Each lambda captures that iteration's own button, so a handler always reports
                // the button that fired it.
                characterBtn.SetClickEvent(() => onCharacterClick(characterBtn));
                characterBtn.SetSelectEvent(() => onSelectCharacter(characterBtn));
                characterList_.Add(characterBtn);
            }

            UiCommonAction.SetSelectableNavigation(characterList_
                .Select(v => v as Selectable)
                .ToList(), UiCommonAction.NavigationDirection.Vertical);
        }

        private void onCharacterClick(CharacterListButton target)
        {
            if (target.FigureData != null)
            {
                OnCharacterBtnClick?.Invoke(target.FigureData);
            }
            else
            {
                // A button without a figure cannot be chosen: it plays the error sound and raises
                // no event.
                MonoSingleton<AudioSystem>.Instance.PlayGameUI("091_Error"); // Error音
            }
        }

        private void onSelectCharacter(CharacterListButton target)
        {
            currentSelectedCharacterData_ = target.FigureData;
            OnCharacterBtnSelect?.Invoke(currentSelectedCharacterData_);
        }

        public IReadOnlyFigureModel GetCurrentFocusCharacterData() => currentSelectedCharacterData_;

        public void SetEnable(bool enable)
        {
            // Only the alpha changes here. Enabled shows at 1 and disabled at disableAlpha_, which
            // the inspector limits to the range 0 to 1.
            canvasGroup_.alpha = enable ? 1 : disableAlpha_;
        }
    }
}
