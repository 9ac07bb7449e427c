/*
 * Declares read-only views of a map and of a saved field. The map view exposes template, seed,
 * stage and floor, gimmicks, a reactive completion flag, and queries that draw drop items and shop
 * items from lottery ids. The saved field bundles the map with its figures, cooking state and a
 * respawn point.
 */
using System.Collections.Generic;
using Command;
using Master;
using UniRx;

namespace Game
{
    public interface IReadOnlyMapModel
    {
        int TemplateId { get; }
        int Seed { get; }
        int CurrentStageId { get; }
        int FloorNum { get; }
        List<IReadOnlyGimmickData> Gimmicks { get; }
        bool FigureCreateCompleted { get; }
        
        /// <summary>
        /// Completed is a UniRx ReactiveProperty, so callers can subscribe to its changes as well
        /// as read the current value.
        /// </summary>
        ReactiveProperty<bool> Completed { get; }
        
        string FloorName { get; }
        MapTemplate Template { get; }
        MapStage CurrentStage { get; }
        ItemTemplate LostItemOnRetry { get; }
        

        /// <summary>
        /// Defaults of 0 for both ids and SkillElement.All let callers omit them.
        /// </summary>
        List<DropItemResponse.Types.DropItemInfo> GetDropItems(int dropItemLottId = 0, int dropItemSetId = 0, SkillElement damageElementOnDeath = SkillElement.All);
        /// <summary>
        /// Draws selectCount choices from the lottery, 3 unless told otherwise; fewer when it has fewer
        /// distinct items under their possession cap.
        /// </summary>
        List<DropItemResponse.Types.DropItemInfo> GetSelectDropItems(int lottId, int selectCount = 3);
        List<DropItemResponse.Types.DropItemInfo> UpdateSelectDropItems(List<DropItemResponse.Types.DropItemInfo> dropItemInfos, int lottId);
        bool TryGetShopItems(int shopLottId, out List<ShopItem> shopItemList);
        int GetShopIdWithLottId(int shopLottId);

    }

    public interface IReadOnlyRespawnPointInfo
    {
        IReadOnlyQuabetroVector3 Position { get; }
        RespawnPointInfo.Types.PointType PointType { get; }
    }

    public interface IReadOnlySavedField
    {
        IReadOnlyMapModel Map { get; }
        List<IReadOnlyFigureModel> Figures { get; }
        IReadOnlyCookingModel Cooking { get; }
        IReadOnlyRespawnPointInfo RespawnPointInfo { get; }
    }
}
