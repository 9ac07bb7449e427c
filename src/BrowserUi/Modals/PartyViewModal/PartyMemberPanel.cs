/*
 * A pooled button that wraps a member info display. SetData fills that display and records the
 * figure's template id, so callers can tell which member a panel shows.
 */
using BrowserUi.Pages.PartySettingPage;
using NaughtyAttributes;
using UnityEngine;
using Game;


namespace BrowserUi.Modals.PartyViewModal
{
    /// <summary>
    /// パーティーを閲覧するModalで使用する、キャラの情報を持つパネル
    /// </summary>
    public class PartyMemberPanel : CustomizedButtonPool<PartyMemberPanel>
    {
        [Label("仲間のInfo")][SerializeField] private PartyMemberDataInfo partyMemberDataInfo_;
        public PartyMemberDataInfo Info => partyMemberDataInfo_;
        public int FigureTemplateId { get;private set; }

        public void SetData(IReadOnlyFigureModel data)
        {
            partyMemberDataInfo_.SetCharacterInfo(data);
            FigureTemplateId = data.TemplateId;
        }
    }
}
