/*
 * Setup for a menu page: a settings key, its buttons, the hint row beneath them, and whether Start
 * closes it.
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;

public struct MenuPageParam
{
    public string MenuSettingKey;
    public List<MenuPage.MenuButtonInfo> ButtonInfoList;
    public List<ButtonInfoContainer.ButtonInfoStruct> ButtonHintUnderMenu;
    public bool CloseWithStartButton;
}
