/*
 * Turns skill hits and qualifying figure contacts into damage, and plays a one-time break sequence
 * once the configured thresholds are met. onHurtSkill and onContactFigure both feed addDamage,
 * then set the shared contact position, force direction and break type before calling objectBreak.
 * objectBreak checks canBroken and then spawns the effect. It then drives the staging component in
 * a fixed order (InitBeforeProcess, Process, then AsyncProcess without awaiting), runs the extra
 * listeners, plays the sound, rolls the item drop and may release the object. The inspector-facing
 * nested settings classes hold configuration, and param_ holds the running counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Cysharp.Threading.Tasks;
using Quabetro.RangeSkill;
using Quabetro.Protocol;
using Quabetro.Middleware;
using Game;
using UnityEngine.Events;

/// <summary>
/// 破壊できる環境オブジェクト
/// </summary>
public class BreakableObject: BaseEnvironmentObject, IDispenser, IItemLot
{
    // オブジェクトのパラメータ設定
    [Label("オブジェクトパラメータ設定")]
    [SerializeField]
    private ObjectParamSetting objectParamSetting_;

    /// <summary>オブジェクトパラメータ設定</summary>
    [Serializable]
    private class ObjectParamSetting
    {
        /// <summary>
        /// Selects which counter addDamage advances. canBroken still tests both counters in either
        /// mode, so in Count mode TotalReceiveDamage stays 0 and Health must be 0 or less for the
        /// object to break.
        /// </summary>
        public enum HealthType
        {
            Health,    // 受けたダメージの合計値
            Count,    // 攻撃を受けた回数
        }

        [AllowNesting]
        [Label("オブジェクトのHPの種類")]
        public HealthType Type;

        [AllowNesting]
        [ShowIf(nameof(Type), HealthType.Health)]
        [Label("オブジェクトのHP")]
        public int Health;

        /// <summary>
        /// Only used in Health mode. A hit below this value adds nothing: with RequiredDamage 20, a
        /// 15-damage hit leaves TotalReceiveDamage unchanged, while a 25-damage hit adds 25.
        /// </summary>
        [AllowNesting]
        [ShowIf(nameof(Type), HealthType.Health)]
        [Label("必要なダメージ値 (この値以上のダメージ値が無いと壊せない)")]
        public int RequiredDamage;

        /// <summary>
        /// Enables the contact path in onContactFigure for figures with the ObjectBreakElement
        /// status or in hitback.
        /// </summary>
        [Label("特定のスキルで破壊可能にする")]
        [AllowNesting]
        public bool DestroyByObjectBreakElement;

        /// <summary>
        /// Passed to AppUtil.UpdateActiveByPlayerBased in Start.
        /// </summary>
        [AllowNesting]
        [Label("黒視界にいるの判定を飛ばすかどうか")]
        public bool SkipCheckFogOfWar;

        /// <summary>
        /// Compared with CumulateEffectiveAttackCount in canBroken; with the default 0 this check
        /// always passes.
        /// </summary>
        [AllowNesting]
        [ShowIf(nameof(Type), HealthType.Count)]
        [Label("必要な攻撃回数")]
        public int RequiredEffectiveAttackCount = 0;

        /// <summary>
        /// Combined with bitwise OR into attackableFigureType_ in init, and compared against the
        /// skill owner's figure type.
        /// </summary>
        [AllowNesting]
        [Label("破壊可能なフィギュアの指定")]
        public FigureType[] AttackableFigureType = { FigureType.Humanoid, FigureType.Monster };

        /// <summary>
        /// Parsed with Enum.TryParse in onHurtSkill; if the string does not parse, the hit deals no
        /// damage.
        /// </summary>
        [AllowNesting]
        [Label("攻撃可能なスキル属性")]
        [Dropdown(nameof(elements_))]
        public string Element = SkillElement.All.ToString();

        private static List<string> elements_ = new List<string>()
        {
            SkillElement.All.ToString(),
            SkillElement.Standard.ToString(),
            SkillElement.Fire.ToString(),
            SkillElement.Frost.ToString(),
            SkillElement.Lightning.ToString()
        };
    }

    // ドロップアイテム
    [Label("ドロップアイテム設定")]
    [SerializeField]
    private DropItemSetting dropItemSetting_;

    [Serializable]
    public class DropItemSetting
    {
        /// <summary>
        /// Passed to DropItemEntity.RandomProbLottery with 100 as the second argument; a value of 0
        /// or less also disables the two ID fields in the inspector through useTreasureProb.
        /// </summary>
        [AllowNesting]
        [Label("中身が入っている確率")]
        public int TreasureProb;

        [AllowNesting]
        [EnableIf(nameof(useTreasureProb))]
        [Label("確定で手に入るドロップアイテムID")]
        public int FixedDropItemId;

        [AllowNesting]
        [EnableIf(nameof(useTreasureProb))]
        [Label("手に入るドロップアイテムロットID")]
        public int DropItemLottId;

        private bool useTreasureProb => TreasureProb > 0;
    }


    /// <summary>
    /// The IItemLot properties read and write dropItemSetting_ directly, so values set through the
    /// interface are the ones tryItemDrop later uses.
    /// </summary>
    int IItemLot.Prob
    {
        get => dropItemSetting_.TreasureProb;
        set => dropItemSetting_.TreasureProb = value;
    }

    int IItemLot.Lottery
    {
        get => dropItemSetting_.DropItemLottId;
        set => dropItemSetting_.DropItemLottId = value;
    }

    int IItemLot.Fixed
    {
        get => dropItemSetting_.FixedDropItemId;
        set => dropItemSetting_.FixedDropItemId = value;
    }

    // 破壊した時の設定
    [Label("破壊したときの設定")]
    [SerializeField]
    private OnDestroySetting onDestroySetting_;

    /// <summary>破壊したときの設定</summary>
    [Serializable]
    private class OnDestroySetting
    {
        [AllowNesting]
        [RequiredAttribute]
        [Label("破壊の演出コンポーネント")]
        [SerializeField]
        public BreakableObjectStaging BreakableObjectStaging;

        [AllowNesting]
        [Label("音の名前")]
        public string SeName = "090_WoodenBoxBreak";

        [AllowNesting]
        [Label("エフェクトの名前")]
        public string EffectName = string.Empty;

        [AllowNesting]
        [Label("破壊後、本体を削除するするかどうか")]
        public bool IsReleaseObject = true;

        [Header("破壊時の追加処理")]
        public UnityEngine.Events.UnityEvent ExtraProcess;
    }

    // 内部の値は除くデータのコピー
    private FigureType attackableFigureType_;

    // 破壊タイプ
    private BrokenType brokenType_;

    /// <summary>
    /// Running counters written by addDamage and read by canBroken; shown read-only in the
    /// inspector.
    /// </summary>
    [Label("現在のパラメータ情報")]
    [ReadOnly]
    [SerializeField]
    private ObjectParam param_ = new ObjectParam();

    /// <summary>オブジェクトのパラメータ</summary>
    [Serializable]
    private class ObjectParam
    {
        [AllowNesting]
        [Label("受けたダメージの合計値")]
        public int TotalReceiveDamage;

        [AllowNesting]
        [Label("攻撃を受けた回数")]
        public int CumulateEffectiveAttackCount;
    }

    /// <summary>破壊のタイプ</summary>
    public enum BrokenType
    {
        /// <summary>
        /// Passed to the staging component, which may pick its effect strength from it.
        /// </summary>
        DamageBreak,    // ダメージ判定
        ContactBreaking // 直接接触
    }

    // 破壊されたかどうか
    private bool isBroken_ = false;

    // 破壊の元となった衝突座標
    private Vector3 contactPosition_ = new Vector3(0f, 99999f, 0f);

    // 追加で加えたいベクトル
    private Vector3 extraForceDirection_ = Vector3.zero;

    // オブジェクトの重さ
    private const float OBJECT_MASS = 30f;

    /// <summary>初期化処理/// </summary>
    protected override void init()
    {
        // Builds a single mask from the configured array; an empty array leaves the mask at its
        // default value.
        foreach (var type in objectParamSetting_.AttackableFigureType)
        {
            attackableFigureType_ |= type;
        }

        // オブジェクトの座標で初期化しておく
        contactPosition_ = transform.position;

        // 重さの設定
        var rigidBody = GetComponent<Rigidbody>();
        // Overrides whatever mass the Rigidbody had with the fixed OBJECT_MASS.
        rigidBody.mass = OBJECT_MASS;
    }

    /// <summary>ドロップアイテム設定を書き換え /// </summary>
    public void SetdropItemSetting(DropItemSetting setting)
    {
        // Replaces the whole drop configuration, which also changes what the IItemLot properties
        // return.
        dropItemSetting_ = setting;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        // Started without awaiting, so Start returns at once.
        AppUtil.UpdateActiveByPlayerBased(gameObject, null, 1000, objectParamSetting_.SkipCheckFogOfWar).Forget();
    }

    // スキルが当たったときの処理
    protected override void onHurtSkill(
        Collider        other,
        ISkillEntity    skillEntity)
    {
        // 破壊可能かどうかの判定
        var skillContext = skillEntity.Info.SkillContext;
        // A skill without a valid owner figure skips the figure-type filter entirely.
        if (skillContext.ValidOwnerFigure &&
           !skillContext.OwnerFigure.ContainsFigureType(attackableFigureType_))
        {
            return;
        }

        // Stays at its default value when Element does not parse, so the damage check below
        // decides with no calculated damage.
        var result = new DamageResult();
        if (Enum.TryParse(objectParamSetting_.Element, out SkillElement skillElement))
        {
            // 対応している属性が見つかったらダメージ計算
            result = calcDamageFromSkill(skillContext, skillElement);
        }

        if (result.Damage > 0)
        {
            addDamage(result.Damage);
            // Reset to the world origin first, so a skill with an invalid context pushes the
            // pieces away from the origin. For an object at (3,0,4), the direction becomes
            // (0.6,0,0.8) × 1000 = (600,0,800).
            contactPosition_ = Vector3.zero;

            if (skillEntity.Info.SkillContext.Valid)
            {
                // Sends a hit response for this skill context to all figures, but only when damage
                // was positive.
                GameMaster.FigureAll.Execute(new Command.BeSkillHitResponse
                {
                    SkillContextId = skillEntity.Info.SkillContextId,
                });

                // 衝突位置を自機の座標から取得する
                contactPosition_ = skillEntity.Info.SkillContext.OwnerFigure.Position.ToUnity();
            }

            brokenType_ = BrokenType.DamageBreak;
            // Direction from the contact point to the object, scaled to length 1000; a contact
            // point equal to the object position gives a zero vector.
            extraForceDirection_ = (transform.position - contactPosition_).normalized * 1000f;
            objectBreak();
        }
    }

    /// <summary>
    /// 破壊可能なスキルで攻撃を与えたときに外から破壊させるメソッド
    /// 値を壊して破壊相当の演出と処理を実行する
    /// </summary>
    public void ObjectBreak()
    {
        // Public entry that still goes through canBroken, so it breaks nothing until the counters
        // meet their thresholds. It also reuses whatever contact position, force direction and
        // break type were last set.
        objectBreak();
    }

    // 壊す物と衝突したときの処理
    protected override void onContactFigure(
        Collision       collision,
        IReadOnlyFigure figure)
    {
        // Adds Health as damage, which in Health mode reaches the threshold in one contact as long
        // as Health is at least RequiredDamage. In Count mode it counts a hit only when Health is
        // positive.
        if (objectParamSetting_.DestroyByObjectBreakElement
            && (figure.Data.Status.HasStatusEffectActive(StatusAttributeType.ObjectBreakElement) || figure.Data.IsHitback))
        {
            // 破壊ダメージ
            addDamage(objectParamSetting_.Health);

            // 衝突破壊を設定しておく
            brokenType_ = BrokenType.ContactBreaking;

            // 接触地点
            contactPosition_ = figure.Transform.position;

            // 角度を算出
            extraForceDirection_ = (transform.position - contactPosition_).normalized * 1000f;

            // 少し浮いた状態が出来るので、Y軸は最低の値にしておく
            extraForceDirection_.y = 0f;

            objectBreak();
        }
    }

    /// <summary>ダメージ追加処理</summary>
    private void addDamage(int damage)
    {
        switch (objectParamSetting_.Type)
        {
            case ObjectParamSetting.HealthType.Health:
                // With RequiredDamage 10, hits of 12 and 8 leave TotalReceiveDamage at 12.
                if (damage >= objectParamSetting_.RequiredDamage)
                {
                    param_.TotalReceiveDamage += damage;
                }
                break;
            case ObjectParamSetting.HealthType.Count:
                // Any positive hit counts once, whatever its size.
                if (damage > 0)
                {
                    ++param_.CumulateEffectiveAttackCount;
                }
                break;
        }
    }

    /// <summary>破壊処理</summary>
    private void objectBreak()
    {
        // 破壊してよいか確認する
        if (!canBroken())
        {
            // はい -> 終了
            return;
        }

        // オブジェクトが破壊されたのでフラグを壊しておく
        isBroken_ = true;

        // エフェクトを生成する
        trySpawnEffect().Forget();

        // 破壊時の演出処理の初期化
        onDestroySetting_.BreakableObjectStaging.InitBeforeProcess(contactPosition_, extraForceDirection_, brokenType_);

        // 破壊時の演出処理
        onDestroySetting_.BreakableObjectStaging.Process();
        // Not awaited, so the drop, sound and release below run immediately after the async
        // staging starts.
        onDestroySetting_.BreakableObjectStaging.AsyncProcess().Forget();

        // 追加処理があれば実行する
        onDestroySetting_.ExtraProcess?.Invoke();

        // 音を出す
        AudioSystem.Instance.PlaySe(onDestroySetting_.SeName, gameObject);

        // エフェクト生成用の座標を上書きしておく
        contactPosition_ = transform.position;

        // アイテムドロップ処理
        tryItemDrop();

        // オブジェクトを削除する
        if (onDestroySetting_.IsReleaseObject)
        {
            // Skipped when IsReleaseObject is false; in that case isBroken_ still prevents a
            // second break.
            Toybox.Release(gameObject);
        }
    }

    /// <summary>アイテムドロップ処理</summary>
    private void tryItemDrop()
    {
        // 確率でドロップ
        if (DropItemEntity.RandomProbLottery(dropItemSetting_.TreasureProb, 100))
        {
            // ドロップアイテムを追加する
            GameMaster.Instance.DropItem(
                position           : QuabetroUtil.ToQuabetro(transform.position),
                items         : GameMaster.ReadField.Map.GetDropItems(dropItemSetting_.DropItemLottId, dropItemSetting_.FixedDropItemId, SkillElement.All)
            );
        }
    }

    /// <summary>
    /// 破壊した際のエフェクトを生成するメソッド
    /// </summary>
    /// <returns></returns>
    private async UniTaskVoid trySpawnEffect()
    {
        // エフェクトの名前がなければ終了
        if (string.IsNullOrEmpty(onDestroySetting_.EffectName))
        {
            return;
        }

        // Bound to this object's destroy token, so the creation can be cancelled if the object is
        // destroyed first. contactPosition_ is read only after this await, so it may already hold
        // the object position written in objectBreak.
        var effect = await Toybox.Instance.CreateEffect(onDestroySetting_.EffectName, this.GetCancellationTokenOnDestroy());

        // エフェクトの座標を本体の座標に合わせる
        effect.transform.position = transform.position;

        // 壊したい地点が自身と異なる場合に座標を合わせる
        if (contactPosition_ != transform.position)
        {
            // Turns the effect toward the contact point; it is skipped when both positions are
            // equal, which is the case after objectBreak overwrites contactPosition_.
            effect.transform.LookAt(contactPosition_, Vector3.up);
        }
    }

    /// <summary>
    /// 破壊してよいか確認するメソッド
    /// </summary>
    private bool canBroken()
    {
        // Makes the break one-shot: every later call returns false.
        if (isBroken_)
        {
            return false;
        }

        var result = param_.CumulateEffectiveAttackCount >= objectParamSetting_.RequiredEffectiveAttackCount;
        // Both thresholds must hold. With RequiredEffectiveAttackCount 0 and Health 50, damage
        // totals of 30 and then 25 give 55 and break on the second hit.
        result &= param_.TotalReceiveDamage >= objectParamSetting_.Health;
        return result;
    }

    /* インターフェース */

    void IDispenser.Fill()
    {
    }

    public void SetExtraProcess(UnityAction newProcess)
    {
        // Listeners added here run with the inspector-assigned ones when objectBreak invokes
        // ExtraProcess.
        onDestroySetting_.ExtraProcess.AddListener(newProcess);
    }
}
