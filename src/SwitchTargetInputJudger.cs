/*
 * Gates stick input for switching targets: a reading is accepted only when no cooldown is running,
 * its magnitude exceeds the configured tolerance, and its direction differs from the last accepted
 * one. Each acceptance stores the direction and starts a cooldown; ClearInputDirection resets the
 * stored direction to Center so the same direction can pass again.
 */
using Game;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;

/// <summary>
///  推した方向と離した方向の変わりを判別して
///  正しい入力かどうかを判別するクラス
/// </summary>
internal class SwitchTargetInputJudger
{
    /// <summary>
    /// 仕様上の手順で入力されたか
    /// </summary>
    public bool IsReceiveThisInput(Vector2 vector, Directions inputDirection)
    {
        // クールダウン中は受け取らない
        if (isInInputCoolDown)
        {
            return false;
        }

        // 入力値が無効な場合は受け取らない
        if (!isValidInputValue(vector))
        {
            return false;
        }

        // 同じ入力の場合は受け取らない
        if (inputDirection == switchTargetInputRecord_)
        {
            // Example: after Up is accepted, another Up is refused until ClearInputDirection runs,
            // while Left passes once the cooldown ends.
            return false;
        }

        // The record and the cooldown change only for accepted input, so refused readings never
        // extend the cooldown.
        updateInputDirectionRecord(inputDirection);
        // Forgetは待つ必要がないため
        startInputCoolDown().Forget();

        return true;
    }


    /// <summary>
    ///  入力が有効かどうか
    /// </summary>
    private bool isValidInputValue(Vector2 vector)
    {
        Logger.Log($"Right Stick Value : {vector.magnitude} Tolerance: {G.LockTargetConfig.Tolerance}", nameof(LogColor.UpdateTarget));

        // The comparison is strict: with a tolerance of 0.5, a vector of (0.3, 0.4) has magnitude
        // 0.5 and is rejected.
        return vector.magnitude > G.LockTargetConfig.Tolerance;
    }

    /// <summary>
    ///  クールダウンを開始する
    /// </summary>
    private async UniTask startInputCoolDown()
    {
        isInInputCoolDown = true;
        Logger.Log($"Input cool down frame {G.LockTargetConfig.CoolDownFrame}", nameof(LogColor.UpdateTarget));

        // The delay counts FixedUpdate ticks, not rendered frames, and the flag stays set until
        // they have all passed.
        await UniTask.DelayFrame(G.LockTargetConfig.CoolDownFrame, PlayerLoopTiming.FixedUpdate, cancellationToken: new CancellationToken());
        isInInputCoolDown = false;
    }


    /// <summary>
    ///  方向入力の記録を更新
    /// </summary>
    private void updateInputDirectionRecord(Directions inputDirection)
    {
        switchTargetInputRecord_ = inputDirection;
    }

    /// <summary>
    ///  入力角度の記録をクリア
    /// </summary>
    public void ClearInputDirection()
    {
        switchTargetInputRecord_ = Directions.Center;
    }

    private Directions switchTargetInputRecord_ = Directions.Center;
    private bool isInInputCoolDown = false;
}
