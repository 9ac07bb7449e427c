/*
 * Pooled row showing one before/after comparison: a title, the old text, an arrow and the new text
 * coloured by direction. Set fills it from an IDiffInfoData; rows flagged for a delayed flash keep
 * their new text and arrow hidden until PlayLazyFlashInDiff reveals them with a sound and an
 * animation. PlayLazyInfoAnimation plays the opening animation for rows that ItemDiffContainer
 * reveals later.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    /// <summary>
    /// 能力値の差分を扱う単一情報を表す用
    /// </summary>
    public class ItemDiff : BrowserUiPool<ItemDiff>
    {
        
        /// <summary>
        /// 能力値のタイトル
        /// </summary>
        [SerializeField, Label("タイトル")]
        private TMPro.TextMeshProUGUI title_;
        
        /// <summary>
        /// 以前の能力値の説明テキスト
        /// </summary>
        [SerializeField, Label("Before")]
        private TMPro.TextMeshProUGUI oriDesc_;
        
        /// <summary>
        /// 矢印
        /// </summary>
        [SerializeField, Label("変化矢印")]
        private Image arrow_;
        
        /// <summary>
        /// 変更後の能力値の説明テキスト
        /// </summary>
        [SerializeField, Label("After")]
        private TMPro.TextMeshProUGUI newDesc_;
        
        /// <summary>
        /// アニメーション制御
        /// </summary>
        [SerializeField, Label("Ui Playable")]
        private UIPlayable uiPlayable_;

        /// <summary>
        /// 能力値が以前よりも強い時の色
        /// </summary>
        [SerializeField, Label("強くなる色")]
        private Color powerUpColor_;

        /// <summary>
        /// 能力値が以前よりも弱い時の色
        /// </summary>
        [SerializeField, Label("弱くなる色")]
        private Color powerDownColor_;

        /// <summary>
        /// 設定します。
        /// </summary>
        /// <param name="diffInfo">設定したい能力値差分情報</param>
        public void Set(IDiffInfoData diffInfo)
        {
            title_.text = diffInfo.Title;
            oriDesc_.text = diffInfo.OriDesc;

            // もし最初の値と比較先の値が同じなら、空文字を入れて終了
            if (diffInfo.Growing == GrowingType.Same)
            {
                // An unchanged value shows only the old text: the new text is blanked, the arrow
                // hidden and the new text's colour left as it was.
                newDesc_.text = "";
                arrow_.enabled = false;
            }
            else
            {
                var color = getGrowingInfoColor(diffInfo.Growing);
                
                newDesc_.text = diffInfo.NewDesc;
                newDesc_.color = color;
                arrow_.enabled = true;
            }

            // This runs after the branch above and overrides it: the new text's object is
            // deactivated and the arrow hidden even when the value changed, until
            // PlayLazyFlashInDiff undoes both.
            if (diffInfo.IsLazyFlashInDiff)
            {
                newDesc_.gameObject.SetActiveEx(false);
                arrow_.enabled = false;
            }
        }
        
        /// <summary>
        /// 遅延したちらつかせる処理を起動します。
        /// </summary>
        public async UniTask PlayLazyFlashInDiff()
        {
            
            // Reverses what Set did for a flagged row, then waits for the flash animation, so a
            // caller awaiting this in a loop plays rows one after another.
            newDesc_.gameObject.SetActiveEx(true);
            arrow_.enabled = true;
            MonoSingleton<AudioSystem>.Instance.PlayGameUI("161_Rare");
            await uiPlayable_.PlayAsync("FlashInDiff");
        }

        /// <summary>
        /// 遅延情報を出すアニメーションを再生します。
        /// </summary>
        public async UniTask PlayLazyInfoAnimation()
        {
            await uiPlayable_.PlayAsync("Open");
        }

        /// <summary>
        /// 差分情報によって色を取得します。
        /// </summary>
        /// <param name="growingType">変化タイプ</param>
        /// <returns>変化タイプによった差分情報の色</returns>
        private Color getGrowingInfoColor(GrowingType growingType)
        {
            switch (growingType)
            {
                case GrowingType.Up: return powerUpColor_;
                case GrowingType.Down: return powerDownColor_;
            }
            // Any type other than Up or Down gets the old text's colour.
            return oriDesc_.color;
        }

        /// <summary>
        /// 差分情報の種類
        /// </summary>
        public enum GrowingType
        {
            /// <summary>
            /// NumberDiffInfo derives Up when the new value is greater and Down when it is smaller.
            /// </summary>
            Up,
            Down,
            Same,
        }

        /// <summary>
        /// 差分情報データ
        /// </summary>
        public interface IDiffInfoData
        {
            /// <summary>
            /// 表示したい差分情報のタイトル
            /// </summary>
            string Title { get; }

            /// <summary>
            /// 比較したい前の差分情報の値
            /// </summary>
            string OriDesc { get; }

            /// <summary>
            /// 比較したい後の差分情報の値
            /// </summary>
            string NewDesc { get; }

            /// <summary>
            /// 差分情報の成果が上がるのかどうか
            /// </summary>
            GrowingType Growing { get; }
            
            /// <summary>
            /// 遅延して表示するか
            /// </summary>
            bool IsLazyDisplay { get; }
            
            /// <summary>
            /// 遅延してちらつかせるフラグがあるか
            /// </summary>
            bool IsLazyFlashInDiff { get; }
        }
    }
}
