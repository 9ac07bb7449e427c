/*
 * A dish version of the selector that clones DishSelection buttons from a serialized template.
 * Once the buttons are built, it plays the "ShowInfo" state on all of them.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;
using UiAction;

namespace BrowserUi.Modals.CookingModal
{
    public class DishSelector : ItemSelector<DishSelection>
    {
        [SerializeField, Label("料理ボタン")]
        [AllowNesting]
        DishSelection dishButton_;

        protected override DishSelection buttonPool_ => dishButton_;

        /// <summary>
        /// Every button's animation is started before any is awaited, so they run side by side. The
        /// selector continues only when the last one finishes.
        /// </summary>
        protected override async UniTask afterOpen(List<ItemSelection> buttonList)
        {
            var taskList = new List<UniTask>();
            foreach (var selection in buttonList)
                taskList.Add(selection.PlayAsync("ShowInfo"));
            
            await UniTask.WhenAll(taskList);
        }
    }
}
