/*
 * Builds a shop's stock list from master data and answers purchase queries against the player's
 * inventory. The constructor wraps each master ShopItem in a private ShopItemInfo that tracks how
 * many units remain. Every public query first resolves the given item back to its wrapper through
 * tryGetItemInfo. CanBuy combines sold-out state, the cost item held and the remaining stock into
 * a PurchaseInfo, while Buy decrements stock, grants the goods and consumes the cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Shop
{
    public int ShopId { get; private set; }
    /// <summary>
    /// Builds a new list on each access, in the order the master data supplied.
    /// </summary>
    public List<Master.ShopItem> ShopItems => itemInfoList_.Select(v => v.ShopItemData).ToList();

    public Shop(int shopId)
    {
        // An unknown shop id throws, so a Shop is never built without master data.
        if (!Game.G.TryGetShopItemById(shopId, out var shopItems))
        {
            throw new Exception($"Shop Id:{shopId}のデータがないです");
        }

        ShopId = shopId;

        foreach (var d in shopItems)
        {
            itemInfoList_.Add(new ShopItemInfo(d));
        }
    }

    private bool tryGetItemInfo(Master.ShopItem item, out ShopItemInfo itemInfo)
    {
        if (item == null)
        {
            itemInfo = null;
            return false;
        }

        // A null item returns false silently; an item not stocked in this shop is logged as an
        // error and also returns false.
        if (itemInfoList_.All(v => v.ShopItemData != item))
        {
            UnityEngine.Debug.LogError( $"Shop Id:{ShopId}のショップに{item.ItemId}が存在しない");
            itemInfo = null;
            return false;
        }
        
        itemInfo = itemInfoList_.Find(v => v.ShopItemData == item);
        return true;
    }

    public bool CanBuy(Master.ShopItem item, out PurchaseInfo purchaseInfo)
    {
        if (!tryGetItemInfo(item, out var itemInfo))
        {
            purchaseInfo = default;
            return false;
        }

        if (!tryGetPurchaseInfo(itemInfo, out purchaseInfo))
        {
            return false;
        }

        // False when the item is sold out or the cost item is absent (tryGetPurchaseInfo fails),
        // and also when the funds held cover zero units.
        return purchaseInfo.MaxPurchaseUnitCount > 0;
    }

    private bool tryGetPurchaseInfo(ShopItemInfo itemInfo, out PurchaseInfo purchaseInfo)
    {
        purchaseInfo = new PurchaseInfo()
        {
            Item = itemInfo.ShopItemData,
        };

        if (IsItemSoldOut(itemInfo.ShopItemData))
        {
            purchaseInfo.MaxPurchaseUnitCount = 0;
            return false;
        }

        int costItemId = itemInfo.ShopItemData.GetCostItemId();
        int price = itemInfo.ShopItemData.GetPrice();
        var costItem = Home.Info.Player.Inventory.ItemBox.GetItem(costItemId, false);
        if (costItem == null)
        {
            purchaseInfo.MaxPurchaseUnitCount = 0;
            return false;
        }

        // A free item is capped at 999 units before stock applies. Example: holding 250 cost items
        // at price 30 gives 250/30 = 8, and with 5 remaining the maximum is min(8, 5) = 5.
        int maxN = price == 0 ? (999) : costItem.Count / price;
        purchaseInfo.MaxPurchaseUnitCount = UnityEngine.Mathf.Min(maxN, itemInfo.RemainCount);
        return true;
    }

    public bool IsItemSoldOut(Master.ShopItem item)
    {
        if (!tryGetItemInfo(item, out var itemInfo))
        {
            // Unknown or null items read as sold out.
            return true;
        }

        return itemInfo.RemainCount == 0;
    }

    public int GetRemainCount(Master.ShopItem item)
    {
        if (!tryGetItemInfo(item, out var itemInfo))
        {
            return 0;
        }

        return itemInfo.RemainCount;
    }

    public void Buy(Master.ShopItem item, int unitCount = 1)
    {
        if (!tryGetItemInfo(item, out var itemInfo))
        {
            return;
        }

        // Precondition: unitCount should not exceed CanBuy's MaxPurchaseUnitCount, because the
        // count is subtracted and the cost consumed here without re-checking stock or funds.
        itemInfo.RemainCount -= unitCount;

        int costItemId = item.GetCostItemId();
        int price = item.GetPrice();

        // 売る
        int sellItemId = item.ItemId;
        // Goods scale by bundle size: an ItemUnitCount of 3 bought twice adds 6 items, while the
        // cost consumed is price × 2.
        int sellItemCount = item.ItemUnitCount * unitCount;
        Quabetro.Middleware.GameMaster.Player.AddItem(sellItemId, sellItemCount, Command.AddItemResponse.Types.AcquisitionType.Purchase, false);

        // 払う
        int costTotalCount = price * unitCount;
        Quabetro.Middleware.GameMaster.Player.ConsumeItem(costItemId, costTotalCount);
    }

    private class ShopItemInfo
    {
        public readonly Master.ShopItem ShopItemData;
        public int RemainCount;

        public ShopItemInfo(Master.ShopItem data)
        {
            ShopItemData = data;

            // A zero bundle size or zero stock limit is rewritten to 1 on the master record
            // itself, so later readers of that record also see 1; stock then starts at MaxUnit.
            if (data.ItemUnitCount == 0)
            {
                ShopItemData.ItemUnitCount = 1;
            }
            if (data.MaxUnit == 0)
            {
                ShopItemData.MaxUnit = 1;
            }

            RemainCount = ShopItemData.MaxUnit;
        }
    }

    public struct PurchaseInfo
    {
        public Master.ShopItem Item;
        public int MaxPurchaseUnitCount;
    }

    /// <summary>
    /// One wrapper per master entry, built in the constructor; its RemainCount is the only stock
    /// state that changes.
    /// </summary>
    private List<ShopItemInfo> itemInfoList_ = new List<ShopItemInfo>();
}
