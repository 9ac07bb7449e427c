using Cysharp.Threading.Tasks;
using Quabetro.RangeSkill;
using Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using NaughtyAttributes;

/// <summary>
/// 環境オブジェクトの基底クラス
/// 
/// このクラスでは、
/// ・壊れるスキルに当たった場合の当たり判定機能の実装済
/// ・フィールドの各オブジェクトとの衝突判定処理実施
/// </summary>
public abstract class BaseEnvironmentObject : MonoBehaviour
{
    /// <summary>
    /// 壁を超えて攻撃が当たらないかどうか
    /// </summary>
    [Label("壁を超えて攻撃が当たらない")]
    public bool SkillHitBlockedByWall = true;

    /// <summary>
    /// ダメージを受けるごとにカウントするため、ダメージ受け記録済コンテキストID
    /// </summary>
    private HashSet<int> hitSkillContextIds_ = new HashSet<int>();

    /// <summary>
    /// 当たり判定が行われたコライダー
    /// </summary>
    private Collider hurtBox_;

    /// <summary>
    /// ダメージ計算の結果を格納する構造体
    /// </summary>
    public struct DamageResult
    {
        /// <summary>
        /// ダメージの総計
        /// </summary>
        public int Damage;
    }


    /// <summary>
    /// 初期化
    /// </summary>
    protected abstract void init();
    /// <summary>
    /// 当たり判定が入った際の処理
    /// </summary>
    protected abstract void onHurtSkill(Collider other, ISkillEntity skillEntity);

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
        // The tag is set before init, and init runs before hurtBox_ is looked up, so init cannot
        // use hurtBox_.
        tag = "EnvironmentObject";

        // 初期化
        init();

        // 当たり判定があるコライダーを取得する
        foreach(var collider in transform.GetComponentsInChildren<Collider>())
        {
            // The search includes this object's own colliders and keeps the first HurtBox it
            // finds. If none is found, hurtBox_ stays null.
            if(collider.CompareTag("HurtBox"))
            {
                hurtBox_ = collider;
                break;
            }
        }
    }

    /// <summary>
    /// 物理演算系->スキルとの当たり判定処理
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // スキルヒットボックスとの当たり判定
        if( other.gameObject.CompareTag("HitBox") &&
            other.gameObject.TryGetComponent<ISkillEntity>(out var entity))
        {
            // 同じスキルコンテキストの攻撃が重複して当たらないようにチェックする
            var contextId = entity.Info.SkillContextId;

            // The wall test starts from the hurt box center, or from this object's position when
            // there is no hurt box. A blocked hit does not record the
            // context ID, so a later hit from the same context can still land.
            if(SkillHitBlockedByWall && entity.IsBlockedByWall(hurtBox_ != null ? hurtBox_.bounds.center : transform.position, transform))
            {
                // 壁を超えて攻撃が当たらない
            }
            else if (!hitSkillContextIds_.Contains(contextId))
            {
                // The ID is recorded before onHurtSkill runs. Each skill context hits only once,
                // and this class never clears the set.
                hitSkillContextIds_.Add(contextId);
                onHurtSkill(other, entity);
            }
        }
    }
   
    /// <summary>
    /// 物理演算系->フィギュアとの接触判定処理
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        onCollision(collision);
    }

    /// <summary>
    /// 物理演算系->フィギュアとの接触判定処理
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        // Because Stay is handled too, onContactFigure runs on every physics step while the
        // contact lasts.
        onCollision(collision);
    }

    /// <summary>
    /// 物理演算系->フィギュアとの接触判定処理
    /// </summary>
    private void onCollision(Collision collision)
    {
        // 当たり判定
        if(collision.collider.gameObject.CompareTag("HurtBox") &&
            AppUtil.TryGetFigureByFigureTag(collision.gameObject, out var figure))
        {
            onContactFigure(collision, figure);
        }
    }

    /// <summary>
    /// フィールドにいるフィギュアと接触した際の処理
    /// </summary>
    protected virtual void onContactFigure(Collision collision, IReadOnlyFigure figure) { }

    /// <summary>
    /// 指定したスキルに関するダメージを返す
    /// </summary>
    protected DamageResult calcDamageFromSkill(IReadOnlySkillContext context, SkillElement elem)
    {
        // フィールドオブジェクトに対してダメージを与えない設定のスキルの場合
        if(!context.Valid || !context.ActionSkill.IsDamage)
        {
            // default gives a Damage of 0.
            return default;
        }

        // ダメージ計算
        var damage = 0;
        foreach(var e in context.ActionSkill.OnHitSkillEvents.Where(ev => ev.Type == SkillEventType.Damage))
        {
            var attackInfo = new AttackInfo(e.Amount,0, SkillElement.All, false);
            if(context.ValidOwnerFigure)
            {
                // The base amount is replaced by the owner's attack info only when an owner figure
                // is valid.
                attackInfo = context.OwnerFigure.CreateAttackInfo(attackInfo);
            }
            attackInfo.Params.SetExtraDamage(e.ExtraDamages);

            // スキルの予備動作を使用しない前提で作成
            var attack = 0;
            if(elem == SkillElement.All)
            {
                attack = attackInfo.Params.TotalAttack;
            }
            else
            {
                var param = attackInfo.Params.GetAttackParam(elem);
                // A single element counts only its own attack and extra attack.
                attack = param.Attack +param.ExtraAttack;
            }

            // FixedDamage is added once per damage event, so two damage events add it twice.
            damage += attack + attackInfo.Params.FixedDamage;
        }

        return new DamageResult() { Damage = damage };
    }
}
