/*
 * Presents an item pickup in one of three ways: a special-item panel, a centred item panel, or
 * only an entry in the side message list. ShowMessage takes the first that applies, in that order.
 * Both panel paths play the first-acquisition sound and add a side entry before they await their
 * panel. CanShowMessage reports whether a panel, not just a side entry, would be used. All UI
 * objects and timings come from the serialized GetItemMessageInfo passed to the constructor.
 */
using System;
using System.Collections.Generic;
using Command;
using Cysharp.Threading.Tasks;
using Game;
using Master;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

public class GetItemMessagePlayer
{
    [Serializable]
     public struct GetItemMessageInfo
    {
        [Label("中央の入手アイテム表示UI"),SerializeField, AllowNesting]
        public CenterGetItemMessage CenterGetItemMessage;
        [Label("特殊アイテム専用UI"),SerializeField, AllowNesting]
        public GetSpecialItemMessage GetSpecialItemMessage;
        [Label("アイテム表示フレーム数"),SerializeField, AllowNesting]
        public int GetShowingFrame;
        [Label("初めて入手メッセージのSe"),SerializeField, AllowNesting]
        public string FirstGetItemMessageSe;
        [Header("自動入手アイテムUIの出すタイミング(秒)"), SerializeField, AllowNesting]
        public float AutoGetShowTime;
        [Header("自動入手アイテムUIの表示時間(秒)"), SerializeField, AllowNesting]
        public float AutoGetShowingTime;
    }

    /// <summary>
    /// True while either panel is on screen; side entries are not counted.
    /// </summary>
    public bool IsShowingCenterMessage => info_.CenterGetItemMessage.IsShowing || info_.GetSpecialItemMessage.IsShowing;

    public GetItemMessagePlayer(GetItemMessageInfo info)
    {
        info_ = info;
    }

    private GetItemMessageInfo info_;

    public bool CanShowMessage(AddItemResponse res)=> isSpecialItemMessage(res) || isCenterMessage(res);

    public async UniTask ShowMessage(AddItemResponse res)
    {
        if (isSpecialItemMessage(res))
        {
            await showSpecialItemMessage(res.ItemTemplateId,res.Num);
        }
        else if (isCenterMessage(res))
        {
            await showCenterMessage(res.ItemTemplateId,res.Num);
        }
        else
        {
            // Plain pickups get only a side entry, called with waitOther true, while the panel
            // paths pass false.
            showRightMessage(res.ItemTemplateId,res.Num,true);
        }
    }

    private bool isSpecialItemMessage(AddItemResponse res) => res.ItemTemplate.IsSpecialItem;

    /// <summary>
    /// A non-amulet item above Common rarity that is acquired for the first time returns true. The
    /// same item returns false on a later pickup unless it contains the special potion type.
    /// </summary>
    private bool isCenterMessage(AddItemResponse res)
    {
        //アミュレットをドロップ表示から除外
        if (res.ItemTemplate.ItemType == ItemType.Amulet)
        {
            return false;
        }       
        //特選ポーションは中央にドロップで表示
        if (res.ItemTemplate.ContainsItemType(ItemType.SpecialPotion))
        {
            return true;
        }
        //ポーション以外でレア度が一般より高く初取得の場合はアイテム詳細
        if (res.ItemTemplate.GetRarityRank() > RarityRank.Common && res.FirstAcquisition)
        {
            return true;
        }
        return false;
    }

    private async UniTask showSpecialItemMessage(int itemTemplateId, int count)
    {
        var item = G.FindItemById(itemTemplateId);

        // Key ingredients skip this panel and await the general get-item dialogue further down,
        // which uses the gamepad North button as its close prompt.
        if (!item.IsKeyIngredient)
        {
            await info_.GetSpecialItemMessage.SetMessage(item.Name,AppUtil.GetRarityColor(item.GetRarityColor()),count,item.Desc,item.Icon,
                string.Empty, item.IsKeyIngredient);
        }

        if (!playGetItemSe(info_.FirstGetItemMessageSe))
        {
            Debug.LogWarning("DropItemViewにSEが設定されてないです。");
        }
        // The side entry here carries the real count; the centre path passes 0 instead.
        showRightMessage(itemTemplateId,count,false);

        if (item.IsKeyIngredient)
        {
            await GameManager.Ui.AsyncGetItemMessage(itemTemplateId, "", true, new KeyValuePair<GamepadButton, string>(GamepadButton.North, "閉じる"));
        }

        if (!item.IsKeyIngredient)
        {
            await info_.GetSpecialItemMessage.ShowMessageAsync(info_.AutoGetShowingTime);
        }
    }
    
    private async UniTask showCenterMessage(int itemTemplateId, int count)
    {
        var item = G.FindItemById(itemTemplateId);
        
        await info_.CenterGetItemMessage.SetMessage(item.Name,AppUtil.GetRarityColor(item.GetRarityColor()),count,item.Desc,item.Icon
            );
        
        if (!playGetItemSe(info_.FirstGetItemMessageSe))
        {
            Debug.LogWarning("DropItemViewにSEが設定されてないです。");
        }
        
        showRightMessage(itemTemplateId,0,false);

        // Because this await lasts AutoGetShowingTime, ShowMessage completes only after the
        // panel's display time.
        await info_.CenterGetItemMessage.ShowMessageAsync(info_.AutoGetShowingTime);
    }

    private void showRightMessage(int itemId,int count,bool waitOther)
    {
        var item = G.FindItemById(itemId);
        // The pickup sound is looked up by item rarity; the value "None" is turned into an empty
        // string, so no sound is named.
        var se = G.World.ItemPickupSeByRarity[item.Rarity];

        if (se == "None")
        {
            se = string.Empty;
        }
        
        UnityEngine.Color iconColor = AppUtil.GetRarityColor(item.GetRarityColor());
        // Wraps the name in a rich-text colour tag built from the rarity colour; opaque pure red,
        // for example, gives <color=#FF0000FF>Name</color>.
        var coloredName = "<color=#" + ColorUtility.ToHtmlStringRGBA(iconColor) + ">" + item.Name + "</color>";
        
        GameManager.Ui.RightMessage(coloredName, UiAction.UiCommonAction.GetItemIconAddress(item.Icon), count, se, RightMessageResponse.Types.Decoration.Normal, waitOther);
    }

    private bool playGetItemSe(string itemSe)
    {
        // Returns false without playing anything when the sound name is empty or "None", and the
        // callers log a warning in that case.
        if (string.IsNullOrEmpty(itemSe) || itemSe == "None")
        {
            return false;
        }
        MonoSingleton<AudioSystem>.Instance.PlaySe(itemSe);

        return true;
    }
}
