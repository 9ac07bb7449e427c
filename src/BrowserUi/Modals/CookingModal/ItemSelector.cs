/*
 * A generic pick-one flow for the cooking modal. Select clones one button per item, plays the
 * buttons' intro and the Open animation, focuses a default button, and then waits until a button
 * is decided or Back is called. Highlighting a button pushes its item to OnSelectItem and to the
 * onSelectItemUi hook. Deciding a button pushes its item to OnDecideItem and ends the wait once
 * the button's Decide animation has run. The result holds the back flag and the decided item,
 * which stays null after a back.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal
{
    public abstract class ItemSelector<T> : MonoBehaviour, IEnableBackUi, IMainOperationUi where T : ItemSelection
    {
        [SerializeField, Label("Ui Playable")]
        UIPlayable uiPlayable_;

        protected abstract T buttonPool_ { get; }

        UniRx.Subject<ItemTemplate> onSelectItem_ = new ();
        public System.IObservable<ItemTemplate> OnSelectItem => onSelectItem_;

        UniRx.Subject<ItemTemplate> onDecideItem_ = new ();
        public System.IObservable<ItemTemplate> OnDecideItem => onDecideItem_;

        bool goBack_;

        public async UniTask<CookingModal.ItemSelectedResult> Select(List<ItemTemplate> selectableList, CookingModal modal, int defaultSelectedItemId = -1)
        {
            // The modal stays non-interactive while the buttons are built and afterOpen runs.
            modal.SetInteractable(false);
            goBack_ = false;
            buttonPool_.ReleaseAll();

            bool isSelected = false;
            ItemTemplate selectedResult = null;
            var btnList = getBtnList(selectableList, item =>
            {
                isSelected = true;
                selectedResult = item;
            }, modal);
            await afterOpen(btnList);
            modal.SetInteractable(true);


            // btnList always holds at least one button, because getBtnList adds a null-item button
            // when the list is empty. When no button carries defaultSelectedItemId, focus goes to
            // the first button.
            var selectTarget = btnList.First();
            if (btnList.Any(b => b.ItemTemplateId == defaultSelectedItemId))
            {
                selectTarget = btnList.Find(b => b.ItemTemplateId == defaultSelectedItemId);
            }

            modal.CommonAction.Select(selectTarget);

            await uiPlayable_.PlayAsync("Open");

            // Buttons become clickable only after Open has played, since getBtn creates each one
            // non-clickable.
            btnList.ForEach(b => b.Clickable = true);
            // This checks each frame until a decide callback or Back sets its flag. If both flags
            // are set, IsBack is true and Item still holds the decided item.
            await UniTask.WaitUntil(() => isSelected || goBack_);

            await uiPlayable_.PlayAsync("Close");

            return new CookingModal.ItemSelectedResult()
            {
                IsBack = goBack_,
                Item = selectedResult
            };
        }

        private List<ItemSelection> getBtnList(List<ItemTemplate> selectableList, System.Action<ItemTemplate> afterDecideBtn, CookingModal cookingModal)
        {
            var list = new List<ItemSelection>();
            foreach (var item in selectableList)
            {
                var itemBtn = getBtn(item, afterDecideBtn, cookingModal);
                list.Add(itemBtn);
            }

            // The extra button carries a null item. It guarantees at least one button, so First in
            // Select always has something to return.
            if (list.Count == 0)
            {
                list.Add(getBtn(null, afterDecideBtn, cookingModal));
            }

            // The buttons are chained left to right for directional navigation. getBtn has already
            // cleared each button's own navigation.
            UiCommonAction.SetSelectableNavigation(list.Select(b => (Selectable)b).ToList(), UiCommonAction.NavigationDirection.Horizon);
            return list;
        }

        private ItemSelection getBtn(ItemTemplate item, System.Action<ItemTemplate> afterDecideBtn, CookingModal cookingModal)
        {
            var itemBtn = buttonPool_.CloneSelf();
            itemBtn.Clickable = false;
            itemBtn.Set(item, cookingModal);
            itemBtn.SetSelectEvent(() => onSelectItem(item));
            // The decided button becomes non-clickable right away, so a second click during its
            // Decide animation does not fire again.
            itemBtn.SetDecideAction(() =>
            {
                onDecideItem_.OnNext(item);
                itemBtn.Clickable = false;
            }, () => afterDecideBtn(item));

            UiCommonAction.ClearNavigation(itemBtn);
            return itemBtn;
        }
        
        protected virtual async UniTask afterOpen(List<ItemSelection> buttonList)
        {
        }

        private void onSelectItem(ItemTemplate item)
        {
            onSelectItem_.OnNext(item);
            onSelectItemUi(item);
        }

        protected virtual void onSelectItemUi(ItemTemplate item)
        {
        }

        public void Back()
        {
            goBack_ = true;
        }
    }
}
