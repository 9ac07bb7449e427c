/*
 * A main menu page that, after the base menu setup, lists the player's key ingredients and amulets
 * by cloning a template entry for each item. Key ingredients with a count above zero appear in the
 * inventory's sorted order, and a message appears when there are none. Amulets are ordered by
 * their template's Sort value.
 */
using System;
using System.Linq;
using BrowserUi.CommonComponent;
using BrowserUi.Pages;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

public class MainMenuPage : MenuPage
{
    [Label("キー食材持っていないメッセージ")]
    [SerializeField]
    private TextMeshProUGUI notHavingKeyIngredientMsg_;
    [Label("キー食材Pool")]
    [SerializeField]
    private BrowserUi.Pages.MenuPage.MainMenuItemInfo keyIngredientPool_;
    [Label("アミュレットPool")]
    [SerializeField]
    private BrowserUi.Pages.MenuPage.MainMenuItemInfo amuletPool_;

    public override void OnActivatePage(PageOption opt)
    {
        base.OnActivatePage(opt);


        setKeyIngredients();
        setAmulets();
    }

    private void setKeyIngredients()
    {
        // The query is deferred, so Any and the foreach each enumerate SortItems again.
        var keyIngredients = GameMaster.Player.Figure.Inventory.ItemBox.SortItems
            .Where(i => i.Template.IsKeyIngredient && i.Count > 0);
        notHavingKeyIngredientMsg_.enabled = !keyIngredients.Any();
        foreach (var item in keyIngredients)
        {
            // Each item gets a new entry cloned from the pool template, and Set gives it the icon
            // and count.
            var itemInfo = keyIngredientPool_.CloneSelf();
            itemInfo.Set(item.Template.Icon, item.Count);
        }
    }

    private void setAmulets()
    {
        // The variable is declared as IEnumerable so the OrderBy result can be assigned back to
        // it. OrderBy is stable, so amulets with equal Sort values keep their inventory order.
        System.Collections.Generic.IEnumerable<Game.IReadOnlyItemData> amulets = GameMaster.Player.Figure.Inventory.UniqueAmulets;
        amulets = amulets.OrderBy(a => a.Template.Sort);
        foreach (var item in amulets)
        {
            var amuletInfo = amuletPool_.CloneSelf();
            amuletInfo.Set(item.Template.Icon, item.Count, item.Template.Name);
        }
    }
}
