/*
 * Kinds of UI mediator setting; Default, first, is the zero value.
 */
namespace Ui.UiMediator.UiSetting
{
    public enum UiMediatorSettingType { Default, Scenario, ScenarioWithPartyStatus, Cooking, MiniMap }
}
