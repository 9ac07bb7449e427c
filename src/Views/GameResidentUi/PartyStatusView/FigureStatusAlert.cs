/*
 * Drives a looping alert animation and a tint on one image according to an alert level. Start
 * turns the inspector list into a dictionary, and SetLevel looks each level up there. Calls before
 * Start, or for levels not in the list, therefore do nothing. Each successful SetLevel cancels the
 * previous loop before starting a new one, so only one loop runs at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UiAction;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using NaughtyAttributes;

namespace Views.GameResidentUi.PartyStatusView
{
    /// <summary>
    /// 分隊の状態の緊急表示を管理するクラス
    /// </summary>
    public class FigureStatusAlert : MonoBehaviour
    {
        /// <summary>
        /// 緊急時のレベル
        /// </summary>
        public enum AlertLevel
        {
            /// <summary>
            /// 高
            /// </summary>
            High = 0,
            
            /// <summary>
            /// 中
            /// </summary>
            Middle = 1,
            
            /// <summary>
            /// 警告状態なし
            /// </summary>
            None = 2,
        }
        
        /// <summary>
        /// Alertのレベル情報構造体
        /// </summary>
        [Serializable]
        private struct AlertLevelInfo
        {
            /// <summary>
            /// レベル
            /// </summary>
            public AlertLevel Level;
            
            /// <summary>
            /// 色
            /// </summary>
            public Color Color;
            
            /// <summary>
            /// 警報に使うスプライト
            /// </summary>
            public Sprite AlertSprite;

            /// <summary>
            /// アニメーションのトリガー
            /// </summary>
            public string AnimationState;
        }
        
        /// <summary>
        /// 緊急事態のレベルに対するデータ
        /// </summary>
        [SerializeField]
        [Label("緊急事態のレベルに対するデータ")]
        private List<AlertLevelInfo> alertLevelInfoList_;
        
        /// <summary>
        /// UI動作用コンポーネント
        /// </summary>
        [SerializeField]
        [Label("Ui Playable")]
        private UIPlayable uiPlayable_;
        
        /// <summary>
        /// 緊急事態のレベルで反映する対象
        /// </summary>
        [SerializeField]
        [Label("緊急事態のレベルで反映する対象")]
        private Image applyTarget_;
        
        /// <summary>
        /// ループアニメーションのキャンセルソース
        /// </summary>
        private CancellationTokenSource loopCancel_;
        
        /// <summary>
        /// レベルの情報を持つ辞書
        /// </summary>
        private readonly Dictionary<AlertLevel, AlertLevelInfo> infoDic_ = new ();
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            foreach (var info in alertLevelInfoList_)
            {
                // Dictionary.Add throws on a repeated key, so each level may appear at most once
                // in the list; a throw here also stops the later entries from being added.
                infoDic_.Add(info.Level, info);
            }
        }

        /// <summary>
        /// 警告レベルのセット
        /// </summary>
        /// <param name="level">警告レベル</param>
        public void SetLevel(AlertLevel level)
        {
            if (!infoDic_.TryGetValue(level, out var alertInfo))
            {
                // An unknown level returns before the cancel below, so the current loop keeps
                // playing.
                return;
            }
            
            // もし、ループ状態のアニメーションを再生しているなら、前のは中止
            loopCancel_?.Cancel();
            // Linking to the destroy token stops the new loop when this object is destroyed; the
            // next SetLevel call also stops it.
            loopCancel_ = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken.None, this.GetCancellationTokenOnDestroy());
            
            // A level without a sprite keeps whatever sprite the image already shows and only
            // changes its color.
            if (alertInfo.AlertSprite != null)
            {
                applyTarget_.SetSprite(alertInfo.AlertSprite);
            }
            
            applyTarget_.SetColor(alertInfo.Color);
            // The loop is started without awaiting, and AnimationState names the state handed to
            // the player.
            uiPlayable_.PlayLoop(alertInfo.AnimationState, loopCancel_.Token).Forget();
        }
    }
}
