/*
 * Shows and hands out dropped items. Drop data is stored on the required DropItemEntity through
 * SetDropItems. Init spawns a rarity-based effect as a child and plays drop sounds. SetPosition
 * bounces the object to a nearby navmesh point over several frames, turning off interaction and
 * the Light object until it lands. onAct turns the player toward the item, plays the pickup sound
 * and an optional animation, and passes acquisition to the entity, with or without a choice menu.
 * It then releases the object through Toybox. The protocol Init runs Init without sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Quabetro.Gimmick;
using NaughtyAttributes;
using RSG;
using UnityEngine;
using IDispenser = Quabetro.Protocol.IDispenser;

[RequireComponent(typeof(DropItemEntity))]
public class DropItemGimmick : BaseGimmick, Quabetro.Gimmick.IDispenser, IDispenser, Quabetro.Protocol.IItemLot, Quabetro.Protocol.IInitializable
{
    [Header("キャラクターのアニメーション(指定が無い場合、アニメーションしない)")]
    public string CharacterAnimationName;
    [Header("拾ったときの効果音")]
    public string PickUpSeName;

    [SerializeField]
    [Header("拾った後、メニューから選ぶ")]
    private bool useSelectMenu_;
    
    private DropItemEntity dropItemEntity_;

    public int DropItemLottId;

    int Quabetro.Protocol.IItemLot.Prob { get; set; }

    /// <summary>
    /// The protocol lottery value reads and writes DropItemLottId, which onAct passes to the choice
    /// menu.
    /// </summary>
    int Quabetro.Protocol.IItemLot.Lottery
    {
        get => DropItemLottId;
        set => DropItemLottId = value;
    }

    int Quabetro.Protocol.IItemLot.Fixed  { get; set; }

    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスの水平最短距離")] public float BounceMinDistance = 0.8f;
    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスの水平最大距離")] public float BounceMaxDistance = 1.8f;
    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスの水平イージング")] public EasingFunction.Ease BounceHorizontalEasing = EasingFunction.Ease.EaseOutQuint;
    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスの初速度")] public float V0 = 0.2f;
    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスの初位置の高さのオフセット")] public float StartYOffset = 1f;
    [FoldoutAttribute("バウンス機能調整")]
    [Header("バウンスフレームと距離の比率、大きくにするとバウンス時間が長くなる")] public float BounceFrameRatio = 10f;

    [FoldoutAttribute("バウンス機能調整")]
    [Header("地面に落ちたらオンにするオブジェ")]
    public GameObject Light;
    
    UnityEngine.GameObject Quabetro.Gimmick.IDispenser.Self => gameObject;

    protected override void initByAwake()
    {
        dropItemEntity_ = gameObject.GetComponentSafe<DropItemEntity>();
    }

    public void SetDropItems(Command.DropItemResponse.Types.DropItemInfo dropItemInfos)
    {
        dropItemEntity_.Set(dropItemInfos);
    }
    public void SetDropItems(List<Command.DropItemResponse.Types.DropItemInfo> dropItemInfos)
    {
        dropItemEntity_.Set(dropItemInfos);
    }

    public async UniTask<bool> Init(bool withSe = true)
    {
        // Init can be called before initByAwake has cached the entity, so the entity is looked up
        // here as well.
        if (dropItemEntity_ == null)
        {
            dropItemEntity_ = gameObject.GetComponentSafe<DropItemEntity>();
        }
        
        // ここチェックしないとエラー
        if (!dropItemEntity_.DropItemInfo.Valid())
        {
            Logger.LogWarning($"[{gameObject.name}] ドロップアイテムは空になっている！エフェクトと SE を出せない");
            return false;
        }

        // The effect depends on the first drop entry only: its rarity is looked up in the amulet
        // table for amulets and in the item table otherwise.
        var item = Game.G.FindItemById(dropItemEntity_.DropItemInfo[0].TemplateId);
        var effectName = item.ItemType == Game.ItemType.Amulet
            ? Game.G.World.AmuletDropByRarity[item.Rarity].Effect
            : Game.G.World.ItemDropByRarity[item.Rarity].Effect;
        if (!string.IsNullOrEmpty(effectName))
        {
            var effect = await Toybox.Instance.CreateEffect(effectName, this.GetCancellationTokenOnDestroy());
            effect.transform.SetParent(transform);
            effect.transform.localPosition = Vector3.zero;
            // Replaces the assigned Light with the effect's own child, so later bounces toggle
            // that object instead.
            Light = effect.FindByName("Light");
        }
        
        if (withSe)
        {
            // Without the menu, both the entity's drop sound and the rarity sound play; with the
            // menu, only the rarity sound plays.
            if (!useSelectMenu_)
            {
                playSe(dropItemEntity_.DropSe);
            }
            playSeWithRarity(useSelectMenu_);
        }
        return true;
    }

    private void playSeWithRarity(bool isAmulet)
    {
        var rarity = dropItemEntity_.GetHighestRarity();
        var seName = isAmulet ? Game.G.World.AmuletDropByRarity[rarity].Se : Game.G.World.ItemDropByRarity[rarity].Se;
        // A comma list picks one entry at random: "a, b" loses its spaces, splits into "a" and
        // "b", and one is played.
        if (seName.Contains(","))
        {
            var seNameList = seName.Replace(" ", "").Split(",");
            seName = seNameList.RandomAt();
        }
        playSe(seName);
    }

    [Button("バウンステスト")]
    public void TestBounce()
    {
        SetPosition(transform.position);
    }

    public void SetPosition(Vector3 position, bool bounce = true)
    {
        // The integer Range overload gives a whole-degree direction from 0 to 359.
        SetPositionByDegree(position, UnityEngine.Random.Range(0, 360), bounce).Forget();
    }

    public async UniTaskVoid SetPositionByDegree(Vector3 position, float degree, bool bounce = true)
    {
        if (!bounce)
        {
            transform.position = position;
            return;
        }
        
        interactionEntity_.DisableInteraction();
        Light?.SetActive(false);
        
        // The start is snapped to the navmesh horizontally, then raised StartYOffset above the
        // requested height.
        var start = NavmeshUtility.GetNearestFromNpcGraph(position).position;
        start.y = position.y + StartYOffset;
        // Converts degrees to radians to get a unit direction in the XZ plane: 90 degrees gives
        // (0, 0, 1).
        var x = Mathf.Cos( Mathf.PI/180 * degree );
        var z = Mathf.Sin( Mathf.PI/180 * degree );
        var dir = new Vector3(x, 0, z);
        var dis = UnityEngine.Random.Range(BounceMinDistance, BounceMaxDistance);
        var end = NavmeshUtility.GetNearestFromNpcGraph(start + dir * dis).position;
        var vec = end - start;
        var hits = new RaycastHit[3];
        // If the straight path hits field geometry, the landing point becomes the navmesh point
        // nearest the reported hit, which keeps the item from passing through walls.
        if (Physics.RaycastNonAlloc(start, vec, hits, vec.magnitude, LayerTagPack.FieldLayerMask) > 0)
        {
            end = NavmeshUtility.GetNearestFromNpcGraph(hits[0].point).position;
            vec = end - start;
        }
        // One frame per point: a path 1.5 long with ratio 10 gives (int)16 = 16 frames, and the
        // loop below needs points to hold frame + 1 entries.
        var frame = (int)(vec.magnitude * BounceFrameRatio + 1);
        var points = BezierCurve.GetPoints(new List<Vector3>(){start, end}, frame, BounceHorizontalEasing);
        // The drop is always taken as downward, so a landing spot above the start still ends below
        // it.
        var disY = -1f * Mathf.Abs(end.y- start.y);
        var v0 = Mathf.Abs(V0);
        // Constant acceleration chosen so that heightAt(frame) equals start.y + disY: frame 10, v0
        // 0.2 and disY -1 give a = -0.06, so the item rises first and then ends 1 lower.
        var a = 2f * (disY - v0 * frame) / (frame * frame);

        for (int t = 0; t <= frame; t++)
        {
            points[t] = new Vector3(points[t].x, heightAt(t), points[t].z);
        }
        
        // Each point is held for one frame, so the bounce lasts frame + 1 frames.
        foreach (var point in points)
        {
            transform.position = point;
            await UniTask.Yield();
        }

        interactionEntity_.EnableInteraction();
        Light?.SetActive(true);
        
        float heightAt(int t)
        {
            return start.y + v0 * t + a * t * t /2;
        }
    }
    protected override async UniTask onAct(IReadOnlyFigure figure)
    {
        //プレイヤーをアイテムの方向に向かせる
        figure.Transform.LookAtAroundAxis(transform, Vector3.up);
        playSe(PickUpSeName);
        
        if (!string.IsNullOrEmpty(CharacterAnimationName))
        {
            // Waits for the emotion animation to finish so acquisition starts after it.
            await figure.CharaAnime.Ex.PlayEmotionAsync(CharacterAnimationName, 0.25f);
        }

        if (useSelectMenu_)
        {
            await dropItemEntity_.AcquisitionWithChoice(DropItemLottId);
        }
        else
        {
            dropItemEntity_.Acquisition();
        }
        
        // Released only after acquisition completes, including any menu choice.
        Toybox.Release(gameObject);
    }
    void Quabetro.Protocol.IDispenser.Fill()
    {
        ((Quabetro.Gimmick.IDispenser)this).Fill();
    }

    void Quabetro.Protocol.IInitializable.Init()
    {
        // The protocol Init is fire-and-forget and plays no sounds.
        Init(false).Forget();
    }
}
