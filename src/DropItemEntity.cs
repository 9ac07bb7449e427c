/*
 * Holds the item entries of one drop and hands them to the player. Rarity and sound effect data
 * come from item masters looked up by template id. Acquisition grants every entry as is.
 * AcquisitionWithChoice pauses the game, lets the map rewrite the list for a lottery id, grants
 * one item picked in a modal, then resumes. RandomProbLottery is a standalone percentage-style
 * roll.
 */
using System.Collections.Generic;
using System.Linq;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;

/// <summary>
/// アイテムのドロップを管理するオブジェクト
/// </summary>
public class DropItemEntity : MonoBehaviourEx
{
    /// <summary>
    /// ドロップした際の SE
    /// </summary>
    public string  DropSe => G.FindItemById(DropItemInfo[0].TemplateId).DropSe;

    /// <summary>
    /// ドロップアイテムの種類（ドロップフラグ制御用）
    /// </summary>
    public List<DropItemResponse.Types.DropItemInfo> DropItemInfo = new List<DropItemResponse.Types.DropItemInfo>();

    /// <summary>
    /// ドロップアイテムのマスターを返す
    /// </summary>
    public Master.ItemTemplate GetDropItemTemplate(int index=0)=> G.FindItemById(DropItemInfo[index].TemplateId);

    /// <summary>
    /// レアリティ情報を保持しているか
    /// </summary>
    public bool ContainsRarity(RarityRank rarityRank)
    {
        // The enum is cast to int because the master stores rarity as an int.
        var rarity = (int)rarityRank;

        return DropItemInfo.AnyFast(v => G.FindItemById(v.TemplateId).Rarity == rarity); 
    }

    /// <summary>
    /// 最大のレアリティ
    /// </summary>
    public int GetHighestRarity()
    {
        // レアリティの高い順に並べる
        var orderedRarityItem = DropItemInfo.OrderByDescending(v => G.FindItemById(v.TemplateId).Rarity);
        // 先頭を返す
        return G.FindItemById(orderedRarityItem.First().TemplateId).Rarity;
    }

    /// <summary>
    /// セット
    /// </summary>
    public void Set(DropItemResponse.Types.DropItemInfo dropItemInfo)
    {
        // Both Set overloads replace the whole list; neither appends.
        DropItemInfo.Clear();
        DropItemInfo.Add(dropItemInfo);
    }

    /// <summary>
    /// セット
    /// </summary>
    public void Set(List<DropItemResponse.Types.DropItemInfo> dropItemInfo)
    {
        DropItemInfo.Clear();
        DropItemInfo.AddRange(dropItemInfo);
    }

    /// <summary>
    /// ドロップしたアイテムの獲得処理
    /// </summary>
    public void Acquisition()
    {
        if(!DropItemInfo.Valid())
        {
            Logger.LogWarning($"[{gameObject.name}] ドロップアイテムは空になっている！");
            return;
        }

        // すべてのドロップアイテムを獲得
        foreach(var dropItem in DropItemInfo)
        {
            // Each entry is granted with its own count.
            GameMaster.Player.AddItem(dropItem.TemplateId, dropItem.Count, AddItemResponse.Types.AcquisitionType.PickUp);
        }
    }

    /// <summary>
    /// ドロップしたアイテムから選択して獲得する処理
    /// </summary>
    public async UniTask AcquisitionWithChoice(int lottId)
    {
        if (!DropItemInfo.Valid())
        {
            Logger.LogWarning($"[{gameObject.name}] ドロップアイテムは空になっている！");
            return;
        }

        // マップを停止
        GameMaster.Instance.GamePauseStart();
        // Player input is switched off for the whole selection; ChangeOperationModeByBattle
        // restores it at the end.
        GameMaster.Player.ChangeOperationMode(Player.OperationMode.None);

        // The list is replaced by the map's result before the modal, so the choices shown, and
        // this entity's list afterwards, are the updated entries.
        DropItemInfo = GameMaster.ReadField.Map.UpdateSelectDropItems(DropItemInfo, lottId);

        // モーダルで１個選択
        int dropItemTemplateId = -1;
        {
            Browser.DenyGoTo();
            // The modal receives only template ids and returns the chosen one. Input is accepted
            // only after 0.5 seconds.
            dropItemTemplateId = await GameManager.Ui.OpenModal<AmuletModal, int>(new ModalOption() {
                Param = DropItemInfo.Select(info => info.TemplateId).ToList(),
                DelayAcceptInputSecond = 0.5f
            });
            Browser.AllowGoTo();
        }

        // Exactly one of the chosen item is granted, whatever count the entry held.
        GameMaster.Player.AddItem(dropItemTemplateId, 1, AddItemResponse.Types.AcquisitionType.PickUp);

        // マップの停止を解除
        await UniTask.WaitForEndOfFrame();
        // Unpausing waits for the end of the frame after the item is added.
        GameMaster.Instance.GamePauseEnd();
        GameMaster.Player.ChangeOperationModeByBattle();
    }

    /// <summary>
    /// 確率抽選を行う
    /// </summary>
    public static bool RandomProbLottery(int prob, int maxProb = 100)
    {
        // 0 or 100 は確定抽選
        if(prob == 0)
        {
            // Zero always fails and prob equal to maxProb always succeeds, with no random draw.
            return false;
        }
        else if(prob == maxProb)
        {
            return true;
        }
        // 確率抽選
        else
        {
            // The integer Range excludes maxProb, so rand is 0 to maxProb-1. With prob 30 and
            // maxProb 100, values 0–29 succeed: 30 of 100.
            var rand = UnityEngine.Random.Range(0, maxProb);
            var result = rand < prob;
            Logger.Log($"確率: {prob}, ランダム: {rand}, 結果: {result}", nameof(DropItemEntity));
            return result;
        }
    }
}
