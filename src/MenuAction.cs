/*
 * Static entry points that build a list of menu buttons and open a paused menu page with it. The
 * trader menu offers buy and sell buttons, each opening a shop modal for the same lot id. The main
 * menu offers inventory, party and camp buttons plus disabled skill and system entries, with
 * button hints under it. Both methods pass their settings in PageOption.Param, and the page is
 * picked by the full type name from typeof(...).ToString().
 */
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using UiAction;

public static class MenuAction
{
    /// <summary>
    /// メニュー関係の表示.
    /// </summary>
    static async UniTask open(object menuParam)
        => await GameManager.Instance.GoPageWithPause(
            typeof(MenuPage).ToString()
            , new PageOption{Param = menuParam}
        );

    /// <summary>
    /// 商品管理メニューを開く
    /// </summary>
    public static async UniTask OpenTraderMenu(ShopModal.ShopPageParameter shopPageParameter)
    {

        // Each ButtonTask is a lambda, so a modal opens only when its button is pressed. Both
        // lambdas capture shopPageParameter but copy only its LottId into a new parameter object.
        var buttonInfoList = new List<MenuPage.MenuButtonInfo>();
        //購入ボタン
        buttonInfoList.Add(
            new MenuPage.MenuButtonInfo
            {
                ButtonMessage = "購入",
                ButtonTask = () => openPurchaseModal(new(){LottId = shopPageParameter.LottId}),
            }
        );
        //売却ボタン
        buttonInfoList.Add(
            new MenuPage.MenuButtonInfo
            {
                ButtonMessage = "売却",
                ButtonTask = () => openSoldModal(new(){LottId = shopPageParameter.LottId}),
            }
        );

        // MenuSettingKey picks the menu's settings by string, and the page receives this object as
        // PageOption.Param.
        var shopMenuParam = new MenuPageParam
        {
            MenuSettingKey = "TraderMenu",
            ButtonInfoList = buttonInfoList
        };
        await open(shopMenuParam);
    }

    /// <summary>
    /// 商品を購入する
    /// </summary>
    static async UniTask openPurchaseModal(ShopModal.ShopPageParameter param)
        => await GameManager.Ui.OpenModal<PurchaseModal>(new() { Param = param });


    /// <summary>
    /// アイテムを売却するModal
    /// </summary>
    static async UniTask openSoldModal(ShopModal.ShopPageParameter param)
        => await GameManager.Ui.OpenModal<SoldModal>(new() { Param = param });

    /// <summary>
    /// メインメニューを開く
    /// </summary>
    public static async UniTask OpenMainMenu()
    {
        // The camp button's IsDisable is read once, when the list is built. A menu opened during a
        // fight therefore keeps camp disabled even if the fight ends while the menu is open.
        var buttonInfoList = new List<MenuPage.MenuButtonInfo>
        {
            new (){
                // Only the inventory entry sets IconAddress. The system entry has no ButtonTask
                // and is always disabled.
                ButtonMessage = "インベントリ",
                ButtonTask = () => GameManager.Ui.OpenModal<InventoryModal>(),
                IconAddress="ItemIcons/UiSettingIcons/BagIcon"
            },
            new (){
                ButtonMessage = "パーティ",
                ButtonTask = () => GameManager.Ui.OpenModal<PartyViewModal>()
            },

            new (){
                ButtonMessage = "キャンプ",
                ButtonTask = () => GameMaster.CookingSystem.UseCookingItem(),
                IsDisable =GameMaster.Player.Figure.Infight
            },

            new(){
                ButtonMessage = "スキル" ,
                ButtonTask =() => GameManager.Ui.OpenModal<PartySkillViewModal>()
                ,IsDisable = true
            },
            new(){ButtonMessage = "システム" ,IsDisable = true}
        };
        // CloseWithStartButton is set here but not for the trader menu. The hints pair the South
        // button with confirm and the East button with back.
        var menuParam = new MenuPageParam{
            MenuSettingKey = "MainMenu", CloseWithStartButton = true,
            ButtonInfoList = buttonInfoList,
            ButtonHintUnderMenu = new(){
                    new(){ButtonType = GamePadIconFactory.QuabetroGamePadIconType.South,Message="決定"}
                    ,new(){ButtonType = GamePadIconFactory.QuabetroGamePadIconType.East ,Message="戻る"}
                }
        };


        // Unlike the trader menu, this opens MainMenuPage instead of MenuPage, so the key
        // ingredient and amulet lists are added to the menu.
        await GameManager.Instance.GoPageWithPause(
            typeof(MainMenuPage).ToString()
            , new PageOption { Param = menuParam }
        );
    }
}
