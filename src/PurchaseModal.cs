/*
 * A ShopModal variant that lists one shop's items as buttons, with tabs turned off. customizedInit
 * finds the shop by shopLottId_ and gives the item panel that shop's remaining-count lookup.
 * updateItemList rebuilds the buttons and selects the first one. A click checks CanBuy, asks for a
 * count, buys, refreshes every button, then reselects the clicked button.
 */
using System.Collections.Generic;
using System.Linq;
using BrowserUi.Pages.ShopPage;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;

public class PurchaseModal : ShopModal
{
    [LabelAttribute("商品ボタン")]
    [SerializeField]
    [AllowNestingAttribute]
    public ShopItemButton shopItemTemplateButton_;
    
    private ShopItemButton currentSelectingButton_;
    private int shopLottId_;
    private Shop shop_;
    private List<ShopItemButton> shopItemButtonList_ = new ();

    protected override void customizedInit(object parameter)
    {
        useTab_ = false;
        
        if (parameter is ShopPageParameter shopPageParameter) 
        {
            // With no ShopPageParameter, an error is logged and the fixed id 10001 is used.
            shopLottId_ = (shopPageParameter).LottId;
        }
        else
        {
            Debug.LogError("ショップの抽選IDがないので、10001で設定する");
            shopLottId_ = 10001;
        }

        shop_ = Singleton<ShopGenerator>.Instance.GetShop(shopLottId_);
        // The panel is given the shop's method itself, so it reads counts from the shop each time.
        shopItemPanel_.SetGetRemainCountFunc(shop_.GetRemainCount);
    }

    protected override void updateItemList()
    {
        shopItemTemplateButton_.ReleaseAll();
        shopItemButtonList_.Clear();
        
        var itemList = getItemList();
        // GetElementCount turns the item count into the number of buttons to build. If it returns
        // more, the extra buttons get null data: with 3 items and 5 buttons, buttons 3 and 4 are
        // empty.
        var itemCount = scrollRectExtension_.GetElementCount(itemList.Count());
        for (var i = 0; i < itemCount; i++)
        {
            var itemButton = shopItemTemplateButton_.CloneSelf();
            var itemData = i < itemList.Count ? itemList[i] : null;
            itemButton.CommonReset();
            itemButton.SetData(itemData);
            itemButton.SetIconBlack(shop_.IsItemSoldOut(itemData));
            // itemButton is declared inside the loop, so each select event captures its own
            // button.
            itemButton.SetSelectEvent(() => updateSelectingItemButton(itemButton));
            itemButton.SetClickEvent(onItemButtonClick);
            shopItemButtonList_.Add(itemButton);
        }

        CommonAction.Select(shopItemButtonList_.First());
    }
    
    private List<Master.ShopItem> getItemList()
    {
        return shop_.ShopItems;
    }

    private void updateSelectingItemButton(ShopItemButton btn)
    {
        // This is the button the purchase flow darkens and reselects after a purchase.
        currentSelectingButton_ = btn;
        shopItemPanel_.SetShopItemData(btn.ItemData);
    }

    private void onItemButtonClick(Master.ShopItem data)
    {
        if (shop_.CanBuy(data, out var purchaseInfo))
        {
            purchaseItem(purchaseInfo).Forget();
        }
        else
        {
            UiCommonAction.PlayErrorSe();
        }
    }

    private async UniTask purchaseItem(Shop.PurchaseInfo purchaseInfo)
    {
        var purchaseUnitCount = await askPurchaseUnit(purchaseInfo);
        // Only a positive count buys. The icon and selection refresh below run either way.
        if (purchaseUnitCount > 0)
        {
            shop_.Buy(purchaseInfo.Item, purchaseUnitCount);
            foreach (var shopItemButton in shopItemButtonList_)
            {
                shopItemButton.UpdateDataInfo();
            }
        }
        
        // The icon goes dark if the purchase sold the item out.
        currentSelectingButton_.SetIconBlack(shop_.IsItemSoldOut(purchaseInfo.Item));
        
        CommonAction.Select(currentSelectingButton_);
    }

    private async UniTask<int> askPurchaseUnit(Shop.PurchaseInfo purchaseInfo)
    {
        var item = Game.G.FindItemById(purchaseInfo.Item.ItemId);

        var message = item.Name + "を買いますか";

        return await askCount(message, purchaseInfo.MaxPurchaseUnitCount);
    }
}
