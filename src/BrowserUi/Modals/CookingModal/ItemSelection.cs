/*
 * The base for pooled buttons in the cooking selectors. It holds the id of the item it shows and
 * ties a decide click to the Decide animation.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using System;
using UiAction;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal
{
    public abstract class ItemSelection : CustomizedButtonPool<ItemSelection>
    {
        [SerializeField, Label("Ui Playable")]
        [AllowNesting]
        protected UIPlayable uiPlayable_;

        public int ItemTemplateId { get; protected set; }

        public abstract void Set(ItemTemplate item, CookingModal cookingModal);

        /// <summary>
        /// onDecide runs at once when clicked, before the Decide animation starts. afterDecide runs
        /// only after that animation completes, and in ItemSelector that is the point where the
        /// wait ends.
        /// </summary>
        public void SetDecideAction(Action onDecide, Action afterDecide)
        {
            SetClickEvent(() =>
            {
                onDecide();
                uiPlayable_.PlayAsync("Decide").ContinueWith(afterDecide);
            });
        }

        public async UniTask PlayAsync(string state)
        {
            await uiPlayable_.PlayAsync(state);
        }
    }
}
