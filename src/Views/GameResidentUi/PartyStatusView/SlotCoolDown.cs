/*
 * Animates a cooldown mask by stepping its fill amount from 1 down to 0 once per fixed update, and
 * reports whether a countdown is running.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.PartyStatusView
{
    /// <summary>
    /// スロットのクールダウン
    /// </summary>
    public class SlotCoolDown : MonoBehaviour
    {
        /// <summary>
        /// クールダウンのマスク用イメージ
        /// </summary>
        [Label("クールダウンタイムのマスク")]
        [SerializeField] private Image coolDownMask_;
        
        /// <summary>
        /// クールダウン中か
        /// </summary>
        public bool IsCoolDownCounting { get; private set; }

        /// <summary>
        /// クールダウンのゲージを指定の値にする
        /// </summary>
        /// <param name="value">クールダウンのゲージの値(0 ~ 1)</param>
        public void SetCoolDownValue(float value) => coolDownMask_.fillAmount = value;
        
        /// <summary>
        /// クールダウンのアニメーションを開始する
        /// </summary>
        /// <param name="frame">終了までのフレーム数</param>
        /// <param name="onComplete">クールダウン終了時に呼ぶ処理</param>
        public async UniTask StartCoolDown(int frame, System.Action onComplete = null)
        {
            IsCoolDownCounting = true;
            // The loop runs frame + 1 times so both ends are drawn: with frame = 4 the fill goes
            // 1, 0.75, 0.5, 0.25, 0. Each step waits for a fixed update, so the length follows the
            // physics step, not rendered frames.
            for (int i = 0; i <= frame; ++i)
            {
                var value = Mathf.Lerp(1.0f, 0.0f, (float)i / frame);
                coolDownMask_.fillAmount = value;
                // If the object is destroyed mid-count, this wait is cancelled: the flag stays set
                // and onComplete is not called.
                await UniTask.WaitForFixedUpdate(this.GetCancellationTokenOnDestroy());
            }
            IsCoolDownCounting = false;
            // Runs only after a full count, once the flag has been cleared.
            onComplete?.Invoke();
        }
    }
}
