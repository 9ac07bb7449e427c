/*
 * Names which action phase a frame record tracks. The phases run from action and recovery frames
 * through the gap before the next action to combat and hitback states, with zero meaning nothing
 * is recorded.
 */
using System;

namespace Game
{
    /// <summary>
    /// 記録する行動のフェーズの種類
    /// </summary>
    public enum FrameRecordType
    {
        None                    = 0,
        Action                  = 1, // 行動中であるフレームを記録
        ActionRecovery          = 2, // 行動の回復フレームを記録、行動中の記録もされる
        NextActionStart         = 3, // 次の行動の合間が記録される。
        AfterAction             = 4, // その行動のアクションが終了したフレームの記録が行われる
        Infight                 = 5, // 戦闘中であるフレームを記録
        Hitback                 = 6, // ヒットバック中である記録
        HitbackMove             = 7, // ヒットバック中の移動中フレーム記録
    }
}
