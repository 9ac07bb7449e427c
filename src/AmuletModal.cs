/*
 * Shows a pick-one list of items in a modal and returns the chosen item's id as the modal result.
 * On activation the id list passed in the option is sorted and each id gets a pooled button
 * showing its name, description and icon, with the first one focused. Focusing a button refreshes
 * the character data panel with the player's display parameters for that item. Clicking it locks
 * the modal, shows the item's description in a message dialogue with a sound, waits a set time,
 * then plays the close animation. Button indexes map back to ids through the stored sorted list.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Quabetro;
using Game;
using UnityEngine;
using Master;
using NaughtyAttributes;
using UnityEngine.Assertions;
using UnityEngine.Events;

public class AmuletModal : Modal
{
    [Label("食材表示オブジェクトPool")]
    [SerializeField]
    private PoolBehaviour ingredientObjPool_;

    [Label("キャラクターデータ")]
    [SerializeField]
    private CharacterDataInfo characterDataInfo_;

    [Label("Ui出す時のSe")]
    [SerializeField]
    private string showUpSe_;

    [Label("メッセージのダイアログ表示時間(秒)")]
    [SerializeField, BoxGroup("メッセージダイアログ設定")]
    private float effectMessageSecond_;

    [Label("メッセージのダイアログ")]
    [SerializeField, BoxGroup("メッセージダイアログ設定")]
    private MessageDialogue effectMessageDialogue_;

    [Label("メッセージ表示する時のSE")]
    [SerializeField, BoxGroup("メッセージダイアログ設定")]
    private string effectMessageSe_;
    
    private List<int> amuletFoodTemplateIdList_ = new List<int>();

    public override void OnActivateWidget(ModalOption Option)
    {
        AudioSystem.Instance.PlaySe(showUpSe_);
        characterDataInfo_.SetDefaultData();
        
        switch (Option.Param)
        {
            // Only a List<int> parameter is handled; any other type only logs an error and creates
            // no buttons.
            case List<int> amuletFoodTemplateIdList:
                // Sorting is in place on the caller's list, and the field keeps that same
                // instance, so button order follows ascending ids: given [30, 10, 20], the buttons
                // show 10, 20, 30 and index 1 resolves to 20.
                amuletFoodTemplateIdList.Sort();
                this.amuletFoodTemplateIdList_ = amuletFoodTemplateIdList;
                createAmuletFoodObjs(amuletFoodTemplateIdList_);
                break;
            default:
                Debug.LogError($"Amulet Modal Param Error {Option.Param.GetType()}");
                break;
        }
    }

    public override void OnFinishWidget(ModalOption Option)
    {
    }

    private void createAmuletFoodObjs(List<int> amuletFoodTemplateIdList)
    {
        for (int i = 0; i < amuletFoodTemplateIdList.Count; i++)
        {
            var ingredientObject = ingredientObjPool_.CreateOrReuse();
            var owner = ingredientObject.GetComponentSafe<IngredientObjectButton>();
            var template = G.FindItemById(amuletFoodTemplateIdList[i]);
            var effectFrom = template.Desc;//未取得から取得時に変わるお守りの場合はここに第一段階の効果が入る
            var effectTo = string.Empty;//未取得から取得時に変わるお守りの場合はここに第二段階の効果が入る
            owner.Init(template.Name, effectFrom, effectTo, template.Icon);

            // The loop variable is shared by every iteration, so each lambda captures its own
            // copy; capturing i directly would make every button report Count.
            var index = i;
            owner.onClick.AddListener(() => SetResult(index));
            owner.SetSelectEvent(()=>updateCharacterDataInfo(index));

            // Gives the first button initial focus, which also fires its select event and fills
            // the character panel.
            if (i == 0)
            {
                CommonAction.Select(owner);
            }
        }
    }

    /// <summary>
    /// 選んだお守りの指定
    /// </summary>
    public void SetResult(int amuletFoodIndex)
    {
        // Disables the whole modal so no second choice can be made while the message plays.
        CanvasGroup.interactable = false;
        // The result is the template id, not the button index.
        ModalResult = amuletFoodTemplateIdList_[amuletFoodIndex];
        showEffectMessage().Forget();
    }

    private async UniTask showEffectMessage()
    {
        // ModalResult holds the id set in SetResult, so it is cast back to int here.
        var amuletTemplate = G.FindItemById((int)ModalResult);
        effectMessageDialogue_.SetMessage(amuletTemplate.Desc, amuletTemplate.Icon);
        effectMessageDialogue_.ShowMessage();
        AudioSystem.Instance.PlaySe(effectMessageSe_);
        
        // Seconds become whole milliseconds (1.5 gives 1500), the wait ignores time scale, and it
        // is cancelled if this object is destroyed.
        await UniTask.Delay((int)(effectMessageSecond_ * 1000f), true, cancellationToken: this.GetCancellationTokenOnDestroy());
        await DoCloseAnimation();
    }

    private void updateCharacterDataInfo( int amuletFoodIndex)
    {
        // Looks up the id at the focused index in the sorted list, so it must match the order the
        // buttons were made in.
        characterDataInfo_.SetStatus(Quabetro.Middleware.GameMaster.Player.Figure.GetDisplayParam(amuletFoodTemplateIdList_[amuletFoodIndex]));    
    }
}
