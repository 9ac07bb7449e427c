/*
 * Holds delegates that the cooking steps call to reach game and master data without knowing where
 * that data lives. Every field is assigned from outside and must be set before it is invoked.
 * GetCharacterRiseRate is the only logic here; it chooses the rise-rate group key for a figure.
 */
using System;
using System.Collections.Generic;
using Game;
using Master;

namespace ViewModels.CookingSystem
{
    public class DataMediator
    {
        /// <summary>
        /// メイン食材をidで指定し、その食材が持つレシピリストを参照 
        /// </summary>
        public Func<int,List<DishRecipe>>                                                          GetRecipeListFromMainIngredient;
        public Func<int,ItemTemplate>                                                              GetItemFromId;
        public Func<ItemTemplate,CookingElement>                                                   GetCookingElementWithItem;
        public Func<List<ItemTemplate>>                                                            GetCurrentHavingKeyIngredient;
        public Func<List<ItemTemplate>>                                                            GetCurrentHavingSubIngredient;
        public Func<List<ItemTemplate>>                                                            GetCurrentHavingSeasoning;
        public Func<List<IReadOnlyFigureModel>>                                                    GetCurrentMemberList;
        
        public Action<DishInfo>                                                                    AddDishHistory;
        public Func<CookingTotalResult> GetCookingTotalResult;
        public Func<int,bool> IsPlayer;
        public Func<int, string> GetFigureAvatarKey;
        /// <summary>
        /// Maps a group key to per-status rise rates; GetCharacterRiseRate decides which key is
        /// passed.
        /// </summary>
        public Func<string, Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate>> GetStatusRiseRateWithGroupKey;
        
        public Func<List<float>>                                                                      GetRankThreshold;
        public Func<int>                                                                       GetRankUpPreferenceValue;
        // キャラの成長率取得
        public Dictionary<CookingStatusRiseRate.Types.Status, CookingStatusRiseRate> GetCharacterRiseRate(int figureTemplateId)
        {
            if (IsPlayer(figureTemplateId))
            {
                return GetStatusRiseRateWithGroupKey("Player");
            }
            else
            {
                var avatarKey   = GetFigureAvatarKey(figureTemplateId);
                return GetStatusRiseRateWithGroupKey(avatarKey);
            }
            
        }
    }
}
