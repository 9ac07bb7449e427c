/*
 * Breakable object whose settings are all public fields. Skill hits go through IsBreakable, which
 * sums the owner's attack and the skill's Damage event amount. Qualifying contacts add a fixed 10.
 * addDamage counts every call as a hit. objectBreak first checks tryCanBreakable, where the Grass
 * type also passes while any grass part is unhit. It then picks a BreakableObjectOldProcess
 * subclass by BreakType, hands it explosion data built from a random power times forceBurst_, and
 * finally rolls the drop and may release the object. The process classes share a sound step: the
 * grass variant throttles its sound with a static timestamp and fires GrassHitEvent once.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Quabetro.RangeSkill;
using Quabetro.Protocol;
using Quabetro.Middleware;
using Game;

/// <summary>
/// Plays the break through the process classes at the end of this file, which read its public
/// fields.
/// </summary>
[Obsolete("このクラスの使用は非推奨です")]
public class BreakableObjectOld : BaseEnvironmentObject
{
    // 破壊した際に行う演出の種類
    [Header("破壊した際に行う演出の種類")]
    public BreakableObjectType BreakType = BreakableObjectType.Animation;

    // 必要なダメージ値 (この値以上のダメージ値が無いと壊せない)
    [Header("必要なダメージ値 (この値以上のダメージ値が無いと壊せない)")]
    public int RequiredDamage;

    // 必要な攻撃回数
    [Header("必要な攻撃回数")]
    public int RequiredEffectiveAttackCount           = 1;

    /// <summary>
    /// Advanced on every addDamage call, even for zero damage.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    [Header("攻撃を受けた回数")]
    private int cumulateEffectiveAttackCount_         = 0;

    // HPの指定
    [Header("オブジェクトのHP")]
    public int Health;

    /// <summary>
    /// Sum of every damage value passed to addDamage, with no minimum per hit.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    [Header("受けたダメージの合計値")]
    private int totalReceiveDamage_;

    // 内部の値は除くデータのコピー
    private FigureType attackableFigureType_;

    // 破壊可能なフィギュアの指定
    [Header("破壊可能なフィギュアの指定")]
    public FigureType[] AttackableFigureType = {FigureType.Humanoid, FigureType.Monster};

    // 破壊したときの音の名前
    [Header("破壊したときの音の名前")]
    public string BreakSeName       = "090_WoodenBoxBreak";

    // エフェクトの名前
    [Header("破壊したときのエフェクトの名前")]
    public string BreakEffectName  = string.Empty;

    // 破壊後オブジェクトを削除するするかどうか
    [Header("破壊したあと本体を削除するするかどうか")]
    public bool ReleaseObjectWhenBreaked = true;

    /// <summary>
    /// Enables the contact path in onContactFigure.
    /// </summary>
    [Header("特定のスキルで破壊可能にする")]
    public bool DestroyByObjectBreakElement;

    // 衝突のインパクト Random Range
    [Header("衝突のインパクト Random Range Min(X) Max(Y)")]
    public Vector2 ForcePower = new Vector2(150f, 1000f);

    // 衝突の範囲
    [Header("衝突の範囲")]
    public float ForceRadius = 150f;

    // 追加で加えるインパクトの倍率
    private float forceBurst_ = 1f;

    // 草刈りの物と取得するための変数
    [Space(20)]
    [Header("衝突処理のコンポーネント（なしはOK）")]
    public ForceReceiver ForceReceiver;

    // 草刈り専用のコンポーネント
    [Space(20)]
    [Header("草刈り専用（なしはOK）")]
    public GameObject Grass;
    /// <summary>
    /// Filled in init only when Grass is set, with every HitGrassData found under this object, each
    /// initialised with this object; tryCanBreakable reads their IsOnHit flags.
    /// </summary>
    public HashSet<HitGrassData> HitGrassDatas = new HashSet<HitGrassData>();
    /// <summary>
    /// Invoked and then cleared by BreakUsingGrassMask, so its listeners run at most once per
    /// assignment.
    /// </summary>
    public Action<BreakableObjectOld, ForceReceiver.ExplosionForceData> GrassHitEvent;

    // 破壊されたかどうか
    private bool isBroken_ = false;

    // 破壊の元となった衝突座標
    [HideInInspector]
    public Vector3 ContactPosition = new Vector3(0f, 99999f, 0f);

    // 最後にSEを鳴らした時間
    [HideInInspector]
    public float LastPlaySeTime = 0f;

    // 追加で加えたいベクトル
    private Vector3 extraForceDirection_ = Vector3.zero;

    // 擬似ドロップ
    [Space(20)]
    [Header("中身が入っている確率")]
    public int TreasureProb;

    [Header("確定で手に入るドロップアイテムID")]
    public int FixedDropItemId;

    [Header("手に入るドロップアイテムロットID")]
    public int DropItemLottId;

    // アニメーターコンポーネント
    public Animator Animator
    {
        // Filled from this GameObject in init only if still null.
        get ;
        private set ;
    }

    // 草刈りのSEを最後に鳴らした時間
    public static float lastPlayCutGrassSeTime;

    /// <summary>初期化処理/// </summary>
    protected override void init()
    {
        // Searches children only when nothing was assigned in the inspector.
        if (null == ForceReceiver)
        {
            ForceReceiver = transform.GetComponentInChildren<ForceReceiver>();
        }

        if (null == Animator)
        {
            Animator = GetComponent<Animator>();
        }

        foreach (var type in AttackableFigureType)
        {
            attackableFigureType_ |= type;
        }

        if (null != Grass)
        {
            var tmpDataArr = transform.GetComponentsInChildren<HitGrassData>();
            foreach (var data in tmpDataArr)
            {
                data.Init(this);
                HitGrassDatas.Add(data);
            }
        }

        // オブジェクトの座標で初期化しておく
        ContactPosition = transform.position;
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        // Passes false, so the fog-of-war check is never skipped here.
        AppUtil.UpdateActiveByPlayerBased(gameObject, null, 1000, false).Forget();
    }

    // スキルが当たったときの処理
    protected override void onHurtSkill(
        Collider        other,
        ISkillEntity    skillEntity)
    {
        DamageInfo damageInfo;

        // 破壊可能かどうかの判定
        if (IsBreakable(skillEntity, out damageInfo))
        {
            // Runs only when IsBreakable passed, so RequiredDamage has already been enforced for
            // this hit.
            addDamage(damageInfo.Damage);

            if (skillEntity.Info.SkillContext.Valid)
            {
                GameMaster.FigureAll.Execute(new Command.BeSkillHitResponse
                {
                    SkillContextId = skillEntity.Info.SkillContextId,
                });
            }

            // 衝突インパクト
            forceBurst_    = 1.5f;

            // 衝突位置を自機の座標から取得する
            ContactPosition = damageInfo.Context.ValidOwnerFigure ? damageInfo.Context.OwnerFigure.Position.ToUnity() : skillEntity.Info.CurrentPosition;

            // With a contact point at (0,0,0) and the object at (0,0,2), this gives (0,0,1000).
            extraForceDirection_ = (transform.position - ContactPosition).normalized * 1000f;
            objectBreak();
        }
    }

    /// <summary>
    /// 破壊可能か判定するメソッド
    /// </summary>
    public bool IsBreakable(
        ISkillEntity        skillEntity,
        out DamageInfo      damageInfo)
    {
        // Damage is the owner's TotalAttack plus the skill's Damage event amount. For example,
        // TotalAttack 30 plus Amount 10 gives 40, which fails when RequiredDamage is 50.
        var context = skillEntity.Info.SkillContext;

        // Every field of the out struct is assigned on each path: Context here, and Damage and Ev
        // on both the success and failure branches.
        damageInfo.Context = context;

        if (context.Valid && context.ActionSkill.IsDamage)
        {
            // Find returns null when the skill has no Damage event; the amount is then 0.
            var ev          = context.ActionSkill.OnHitSkillEvents.Find(e => e.Type == SkillEventType.Damage);
            // Without a valid owner figure, AttackInfo.None supplies the attack parameters.
            var attackInfo  = context.ValidOwnerFigure ? context.OwnerFigure.CreateAttackInfo(AttackInfo.None) : AttackInfo.None;
            var damage      = attackInfo.Params.TotalAttack + (ev?.Amount ?? 0);
            var isAttack    = true;

            if (context.ValidOwnerFigure)
            {
                // A skill without a valid owner figure is never filtered by figure type.
                isAttack = context.OwnerFigure.ContainsFigureType(attackableFigureType_);
            }

            if ((damage >= RequiredDamage) & isAttack)
            {
                damageInfo.Damage   = damage;
                damageInfo.Ev       = ev;
                return true;
            }
        }

        damageInfo.Damage   = 0;
        damageInfo.Ev       = null;

        return false;
    }

    // オブジェクトを強制的に破壊させするmethod
    public void ObjectBreak()
    {
        objectBreak();
    }

    // 壊す物と衝突したときの処理
    protected override void onContactFigure(
        Collision       collision,
        IReadOnlyFigure figure)
    {
        if (DestroyByObjectBreakElement
            && (figure.Data.Status.HasStatusEffectActive(StatusAttributeType.ObjectBreakElement)
            || figure.Data.IsHitback))
        {
            // A fixed 10 damage that also counts as one hit; it ignores RequiredDamage because it
            // bypasses IsBreakable.
            addDamage(10);

            // 衝突インパクト
            forceBurst_         = 1.2f;

            // 接触地点
            ContactPosition     = figure.Transform.position;

            // 角度を算出
            extraForceDirection_ = (transform.position - ContactPosition).normalized * 1000f;

            // 少し浮いた状態が出来るので、Y軸は最低の値にしておく
            extraForceDirection_.y = 0f;

            objectBreak();
        }
    }

    /// <summary>
    /// ダメージ追加処理
    /// </summary>
    private void addDamage(int damage)
    {
        ++cumulateEffectiveAttackCount_;
        totalReceiveDamage_ += damage;
    }

    /// <summary>
    /// 破壊処理
    /// </summary>
    private void objectBreak()
    {
        // 破壊してよいか確認する
        bool canBreak = tryCanBreakable();
        if (!canBreak)
        {
            // はい -> 終了
            return;
        }

        // オブジェクトが破壊されたのでフラグを壊しておく
        isBroken_ = true;

        // エフェクトを生成する
        trySpawnEffect().Forget();

        {
            var tmpProcess      = default(BreakableObjectOldProcess);
            // Returns false only for a BreakType value outside the three handled cases, and then
            // no break process runs.
            var tmpHasProcess   = tryGetBreakableProcess(out tmpProcess);
            if (tmpHasProcess)
            {
                tmpProcess.DoProcess().Forget();
            }
        }

        // アイテムドロップ処理
        tryItemDrop();

        // オブジェクトを削除する
        if (ReleaseObjectWhenBreaked)
        {
            // Release still happens even when no process was created.
            Toybox.Release(gameObject);
        }
    }

    /// <summary>
    /// アイテムドロップ処理
    /// </summary>
    private void tryItemDrop()
    {
        // 確率でドロップ
        bool isHit = DropItemEntity.RandomProbLottery(TreasureProb, 100);

        if (isHit)
        {
            var gameMaster  = GameMaster.Instance;
            var posQuabetro      = QuabetroUtil.ToQuabetro(transform.position);
            var map         = GameMaster.ReadField.Map;
            int lot         = DropItemLottId;
            int fix         = FixedDropItemId;

            // ドロップアイテムを追加する
            gameMaster.DropItem(
                position           : posQuabetro,
                items         : map.GetDropItems(lot, fix, SkillElement.All)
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
        if (!string.IsNullOrEmpty(BreakEffectName))
        {
            var handler     = Toybox.Instance;
            var token       = this.GetCancellationTokenOnDestroy();
            var effect      = await handler.CreateEffect(BreakEffectName, cancellationToken : token);

            // エフェクトの座標を本体の座標に合わせる
            effect.transform.position = transform.position;

            // 壊したい地点が自身と異なる場合に座標を合わせる
            if (ContactPosition != transform.position)
            {
                effect.transform.LookAt(ContactPosition, Vector3.up);
            }
        }
    }

    /// <summary>
    /// 破壊してよいか確認するメソッド
    /// </summary>
    private bool tryCanBreakable()
    {
        var result = checkCanBroken();

        // 草刈り用
        var breakType = BreakType;
        // The Grass case ORs the result with the grass check, so it can return true even after
        // isBroken_ is set, as long as some entry has IsOnHit false.
        switch (breakType)
        {
            case BreakableObjectType.Grass:
                result |= checkHasAnySubGrassCollider();
                break;
        }

        return result;
    }

    /// <summary>
    /// オブジェクトを破壊してよいか確認するメソッド
    /// </summary>
    private bool checkCanBroken()
    {
        // Already-broken objects always fail here; otherwise both the hit count and the total
        // damage must meet their thresholds.
        if (!isBroken_)
        {
            bool result = cumulateEffectiveAttackCount_ >= RequiredEffectiveAttackCount;
            result &= totalReceiveDamage_ >= Health;
            if (result)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// オブジェクトを破壊してよいか確認するメソッド
    /// </summary>
    private bool checkHasAnySubGrassCollider()
    {
        // Returns true at the first unhit entry; an empty set returns false.
        foreach (var item in HitGrassDatas)
        {
            if (!item.IsOnHit)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 破壊後の処理を取得するメソッド
    /// </summary>
    private bool tryGetBreakableProcess(
        out BreakableObjectOldProcess process)
    {
        BreakableObjectOldProcess returnValue = null;

        // With the default range 150–1000 and forceBurst_ 1.5, power falls between 225 and 1500.
        float power = UnityEngine.Random.Range(ForcePower.x, ForcePower.y) * forceBurst_;

        ForceReceiver.ExplosionForceData forceData = new ForceReceiver.ExplosionForceData
        {
            Force                = power,
            ExplosionPoint      = ContactPosition,
            Radius              = ForceRadius,
            ExtraForceDirection = extraForceDirection_
        };

        switch(BreakType)
        {
            case BreakableObjectType.Animation:
                returnValue = new BreakUsingAnimation(this);
                break;
            case BreakableObjectType.ForceReceiver:
                returnValue = new BreakUsingForceReceive(this, forceData);
                break;
            case BreakableObjectType.Grass:
                returnValue = new BreakUsingGrassMask(this, forceData);
                break;
            default:
                // Leaves forceBurst_ and ContactPosition unreset, because the reset below is
                // skipped.
                process = returnValue;
                return false;
        }

        // 使い終わったら初期化する
        forceBurst_ = 1f;
        ContactPosition = transform.position;

        process = returnValue;
        return true;
    }

    private void OnDestroy()
    {
        // Cancels any Invoke calls pending on this component when it is destroyed or disabled.
        CancelInvoke();
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Result of IsBreakable: the damage, the matched Damage event or null, and the skill context.
    /// </summary>
    public struct DamageInfo
    {
        public int                  Damage;
        public SkillEventCode       Ev;
        public IReadOnlySkillContext    Context;
    }

    /// <summary>
    /// Chooses which BreakableObjectOldProcess subclass tryGetBreakableProcess creates.
    /// </summary>
    public enum BreakableObjectType
    {
        Animation,
        ForceReceiver,
        Grass
    }
}

/// <summary>
/// Base for the break processes: each holds the object it breaks, and the default sound step plays
/// BreakSeName on that object.
/// </summary>
public abstract class BreakableObjectOldProcess
{
    protected BreakableObjectOld breakableObject_;

    protected virtual void playSe()
    {
        AudioSystem.Instance.PlaySe(breakableObject_.BreakSeName, breakableObject_.gameObject);
        // Records when this object's break sound last played.
        breakableObject_.LastPlaySeTime = Time.time;
    }

    /// <summary>
    /// Default process does nothing and completes at once.
    /// </summary>
    public virtual async UniTaskVoid DoProcess()
    {
        await UniTask.CompletedTask;
    }
}

public class BreakUsingAnimation : BreakableObjectOldProcess
{
    public BreakUsingAnimation(BreakableObjectOld breakableObject)
    {
        breakableObject_ = breakableObject;
    }

    /// <summary>
    /// Plays the sound first, then awaits the "Hit" state when an Animator was found.
    /// </summary>
    public override async UniTaskVoid DoProcess()
    {
        playSe();

        if (null != breakableObject_.Animator)
        {
            await breakableObject_.Animator.PlayAsync("Hit");
        }

        await UniTask.CompletedTask;
    }
}

public class BreakUsingForceReceive : BreakableObjectOldProcess
{
    private ForceReceiver forceReceiver_;

    private ForceReceiver.ExplosionForceData forceData_;

    public BreakUsingForceReceive(BreakableObjectOld breakableObject, ForceReceiver.ExplosionForceData forceData)
    {
        breakableObject_    = breakableObject;
        forceReceiver_      = breakableObject.ForceReceiver;
        forceData_          = forceData;
    }

    /// <summary>
    /// Plays the sound, then applies the stored explosion data to the receiver.
    /// </summary>
    public override async UniTaskVoid DoProcess()
    {
        playSe();

        // 衝突処理のスクリプトがなければ再度検索をかけておく
        if (null == forceReceiver_)
        {
            // Searches children including inactive ones, in case init found none or the reference
            // was cleared.
            forceReceiver_ = breakableObject_.GetComponentInChildren<ForceReceiver>(true);
        }

        if (null != forceReceiver_)
        {
            // 数回に分けて壊される場合があるので、
            // 最初に壊されたタイミングで演出が再生されるように
            // 先に親から切り離しておく。
            forceReceiver_.transform.SetParent(null);

            // Applied to the receiver after it is detached, so the pieces move on their own rather
            // than with the parent.
            forceReceiver_.GetExplosionForce(forceData_);
        }

        await UniTask.CompletedTask;
    }
}

public class BreakUsingGrassMask : BreakableObjectOldProcess
{
    private ForceReceiver.ExplosionForceData forceData_;

    public BreakUsingGrassMask(BreakableObjectOld breakableObject, ForceReceiver.ExplosionForceData forceData)
    {
        breakableObject_    = breakableObject;
        forceData_          = forceData;
    }

    /// <summary>
    /// Throttled by a static timestamp shared by every grass object. If the last grass sound played
    /// at 10.0 s, a break at 10.3 s is silent and one at 10.6 s plays.
    /// </summary>
    protected override void playSe()
    {
        // 連続で放った場合はSEが鳴らないようにする
        const float WAIT_TIME_NOT_PLAY_SE = 0.5f;
        if (BreakableObjectOld.lastPlayCutGrassSeTime + WAIT_TIME_NOT_PLAY_SE > Time.time)
        {
            return;
        }

        AudioSystem.Instance.PlaySe(breakableObject_.BreakSeName, breakableObject_.gameObject);
        BreakableObjectOld.lastPlayCutGrassSeTime = Time.time;
    }

    public override async UniTaskVoid DoProcess()
    {
        // 草刈り用の草がなければエラーを出す
        if (null == breakableObject_.Grass)
        {
            // Without a Grass object the process logs an error and stops before the event or the
            // sound.
            Debug.LogError("草のGameObjectが設定されていません！ => " + breakableObject_.gameObject.name);
            await UniTask.CompletedTask;
            return;
        }

        // 衝突がしたタイプによって、破壊演出を再生する見た目を表示させる
        breakableObject_.GrassHitEvent?.Invoke(breakableObject_, forceData_);
        // Cleared right after invoking, so a later grass break does not call the same listeners
        // again.
        breakableObject_.GrassHitEvent = null;

        playSe();

        await UniTask.CompletedTask;
    }
}
