/*
 * Spawns hit effects on this figure when it takes damage or gains a debuff stack. Damage picks the
 * avatar's damaged effect or the left-hand equipment's blocked effect, scaled by a damage-rate
 * tier times that source's own scale; debuff stacks use their named effect at scale 1.
 * createEffect loads the effect, places and aims it from the hit and hurt positions, scales its
 * particles, activates it and then plays the matching ground effect.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using TELSALIA;
using UnityEngine;
using UniRx;


public class FigureSkillHitEffect : FigureCommandResponseHandler
{
    public override void SetupSubscribe()
    {
        figureViewModel_.OnReceiveDamage.Subscribe(doReceiveDamage).AddTo(this.gameObject);
        figureViewModel_.OnDebuffStack.Subscribe(doDebuffStack).AddTo(this.gameObject);
    }

    private void doReceiveDamage(Command.DamageResponse res)
    {
        var pos = res.HitPosition.ToUnity();
        var hurtPosition = res.HurtPosition.ToUnity();
        // The tier scale from the damage rate, later multiplied by the source's own effect scale.
        var scale = getEffectScaleMultiplier(res.HitDamageRate);
        // Only Damaged and Blocked responses show an effect; other types show none.
        switch (res.DamageRep)
        {
            case Command.DamageResponse.Types.DamageRepType.Damaged:
                var avatar = figureData_.Template.Avatar;
                scale *= avatar.DamagedEffectScale;
                createEffect(avatar.DamagedEffect, pos, hurtPosition, scale).ForgetWithErrorHandling();
                break;
            case Command.DamageResponse.Types.DamageRepType.Blocked:
                var equipment = figureData_.Inventory.Equipment.LeftHand;
                scale *= equipment.EquipmentParam.BlockedEffectScale;
                createEffect(equipment.EquipmentParam.BlockedEffect, pos, hurtPosition, scale).ForgetWithErrorHandling();
                break;
        }
    }

    private void doDebuffStack(Command.DebuffStackResponse res)
    {
        if (res.ValidEffectName)
        {
            createEffect(res.EffectName, res.HitPosition.ToUnity(), res.HurtPosition.ToUnity()).ForgetWithErrorHandling();
        }
    }

    /// <summary>
    /// Empty names are ignored, and a failed load logs an error and stops before any placement.
    /// </summary>
    private async UniTask createEffect(string effectName, Vector3 hitPosition, Vector3 hurtPosition, float effectScale = 1f)
    {
        if (string.IsNullOrEmpty(effectName))
        {
            return;
        }

        var effectObj = await Toybox.Instance.
            CreateEffect(effectName, this.GetCancellationTokenOnDestroy(), null);
        if (effectObj == null)
        {
            Logger.LogError($"[{this.gameObject.name}] エフェクトは出せなかった: " + effectName, $"{this.GetType()}");
            return;
        }
        base.log($"SkillHitEffect \"{effectName}\" has been created.");

        Vector3 lookAtPos = Vector3.zero;
        Vector3 position = Vector3.zero;
        // Both positions must be non-zero to place the effect at the hurt point facing the hit
        // point. Otherwise the center part is used with a random horizontal look direction, x and
        // z each in -1 to 1. With no center part, the effect stays at the world origin and looks
        // toward it.
        if (!(hurtPosition.IsZero() || hitPosition.IsZero()))
        {
            position = hurtPosition;
            lookAtPos = hitPosition;
        }
        else if (figure_.Avatar.TryGetParts(CharacterSystem.AvatarPartsInfo.AvatarPartsType.Center, out Transform pTransform))
        {
            position = pTransform.position;
            Vector3 randVec3 = new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
            lookAtPos = pTransform.position + randVec3;
        }
        else
        {
            Logger.LogWarning($"位置設定していなかった。", $"{this.GetType()}");
        }

        effectObj.transform.SetPosition(position);
        
        Vector3 offset = Vector3.zero;
        // Names containing BloodSpray aim half a unit higher.
        if (effectName.Contains("BloodSpray"))
        {
            offset = new Vector3(0.0f, 0.5f, 0.0f);
        }
        effectObj.transform.LookAt(lookAtPos + offset);
        Vector3 scale = effectObj.transform.localScale;
        // Scales relative to the prefab's own local scale, and collision particles get the same
        // factor.
        scale *= effectScale;
        effectObj.transform.SetLocalScale(scale);
        foreach (ParticleCollisionEffect collisionEffect in effectObj.GetComponentsInChildren<ParticleCollisionEffect>())
        {
            collisionEffect.SetScale(effectScale);
        }

        // The ground effect that follows receives the original hurt and hit positions, even when
        // placement fell back to the center part.
        effectObj.SetActive(true);

        // エフェクトを出し終えた後で、接地エフェクトを再生する。
        MonoSingleton<EffectSystem>.Instance.GroundPlayObjectEffect(effectName, hurtPosition, hitPosition);
    }

    /// <summary>
    /// ダメージ倍率に応じたエフェクトの拡大率を返す。
    /// 倍率が閾値を下回った最初の段の拡大率を使い、どれも下回らなければ最後の段の拡大率を使う。
    /// </summary>
    /// <param name="rate">ダメージ倍率</param>
    /// <returns>エフェクトの拡大率</returns>
    private float getEffectScaleMultiplier(float rate)
    {
        // Example: thresholds {1.0, 2.0} and multipliers {0.8, 1.0, 1.5}: rate 0.5 gives 0.8, rate
        // 1.0 gives 1.0 because the test is strict, and rate 2.5 gives 1.5. Multipliers need at
        // least one entry; with no thresholds the last one is used.
        var thresholds = G.EffectConfig.DamageEffectScaleDamageRateThreshold; //tableからもってくる
        var multipliers = G.EffectConfig.DamageEffectScaleDamageRateMultiplier; //tableからもってくる
        for (int i = 0; i < thresholds.Count; i++)
        {
            if (rate < thresholds[i])
            {
                return multipliers[i];
            }
        }

        return multipliers[multipliers.Count - 1];
    }
}
