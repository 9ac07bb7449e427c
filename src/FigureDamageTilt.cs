/*
 * Tilts the figure's spine bone when a hitback arrives: an Euler-angle offset is tweened out to a
 * tilt, held, then tweened back to zero. doHitbackEvent filters the event, finds and caches the
 * first available spine bone, and hands off to hitTiltWait. hitTiltWait builds the DOTween
 * sequence and starts a coroutine that adds the offset to the bone on each fixed step while the
 * sequence plays. sequence_ and currentCoroutine_ are shared state, and canNothitTiltWait reads
 * both to refuse a new tilt while one is running.
 */
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// 命令: 被ダメージ時体揺れ
/// </summary>
public class FigureDamageTilt : FigureCommandResponseHandler
{
    public override void SetupSubscribe()
    {
        // Only responses flagged HasHitback reach doHitbackEvent, and AddTo ties the subscription
        // to this GameObject's lifetime.
        figureViewModel_.OnHitbackEvent.Where(res => res.HasHitback).Subscribe(doHitbackEvent).AddTo(gameObject);
    }

    private Transform spineBone_ = null;
    private Sequence sequence_ = null;
    private Coroutine currentCoroutine_ = null;
    private Vector3 offset_;
    private void doHitbackEvent(Command.HitbackEventResponse res)
    {
        if (canNothitTiltWait(res)) return;

        // Without a spine bone nothing happens, so hitTiltWait and getTiltAngles can assume
        // spineBone_ is set.
        var exists = getSpineBone(ref spineBone_);
        if (!exists) return;

        hitTiltWait(res.SkillForward.ToUnity(), res.HitbackInfo);
    }

    private void hitTiltWait(Vector3 direction, Master.FigureHitbackInfo info)
    {
        // 作成済みのシーケンスが在ったら破棄。
        if (sequence_ is not null) sequence_.Kill();
        sequence_ = DOTween.Sequence();

        // 方向をキャラクターの基準にあわせる。
        var localDirection = transform_.InverseTransformDirection(direction);
        // Example: a BendAngle of 10 with local direction (1,0,0) on a bone facing up gives
        // (0,0,-1) * 10 = (0,0,-10).
        var tiltAngles = getTiltAngles(spineBone_, localDirection.normalized) * info.BendAngle;
        // The phases run in order: out to tiltAngles, hold for the stand-by seconds, then back to
        // zero; the getters are fixed start values, not the live offset.
        sequence_.
            Append(DOTween.To(() => Vector3.zero, angles => offset_ = angles, tiltAngles, info.TiltWaitMoveSeconds)).
            AppendInterval(info.TiltWaitStandBySeconds).
            Append(DOTween.To(() => tiltAngles, angles => offset_ = angles, Vector3.zero, info.TiltWaitReturnSeconds));

        sequence_.Play();
        // The coroutine's loop exits as soon as the sequence is not playing, so it must start
        // after Play.
        currentCoroutine_ = StartCoroutine(updateSpineBone());
    }

    /// <summary>
    /// 作成時に任意のトランスフォームを取得するとキャッシュ化を行う仕様（constructor プロファイルを見る限り、）って FindPart する処理が凄く重いみたいなので、キャッシュ化する。
    /// 背骨を見つけて在ったらキャッシュに入れる。
    /// </summary>
    /// <param name="spineBone"></param>
    /// <returns></returns>
    private bool getSpineBone(ref Transform spineBone)
    {
        // 在ったかで返すと null チェックが連続するため。
        if (spineBone != null) return true;

        // 見つかるまで試行錯誤。
        var min = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Spine1;
        var max = CharacterSystem.AvatarPartsInfo.AvatarPartsType.Spine3;
        // Spine1 through Spine3 are tried in enum order, and the first part found is used; this
        // relies on those values being contiguous in the enum.
        for (var type = min; (int)type <= (int)max; type++)
        {
            // The ref argument is spineBone_ itself, so a found bone stays cached and later calls
            // return true at once.
            var found = figure_.Avatar.TryGetParts(type, out spineBone);
            if (found is false || spineBone == null) continue;
            
            // 見つかったら考え得る骨は揃っているんだと思いたい。
            return true;
        }

        // 一致する骨が無いケースがある。
        return false;
    }

