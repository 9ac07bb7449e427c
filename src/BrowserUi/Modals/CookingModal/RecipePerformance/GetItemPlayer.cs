/*
 * Handles GetItem performance codes by taking the pack item at the code's Index from the dish's
 * item template. Attack tech, support tech and passive items go through the active-skill
 * replacement flow. That happens only when the first home figure able to use the item does not
 * already have it equipped in the matching slot. Any other item is announced with a right-side
 * message and the get-item message. Both paths publish a PerformanceMsg with the item's id before
 * doing anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using UiAction;

namespace BrowserUi.Modals.CookingModal.RecipePerformance
{
    public class GetItemPlayer : RecipePerformancePlayer
    {
        protected override Master.RecipePerformance.Types.PerformanceType responsibleType_ { get; set; } = Master.RecipePerformance.Types.PerformanceType.GetItem;

        protected override async UniTask performance(Master.RecipePerformance.Types.PerformanceCode performanceCode, DishInfo dishInfo, Dictionary<int, IReadOnlyStatsData> oriStats, System.Threading.CancellationToken cts)
        {
            // Nothing happens when the dish id matches no item or Index is past the end of
            // PackItems. For example, with two pack items, an Index of 2 stops here.
            if (!G.TryGetItemById(dishInfo.Dish, out var itemTemplate)) return;
            if (itemTemplate.PackItems.Count() <= performanceCode.Index) return;
            // Right-side messages are cleared before either path runs.
            GameManager.Ui.ViewObservable.HideAllRightMessage();

            var item = itemTemplate.PackItems.ElementAt(performanceCode.Index);

            if (toAskChange(item))
            {
                onPerformanceDoNext(new PerformanceMsg()
                {
                    GetItemTemplateId = item.Id
                });
                await changeItem(item);
            }
            else
            {
                onPerformanceDoNext(new PerformanceMsg()
                {
                    GetItemTemplateId = item.Id
                });
                await getItem(item);
            }
        }

        /// <summary>
        /// Returns true only when three conditions all hold. The item must be an attack tech,
        /// support tech or passive item. At least one home figure must be able to use it. The first
        /// such figure's slot for the item's slot type must be empty or hold a different template.
        /// </summary>
        private bool toAskChange(ItemTemplate itemTemplate)
        {
            if (!itemTemplate.ContainsItemType(
                    ItemType.AttackTech,
                    ItemType.SupportTech,
                    ItemType.PassiveItem))
            {
                return false;
            }

            var members = Home.Info.Figures
                              .Where(f => itemTemplate.IsAvailableFigure(f.Template.Id));

            if (!members.Any())
            {
                return false;
            }

            var member = members.First();
            var skillSlot = member.Inventory.SkillSlot.Get(itemTemplate.SlotType);
            if (skillSlot.Equipped &&
                skillSlot.Item.TemplateId == itemTemplate.Id)
            {
                return false;
            }

            return true;
        }

        private async UniTask<bool> changeItem(ItemTemplate itemTemplate)
        {
            return await GameManager.ReplaceActiveSkill(itemTemplate.Id);
        }

        private async UniTask getItem(ItemTemplate itemTemplate)
        {
            // The right-side message shows the item's name and icon address before the awaited
            // get-item message.
            GameManager.Ui.RightMessage(
                itemTemplate.Name,
                UiCommonAction.GetItemIconAddress(itemTemplate.Icon),
                1,
                decoration: RightMessageResponse.Types.Decoration.Normal);
            await GameManager.Ui.AsyncGetItemMessage(itemTemplate.Id, "スキルを入手しました");
        }
        
        public class PerformanceMsg : RecipePerformanceDirector.ExecutePerformanceMessage
        {
            public int GetItemTemplateId;
        }
    }
}
