/*
 * Builds and caches UI mediator settings. Each named setting pairs a process, SetVisible or
 * SetInvisible, with a target: SetAll when no types are given, otherwise SetOnSpecific over the
 * listed types. Each is built on first access and the same instance is returned afterwards.
 * GetSetting maps a setting type to one of them and falls back to Default for any other value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserUi.Modals;
using BrowserUi.Modals.CookingModal;
using BrowserUi.Modals.DiffInfoModal;
using Quabetro.Scenario;
using Ui.UiMediator.UiSetting.Process;
using Views.FigureUi.FigureTextMessageView;

namespace Ui.UiMediator.UiSetting
{
    public class SettingProxyCreator
    {
        private static SettingProxy defaultSetting_;
        private static SettingProxy scenarioSetting_;
        private static SettingProxy scenarioWithPartyStatusSetting_;
        private static SettingProxy cookingSetting_;
        private static SettingProxy miniMapSetting_;

        public static SettingProxy Default => defaultSetting_ ??= Create<SetVisible>();

        /// <summary>
        /// This differs from ScenarioWithPartyStatueSetting by adding FullScreenOverlayView and
        /// leaving out PartyStatusView.
        /// </summary>
        public static SettingProxy ScenarioSetting => scenarioSetting_ ??= Create<SetVisible>(
            // シナリオに表示するもの
            typeof(ScenarioPlayer),
            typeof(ShowMessageView),
            typeof(TextSelectionModal),
            typeof(CookingModal),
            typeof(MenuPage),
            typeof(PurchaseModal),
            typeof(SoldModal),
            typeof(CountCheckModal),
            typeof(YesNoModal),
            typeof(DiffInfoModal),
            typeof(FigureEmoteView),
            typeof(ReplaceItemModal),
            typeof(ItemDescModal),
            typeof(PartySettingPage),
            typeof(FullScreenOverlayView)
            );

        public static SettingProxy ScenarioWithPartyStatueSetting => scenarioWithPartyStatusSetting_ ??= Create<SetVisible>(
            // シナリオに表示するもの
            typeof(ScenarioPlayer),
            typeof(PartyStatusView),
            typeof(ShowMessageView),
            typeof(TextSelectionModal),
            typeof(CookingModal),
            typeof(MenuPage),
            typeof(PurchaseModal),
            typeof(SoldModal),
            typeof(CountCheckModal),
            typeof(YesNoModal),
            typeof(DiffInfoModal),
            typeof(FigureEmoteView),
            typeof(ReplaceItemModal),
            typeof(ItemDescModal),
            typeof(PartySettingPage)
            );

        public static SettingProxy CookingSetting
        {
            get
            {
                // An explicit null check instead of ??= lets UiSort be set during the same first
                // build; later reads return the instance with that order already set.
                if (cookingSetting_ == null)
                {
                    // SetInvisible over these three views, so cooking names what to hide rather
                    // than what to show.
                    cookingSetting_ = Create<SetInvisible>(typeof(PartyStatusView), typeof(PlayerHudView), typeof(FigureMessageView));
                    cookingSetting_.UiSort = new List<UiMediator.UiType>()
                    {
                        UiMediator.UiType.Browser,
                        UiMediator.UiType.ResidentUi,
                    };
                }
                return cookingSetting_;
            }
        }

        public static SettingProxy MiniMapSetting => miniMapSetting_ ??= Create<SetVisible>(typeof(MapPage));

        /// <summary>
        /// ターゲットが存在しない単純なもの
        /// </summary>
        public static SettingProxy Create<T>(params Type[] targetArray) where T : SettingProcess, new()
        {
            // An empty params array, as in Default, picks SetAll; any types pick SetOnSpecific
            // over a list copy of them.
            var target = targetArray.Length == 0
                ? new SetAll() as SettingTarget
                : new SetOnSpecific(targetArray.ToList());

            // The new() constraint builds a fresh process on each call, so no two cached settings
            // share a process instance.
            var process = new T();
            return new SettingProxy(target, process);
        }

        /// <summary>
        /// 設定IDから読み込む
        /// </summary>
        public static SettingProxy GetSetting(UiMediatorSettingType type) => type switch
        {
            UiMediatorSettingType.Scenario => ScenarioSetting,
            UiMediatorSettingType.Cooking => CookingSetting,
            UiMediatorSettingType.ScenarioWithPartyStatus => ScenarioWithPartyStatueSetting,
            UiMediatorSettingType.MiniMap => MiniMapSetting,
            _ => Default
        };

    }
}