    private Vector3 getTiltAngles(Transform spineBone, Vector3 direction)
    {
        var x = spineBone.right;
        var y = spineBone.up;

        // 肩が下限前、背骨（腰骨はコントロールが出来ない仕様だったため仮に背骨にした）から首。
        var localAngles = getLimitAngles(spineBone.localEulerAngles);
        Vector3 tiltAngles;
        // && binds tighter than ||, so a bone whose world up has Y above 0.5 counts as facing up
        // on its own.
        var faceToUp = y.y > 0.5 || localAngles.y < -45 && localAngles.z < -45;
        if (faceToUp)
        {
            // 上を向いている場合に X と Z 軸を反転する軸を機能させるためのエラー回避。
            // Z 軸を X 軸に X 軸を Z 軸にするイメージです。
            tiltAngles = new Vector3(direction.z, 0, -direction.x);
        }
        else if (x.y > -0.5)
        {
            // 下を向いているので、傾けない。
            tiltAngles = Vector3.zero;
        }
        else if (localAngles.y > 45 && localAngles.z < -45)
        {
            tiltAngles = new Vector3(direction.x, 0, direction.z);
        }
        else if (localAngles.z < -45)
        {
            // 左を向いている状態に方向で角度変更しようとしたら地面とこにめり込んだため、
            // ローカル軸が回転しているんじゃないかな？という感じで、X 軸を Z 軸を Z 軸を X 軸にしま換えました。
            // 意味は無いと思うかも知れないですけど、上を向いているか下を向いているかで、反転して真逆の方向TiltAngleに行くのが嫌だった。
            tiltAngles = new Vector3(direction.z, 0, -direction.x);
        }
        else
        {
            tiltAngles = new Vector3(0, -direction.x, -direction.z);
        }
        return tiltAngles;
    }

    private Vector3 getLimitAngles(Vector3 localEulerAngles)
    {
        localEulerAngles.x = getLimitAngle(localEulerAngles.x);
        localEulerAngles.y = getLimitAngle(localEulerAngles.y);
        localEulerAngles.z = getLimitAngle(localEulerAngles.z);
        return localEulerAngles;
    }

    private float getLimitAngle(float localEulerAngle)
    {
        // Maps Euler values from 0..360 into signed form, e.g. 350 becomes -10 while 180 stays
        // 180, so the ±45 tests work.
        return localEulerAngle > 180 ? localEulerAngle - 360 : localEulerAngle;
    }
    
    private IEnumerator updateSpineBone()
    {
        // Each fixed step adds the whole current offset again; clearing currentCoroutine_
        // afterwards lets canNothitTiltWait accept the next tilt.
        while (sequence_.IsPlaying())
        {
            yield return new WaitForFixedUpdate();
            // ローカル角度にアニメーションが繰り出す Spine 角度を足します。
            spineBone_.localEulerAngles += offset_;
        }
        if (sequence_.IsPlaying() is false)
        {
            currentCoroutine_ = null;
            yield break;
        }
    }

    /// <summary>
    /// Hit タイル待ててない間に Hit タイル待てないケースはさせない。
    /// 背骨コントロールが掛かってない状態で背骨を作用させるといきなり真逆に傾くため。
    /// </summary>
    /// <returns></returns>
    private bool canNothitTiltWait(Command.HitbackEventResponse res)
    {
        // コントロールされていない逆方向にコントロールしたらケツぶりながら Vector3.Up を見つめながら立ってるみたいな変な状態（Prefab に入ってる AA で付いている腰骨が何か影響している？）になるため修正。
        return res.HitbackInfo.BendAngle == 0 || sequence_ is not null && sequence_.IsPlaying() ||
               currentCoroutine_ is not null;
    }
}
