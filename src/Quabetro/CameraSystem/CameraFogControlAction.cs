/*
 * Tweens Unity's global fog end distance with DOTween, either over a fixed short time or with
 * timing and easing taken from a Cinemachine blend definition. Only one tween runs at a time: each
 * blend kills the previous one held in blend_ and starts from the current RenderSettings value.
 * The blend-definition overload can push the prior distance and its blend onto a stack, and
 * TryBackToLastFogEndDistance pops it to blend back, so nested changes unwind in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using DG.Tweening;

namespace Quabetro.CameraSystem
{
    /// <summary>
    /// 現在カメラの描画制限を操作する。
    /// 霧の距離や今後加えたい機能がある場合はこのクラスに追加すると良い。
    /// </summary>
    public class CameraFogControlAction : MonoBehaviour
    {
        // 現在のFog距離
        [Header("現在のシーンでFogの最大距離")]
        public float CurrentFogEndDistance = 0.1f;

        [System.Serializable]
        public struct FogControlData
        {
            [Header("通常モードの時霧の奥までの距離")]
            public float FogEndDistance;
            
            [Header("霧の変化速度")]
            public float ChangeTime;
        }

        // FogParamター
        public FogControlData FogData;
        // パラメター変更秒速
        private float changeTime_ = 0.1f;

        /// <summary>
        /// データを直接的に入れ替えるパターン
        /// </summary>
        /// <param name="newData"></param>
        public void BindNewFogData(FogControlData newData)
        {
            FogData = newData;
            // CurrentFogEndDistance holds the target, not the live fog value; the live value moves
            // toward it over changeTime_ seconds through the tween started below.
            CurrentFogEndDistance = FogData.FogEndDistance;
            BlendToNextFogEndDistance(CurrentFogEndDistance);
        }
        
        /// <summary>
        /// 前回したFogEndDistanceに戻す
        /// </summary>
        public Stack<KeyValuePair<float, CinemachineBlendDefinition>> LastViewDistacne = new Stack<KeyValuePair<float, CinemachineBlendDefinition>>();


        /// <summary>
        /// Holds the single running fog tween; both blend methods kill it first, so two of these
        /// tweens never write RenderSettings.fogEndDistance at once.
        /// </summary>
        private Tweener blend_ = null;
        /// <summary>
        /// 霧の奥までの距離を緩やかに変更する
        /// </summary>
        /// <param name="nextFogEndDistance">新しい距離</param>
        /// <param name="easyType">補間タイプ</param>
        public void BlendToNextFogEndDistance(float nextFogEndDistance, Ease easyType = Ease.Unset)
        {
            // すでに演算中なら演算をキャンセルさせて新たな演算設定をする
            if (blend_ != null)
            {
                // Killing stops the tween where it is without jumping to its end, so the next
                // tween's getter starts from that partial value.
                blend_.Kill();
                blend_ = null;
            }

            // DOTween reads the start value through the getter and writes each step through the
            // setter, so the blend begins at whatever fog distance is live, including one set
            // elsewhere.
            blend_ = DOTween.To(() => RenderSettings.fogEndDistance,
                x => RenderSettings.fogEndDistance = x, nextFogEndDistance, changeTime_)
                .SetEase(easyType);
            blend_.Play();
        }
        
        
        /// <summary>
        /// 霧の奥までの距離を緩やかに変更する
        /// </summary>
        /// <param name="nextFogEndDistance">新しい距離</param>
        /// <param name="blendInfo">補間情報</param>
        /// <param name="doCache">戻すためにキャッシュするか</param>
        public void BlendToNextFogEndDistance(float nextFogEndDistance, CinemachineBlendDefinition blendInfo, bool doCache = true)
        {
            // すでに演算中なら演算をキャンセルさせて新たな演算設定をする
            if (blend_ != null)
            {
                blend_.Kill();
                blend_ = null;
            }

            if (doCache)
            {
                // The first entry stores the scene's normal distance (FogData.FogEndDistance), not
                // the target. Popping the bottom of the stack therefore returns to the normal
                // distance, while later entries store the distance in effect before each blend.
                if (LastViewDistacne.Count == 0)
                {
                    LastViewDistacne.Push(new KeyValuePair<float, CinemachineBlendDefinition>(FogData.FogEndDistance, blendInfo));
                }
                else
                {
                    LastViewDistacne.Push(new KeyValuePair<float, CinemachineBlendDefinition>(RenderSettings.fogEndDistance, blendInfo));
                }
            }
            // The duration comes from the blend definition, so the fog change runs for the same
            // time as the camera blend it accompanies.
            blend_ = DOTween.To(() => RenderSettings.fogEndDistance,
                x => RenderSettings.fogEndDistance = x, nextFogEndDistance, blendInfo.BlendTime);
            
            // cinemachinBlendDefinitionから引っ張ってきて変換する
            switch (blendInfo.m_Style)
            {
                // Each Cinemachine blend style is mapped to a DOTween ease; Custom passes the
                // blend's own AnimationCurve.
                case CinemachineBlendDefinition.Style.Cut:
                    blend_.SetEase(Ease.INTERNAL_Zero); break;
                case CinemachineBlendDefinition.Style.EaseIn:
                    blend_.SetEase(Ease.InSine); break;
                case CinemachineBlendDefinition.Style.EaseOut:
                    blend_.SetEase(Ease.OutSine); break;
                case CinemachineBlendDefinition.Style.EaseInOut:
                    blend_.SetEase(Ease.InOutSine); break;
                case CinemachineBlendDefinition.Style.HardIn:
                    blend_.SetEase(Ease.InBack); break;
                case CinemachineBlendDefinition.Style.HardOut:
                    blend_.SetEase(Ease.OutBack); break;
                case CinemachineBlendDefinition.Style.Linear:
                    blend_.SetEase(Ease.Linear); break;
                case CinemachineBlendDefinition.Style.Custom:
                    blend_.SetEase(blendInfo.BlendCurve); break;
            }

            blend_.Play();
        }

        /// <summary>
        /// 一つ前の値に戻す
        /// </summary>
        public void TryBackToLastFogEndDistance()
        {
            // キャッシュがあれば戻す
            KeyValuePair<float, CinemachineBlendDefinition> last;
            // Example: normal distance 50. Blending to 20 pushes 50, then blending to 10 after the
            // first finished pushes 20. The first call here pops 20 and blends there with the
            // blend stored alongside it, and doCache false keeps that step off the stack, so the
            // next call pops 50. An empty stack does nothing.
            if (LastViewDistacne.TryPop(out last))
            {
                // blendinfoに関しては保存したものを使う
                BlendToNextFogEndDistance(last.Key, last.Value, false);
            }
        }
    }
}
