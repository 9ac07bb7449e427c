/*
 * Tracks a figure's body hurt boxes and turns skill hit boxes that touch them into BeHit commands.
 * afterInit collects colliders tagged "HurtBox" from the model root (or tagged children as a
 * fallback) and from the weapon roots. It chooses defaultHurtBoxLayer_, the layer that collabo
 * end, gimmick end and revive restore, and that start, death and animation events override.
 * Trigger-stay, collision-enter and particle contacts all go through onHurtSkill, which checks the
 * skill entity before filling a reused command and playing an effect.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Quabetro.RangeSkill;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FigureHurtBox : FigureCommandResponseHandler
{
    /// <summary>
    /// Name of the dummy capsule; HasHurtBox rejects objects with this name even when tagged.
    /// </summary>
    private const string COLLISION_ONLY_HURT_BOX = "CollisionOnlyHurtBox";
    private HashSet<string> activeHurtBoxes_ = new HashSet<string>();
    private List<Collider> bodyHurtBox_ = new List<Collider>();
    public static int HurtSkillIntervalFrame = 3;
    // パーティクル系の多重ヒット防ぐ用
    private List<GameObject> hitParticles_ = new List<GameObject>();
    /// <summary>
    /// One instance is refilled and passed to BeHit on every hit, so its fields always hold the
    /// latest hit.
    /// </summary>
    private Command.BeHitCommand beHitCommand_ = new Command.BeHitCommand();
    /// <summary>
    /// Set by a collabo started by another figure and cleared at collabo end; rechecked after the
    /// end handler's wait.
    /// </summary>
    private bool isCollabo_ = false;
    private int defaultHurtBoxLayer_;
    /// <summary>
    /// Assigned in Start and null when no collider is found under that name.
    /// </summary>
    private Collider dummyCapsuleHurtBox_;

    /// <summary>
    /// HurtBox判定であるかの判定
    /// </summary>
    /// <param name="c">判定したいオブジェクト</param>
    /// <returns>ダミーカプセルではない & HurtBoxタグがコンポーネントにアタッチされているオブジェクト</returns>
    public static bool HasHurtBox(Component c) => c.name != COLLISION_ONLY_HURT_BOX && c.CompareTag("HurtBox");

    protected override void afterInit()
    {
        // Only colliders tagged "HurtBox" under the model root are taken; the tagged-children
        // search runs just when that finds none.
        addBodyHurtBox(figure_.Avatar.ModelRoot);

        if (bodyHurtBox_.Count == 0)
        {
            foreach (var hurtBox in transform.GetChildrensWithTag("HurtBox"))
            {
                var collider = hurtBox.GetComponent<Collider>();
                bodyHurtBox_.Add(collider);
            }
        }

        // パーティ内にプレイヤーがいる && 自分がプレイヤーじゃない
        if (!figureData_.IsPlayer && figureData_.Party.ContainsPlayer)
        {
            foreach (var b in bodyHurtBox_)
            {
                // Non-player members of a party that includes the player go on the ghost layer.
                b.gameObject.layer = LayerTagPack.GhostHurtBox.Index;
            }
        }
        // This value matches the layer applied above, so reverting returns allies of the player
        // to the ghost layer.
        defaultHurtBoxLayer_ = (!figureData_.IsPlayer && figureData_.Party.ContainsPlayer) ? LayerTagPack.GhostHurtBox.Index : LayerTagPack.HurtBox.Index;
        addTwoHandRootHurtBox();
    }

    private void Start()
    {
        // The capsule is looked up by name and kept only if it has a Collider.
        var dummyCapsule = UnityExtensions.FindByName(gameObject, COLLISION_ONLY_HURT_BOX);

        if (dummyCapsule != null)
        {
            if (dummyCapsule.TryGetComponent<Collider>(out var collider))
            {
                dummyCapsuleHurtBox_ = collider;
            }
        }

        if (dummyCapsuleHurtBox_ && figureData_.Party.ContainsPlayer && !figureData_.IsPlayer)
        {
            // Deactivated for the player's allies, though setBodyHurtBoxLayer still changes its
            // layer.
            dummyCapsuleHurtBox_.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// コラボ開始処理
    /// </summary>
    private void onCollaboEvent(Command.CollaboStartEventResponse res)
    {
        // 通常のダメージをなくす為に別のレイヤーに変更
        if (res.FigureId != figureData_.Id)
        {
            // Triggered when the event's FigureId is not this figure.
            isCollabo_ = true;
            setBodyHurtBoxLayer(LayerTagPack.GhostHurtBox.Index);
        }
    }

    /// <summary>
    /// コラボ終了時
    /// </summary>
    private async UniTask onCollaboEnd(Command.CollaboEndEventResponse res)
    {
        // 自分は話される側
        if (res.PartnerFigureId == figureData_.Id)
        {
            // Cleared before waiting, so a collabo starting during the wait sets it again and the
            // check below keeps the ghost layer.
            isCollabo_ = false;
            // ダメージを受けることіができるように元の状態に戻す
            if (gameBoard_.TryGetFigure(res.OwnerFigureId, out var owner))
            {
                // 担ぐモーションが完了するのを待つ
                await UniTask.Yield(this.GetCancellationTokenOnDestroy());
                // Waits one frame, then until the owner's current animation state finishes; if the
                // owner is not on the board the layer is restored at once.
                await UniTask.WaitUntil(() => owner.CharaAnime.CurrentStateFinished, cancellationToken: this.GetCancellationTokenOnDestroy());
            }
            // 放される側でなくなったらダメージ受けれるように
            if (isCollabo_)
            {
                // もう一回コラボしてたら処理を抜ける
                return;
            }
            setBodyHurtBoxLayer(defaultHurtBoxLayer_);
        }
    }

    /// <summary>
    /// ギミック時の処理
    /// </summary>
    private void onGimmickEvent(bool isStart)
    {
        if (isStart)
        {
            setBodyHurtBoxLayer(LayerTagPack.GhostHurtBox.Index);
        }
        else
        {
            setBodyHurtBoxLayer(defaultHurtBoxLayer_);
        }
    }

    private void onDeath(int a)
    {
        // ボスなら処理しない
        if (figureData_.Template.Avatar.NoChangeToGhostHurtBoxOnDeath)
        {
            return;
        }
        setBodyHurtBoxLayer(LayerTagPack.GhostHurtBox.Index);
    }

    private void onRevive()
    {
        // ボスなら処理しない
        if (figureData_.Template.Avatar.NoChangeToGhostHurtBoxOnDeath)
        {
            return;
        }
        setBodyHurtBoxLayer(defaultHurtBoxLayer_);
    }

    /// <summary>
    /// ボディのヒットボックスのレイヤーを変更します
    /// </summary>
    private void setBodyHurtBoxLayer(int layer)
    {
        // The dummy capsule, when it exists, changes layer along with the body hurt boxes.
        if (dummyCapsuleHurtBox_)
        {
            dummyCapsuleHurtBox_.gameObject.layer = layer;
        }

        foreach (var c in bodyHurtBox_)
        {
            c.gameObject.layer = layer;
        }
    }

    private void onAnimationFrameEvent(AnimationFrameEvent ev)
    {
        switch (ev.Event)
        {
            case AnimationFrameEvent.EventType.ActiveByHurt:
                activeHurtBox(ev.Key);
                break;
            case AnimationFrameEvent.EventType.InactiveByHurt:
                inactiveHurtBox(ev.Key);
                break;
            // 当たり判定以外のコライダでも当たり判定を取れるようにしている
            case AnimationFrameEvent.EventType.SetAsHurtBox:
                // Uses the plain HurtBox layer rather than defaultHurtBoxLayer_, so even a player
                // ally becomes hittable until another event changes it.
                setBodyHurtBoxLayer(LayerTagPack.HurtBox.Index);
                break;
            // アニメーション側からレイヤーを変更をできるようにした
            case AnimationFrameEvent.EventType.SetAsGhostHurtBox:
                setBodyHurtBoxLayer(LayerTagPack.GhostHurtBox.Index);
                break;
        }
    }

    private void addTwoHandRootHurtBox()
    {
        // 右手武器
        var withWeaponRoot = transform.Find("RightWeaponRoot");
        if (withWeaponRoot != null)
        {
            addBodyHurtBox(withWeaponRoot);
        }
        // 左手武器
        var leftWeaponRoot = transform.Find("LeftWeaponRoot");
        if (leftWeaponRoot)
        {
            addBodyHurtBox(leftWeaponRoot);
        }
    }

    private void addBodyHurtBox(Transform target)
    {
        var allCols = target.GetComponentsInChildren<Collider>();
        if (allCols.Length != 0)
        {
            // Only colliders tagged "HurtBox" in the weapon's hierarchy are added.
            bodyHurtBox_.AddRange(allCols.Where(v => v.CompareTag("HurtBox")));
        }
    }

    public void OnCollisionFromParticle(Collider collider)
    {
        // Once every remembered particle object reports null the list resets; until then each
        // particle GameObject can hit this figure at most once.
        if (hitParticles_.All(v => v.IsNull()))
        {
            hitParticles_.Clear();
        }
        if (hitParticles_.Find(v => v == collider.gameObject))
        {
            return;
        }
        hitParticles_.Add(collider.gameObject);
        onHurtSkill(collider);
    }

    void OnCollisionEnter(Collision collision)
    {
        onHurtSkill(collision.collider);
    }

    /// <summary>
    /// Fires every physics step while overlapping; repeat hits are filtered by HasHurtHit and
    /// CanSkillHit.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        onHurtSkill(collider);
    }

    private void onHurtSkill(Collider hitBox)
    {
        if (hitBox.CompareTag("HitBox"))
        {
            if (hitBox.TryGetComponent<ISkillEntity>(out var skillEntity))
            {
                if (skillEntity.HasHurtHit(figureData_.Id))
                {
                    // Wall blocking is tested from the model center to the skill and passed on to
                    // CanSkillHit.
                    var isBlockedByWall = skillEntity.IsBlockedByWall(figure_.Avatar.ModelCenter.position, figure_.Transform);
                    // The entity's per-figure data supplies the part key sent as HitParts.
                    var key = skillEntity.HurtBoxData[figureData_.Id].Key;
                    if (figureData_.CanSkillHit(skillEntity.Info.SkillContextId, key, isBlockedByWall))
                    {
                        var infoData = skillEntity.Info;

                        // The reused command's HitFigureIds is cleared before this figure's ID is
                        // added.
                        beHitCommand_.HitFigureIds.Clear();
                        beHitCommand_.HitFigureIds.Add(figureData_.Id);
                        beHitCommand_.SkillContextId = infoData.SkillContextId;
                        QuabetroUtil.Convert(beHitCommand_.SkillForward, infoData.CurrentForward);
                        QuabetroUtil.Convert(beHitCommand_.SkillPosition, infoData.CurrentPosition);
                        beHitCommand_.HitParts = key;
                        // The hurt position is the point on the hit box bounds closest to this
                        // figure's origin; the hit position is the hit box's own position.
                        QuabetroUtil.Convert(beHitCommand_.HurtPosition, hitBox.ClosestPointOnBounds(transform.position));
                        QuabetroUtil.Convert(beHitCommand_.HitPosition, hitBox.transform.position);
                        figureViewModel_.BeHit(beHitCommand_);

                        MonoSingleton<TELSALIA.EffectSystem>.Instance.PlayObjectEffect(skillEntity.ToString(), figure_.ToString(),
                            hitBox.ClosestPointOnBounds(transform.position), hitBox.transform.position);
                    }
                }
            }
        }
    }

    private void onSetActiveHurtBoxEvent(Command.SetActiveHurtBoxEventResponse res)
    {
        if (res.Active)
        {
            activeHurtBox(res.Name);
        }
        else
        {
            inactiveHurtBox(res.Name);
        }
    }

    private void resetHurtBox()
    {
    }

    private void activeHurtBox(string key)
    {
    }

    private void inactiveHurtBox(string key)
    {
    }
}
