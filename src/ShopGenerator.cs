/*
 * Singleton cache that maps each shop lott id to one Shop, resolving the shop id through the
 * current map on first request. RePickShop and RePickAllShop drop cached entries and build new
 * Shop objects, which restarts their stock counts.
 */
using System;
using System.Collections.Generic;

public class ShopGenerator : Singleton<ShopGenerator>
{
    public Shop GetShop(int lottId)
    {
        if (shopLottCache_.TryGetValue(lottId, out var shop))
        {
            return shop;
        }

        int shopId = Quabetro.Middleware.GameMaster.ReadField.Map.GetShopIdWithLottId(lottId);
        try
        {
            var newShop = new Shop(shopId);
            // Cached only after construction succeeds; a failure is logged with both ids and
            // rethrown, leaving no cache entry.
            shopLottCache_.Add(lottId, newShop);
            return newShop;
        }
        catch (Exception err)
        {
            UnityEngine.Debug.LogError($"Shop Lott Id:{lottId}からShop Id:{shopId}を取ったが、{err}");
            throw;
        }
    }

    public Shop RePickShop(int lottId)
    {
        if (shopLottCache_.ContainsKey(lottId))
        {
            shopLottCache_.Remove(lottId);
        }

        return GetShop(lottId);
    }

    public void RePickAllShop()
    {
        foreach (var lott in Game.G.ShopLotts)
        {
            RePickShop(lott.Id);
        }
    }

    private Dictionary<int, Shop> shopLottCache_ = new Dictionary<int, Shop>();
}
