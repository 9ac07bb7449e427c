/*
 * Asks the UI to pick a dish that can be made from the elements already chosen. stepImplement
 * works out the dish list, publishes it through Response.WaitDishMsg and suspends until the UI
 * calls SelectDish. SelectDish records the choice with RegisterDish and releases the wait. The
 * list comes from the recipe matching the chosen main and optional sub ingredient, keeping only
 * food items whose seasoning is held. On any gap in the data, or when a data error is reported,
 * the list falls back to the single item with id 2659.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using UnityEngine;

namespace ViewModels.CookingSystem
{
    public class SelectDishStep : CookingStepBase,IEnableSelectDish,IResponsePublisher,IEnableSelectElement
    {
        private Info info_;
        
        public Action<ItemTemplate>             RegisterDish { get; set; }
        public CookingSystemResponse Response     {  get; set; }
        public Action<CookingElement,bool> RegisterElement { get; set; }
        public Action<CookingElement>      UnregisterElement { get; set; }

        private bool   isWaiting_;
        
        
        
        public SelectDishStep(Info info):base(info)
        {
            info_ = info;
        }
        
        protected override async UniTask stepImplement(CancellationToken token)
        {
            // UI側が入力を受け付けるデータを生成 → ワンクッション入れて、仕様変更時やオプション実装時に、VMのコードを直さなくても良いようにする へ処理を依頼
            
            //看板であげられる料理一覧の設定
            if(!tryGetDishListFromElements(out var dishList) || info_.IsAnyDataError())
                dishList = new List<ItemTemplate>() { info_.DataMediator.GetItemFromId(2659) };
            
            // The flag is raised before Send, so a subscriber that answers at once by calling
            // SelectDish is not overwritten, and the wait below ends immediately.
            isWaiting_ = true;
            Response.WaitDishMsg.Send(new WaitSelectDish { SelectableFoodList = dishList });
            
            // UI側が料理を返してくるまで処理を停止
            await UniTask.WaitWhile(() => isWaiting_, cancellationToken: token);
        }


        /// <summary>
        /// 選択した要素から作成可能な料理リストを取得する
        /// </summary>
        private bool tryGetDishListFromElements(out List<ItemTemplate> result)
        {
            // result starts empty, so every false return leaves an empty list, which stepImplement
            // then replaces with the fallback item.
            result = new List<ItemTemplate>();

            var elementList = info_.GetSelectedElementList();

            //Mainは必須 それは全てで共通
            if (!findTarget(elementList
                          , e =>
                                e.ElementType == CookingElement.Types.Type.MainIngredient
                          , "選択した素材の中にメイン食材が存在してない"
                          , out var main))
                return false;

            //main食材のみのレシピリストを参照 
            var spItemRecipeList = info_.DataMediator.GetRecipeListFromMainIngredient(main.Id);

            if (!spItemRecipeList.Valid())
            {
                Debug.LogError($"メイン食材{main.Id}の組み合わせが存在してない");
                return false;
            }

            DishRecipe recipe        = null;
            // 0 stands for "no sub ingredient". With only main 10 chosen, the recipe whose
            // SubIngredientId is 0 is used; with sub 20 added, the one whose SubIngredientId is 20
            // is used.
            int                      subIngredientId = 0;
            var                      debugMsg        = $"メイン食材{main.Id} だけのデータがが存在してない";

            //subは任意 => 任意だから一旦オプショナルで取って、なかったのならnullを代入→ここではIdで扱いたいためId変換
            if (findTarget(elementList
                         , e =>
                               e.ElementType == CookingElement.Types.Type.SubIngredient
                         , String.Empty
                         , out var sub))
            {
                // A missing sub is not an error: findTarget was given an empty message, so nothing
                // is logged and the id stays 0.
                subIngredientId = sub.Id;
                debugMsg        = $"メイン食材{main.Id} + サブ食材{sub.Id}の組み合わせが存在してない";
            }

            //subのIdが合致するレシピを指定 subがnullでも一緒のことやっても今回は問題ない
            if (!findTarget(spItemRecipeList, r => r.SubIngredientId == subIngredientId, debugMsg, out recipe))
                return false;

            //作成可能料理リストを取得
            var seasoningItemIdList = info_.DataMediator.GetCurrentHavingSeasoning()
               .Select(i => i.Id);
            // Each recipe offers up to three dishes, and each one is kept only if canSelectFood
            // accepts it. For example, a dish needing seasoning 5 is dropped unless an item with
            // id 5 is held.
            var recipeDishIdList =
                new List<int>() { recipe.Dish_1, recipe.Dish_2, recipe.Dish_3 };

            foreach (var dishId in recipeDishIdList)
            {
                var dish = info_.DataMediator.GetItemFromId(dishId);
                if(!canSelectFood(dish,seasoningItemIdList))
                    continue;
                
                result.Add(dish);
            }

            return result.Valid();
        }

        private bool canSelectFood(ItemTemplate food,IEnumerable<int> seasoningList)
        {
            if(!food.ContainsItemType(ItemType.Food)) 
                return false;

            var foodElement=info_.DataMediator.GetCookingElementWithItem(food);
            // SeasoningId 0 means no seasoning is required; any other id must be among the held
            // seasoning ids.
            if(foodElement.SeasoningId!=0&&!seasoningList.Contains(foodElement.SeasoningId))
                return false;
            

            return true;
        }

        /// <summary>
        /// 指定した条件を満たすデータがあるか調べる
        /// </summary>
        /// <typeparam name="T">何らかのListのObject</typeparam>
        /// <param name="source">指定した条件を満たすかしらべるリスト</param>
        /// <param name="match">条件分</param>
        /// <param name="failMsg">データ上不適切な場合にログ報告したい場合こちらに</param>
        /// <param name="result">取得した条件を満たすデータ</param>
        /// <returns>条件を満たすデータが存在するか</returns>
        private bool findTarget<T>(List<T> source, Predicate<T> match, string failMsg, out T result)
        {
            // List.Find returns default(T) when nothing matches, which is null for the reference
            // types passed here.
            result = source.Find(match);
            if (result == null)
            {
                // An empty failMsg marks the miss as expected, so it is not logged.
                if (failMsg != string.Empty)
                {
                    Debug.LogError(failMsg);
                }

                return false;
            }

            return true;
        }

        public void SelectDish(ItemTemplate dish)
        {
            RegisterDish(dish);
            // Clearing the flag lets stepImplement's WaitWhile finish on its next check, so the
            // step completes and Execute moves on.
            isWaiting_ = false;
        }

        public void SelectElement(CookingElement element, bool withElementDataError)
        {
            // Element choices go straight to the recorder and do not affect the wait.
            RegisterElement(element, withElementDataError);
        }
        
        
        public new class Info : CommonInfo
        {
            /// <summary>
            /// Supplies the elements chosen in earlier steps; tryGetDishListFromElements looks
            /// among them for one main and one sub.
            /// </summary>
            public Func<List<CookingElement>>                                                                      GetSelectedElementList;
            public Func<bool> IsAnyDataError;
            public DataMediator DataMediator;
        }
    }
}
