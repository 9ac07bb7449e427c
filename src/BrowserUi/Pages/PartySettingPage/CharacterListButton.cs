/*
 * A list button, cloned by CharacterField from a template, that holds its figure in FigureData and
 * shows that figure through PartyMemberButtonInfo.
 */
using Game;
using NaughtyAttributes;
using UiAction;
using UnityEngine;

namespace BrowserUi.Pages.PartySettingPage
{
    public class CharacterListButton : CustomizedButtonPool<CharacterListButton>
    {
        [SerializeField, Label("データを表示用コンポーネント")]
        private PartyMemberButtonInfo displayInfo_;

        public IReadOnlyFigureModel FigureData { get; private set; }

        public void SetData(IReadOnlyFigureModel data)
        {
            FigureData = data;
            displayInfo_.SetInfo(data);
        }
    }
}
