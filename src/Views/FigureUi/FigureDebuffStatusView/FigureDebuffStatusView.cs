/*
 * Creates one DebuffGauge per configured element and keeps it in sync with the figure's stack
 * gauges. SetupSubscribe clones each gauge from gaugePool_ and initialises it with that element's
 * stack maximum. It then watches the stack value of every element in FigureModel.DebuffElements,
 * and also listens to the view model's OnDebuffStack. Elements without a configured gauge are
 * ignored by both handlers. Stack value changes drive the gauge only while the element is not yet
 * debuffed; once it is, OnDebuffStack responses take over.
 */
using Command;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using BrowserUi.CommonComponent;
using UniRx;
using UnityEngine;
using Views.FigureUi;
using Game;
using System;
using NaughtyAttributes;

namespace Views.FigureUi.FigureDebuffStatusView
{
    public class FigureDebuffStatusView : FigureCommandResponseHandler
    {
        /// <summary>
        /// Each SkillType becomes a dictionary key, so listing the same type twice makes
        /// gaugeDic_.Add throw.
        /// </summary>
        [SerializeField, Label("状態異常のゲージの設定")] List<DebuffInfo> statusGaugeInfo_;
        [SerializeField, Label("バーのPool")] public DebuffGauge gaugePool_;

        Dictionary<SkillElement, DebuffGauge> gaugeDic_ = new Dictionary<SkillElement, DebuffGauge>();

        [Serializable]
        struct DebuffInfo
        {
            [SerializeField, Label("タイプ")] public SkillElement SkillType;
            [SerializeField, Label("色")] public Color GaugeColor;
            [SerializeField, Label("表示アイコン"), ShowAssetPreview(64, 64)] public Sprite Icon;
        }

        public override void SetupSubscribe()
        {
            foreach (var info in statusGaugeInfo_)
            {
                var stackGauge = figureData_.GetStackGauge(info.SkillType);

                var bar = gaugePool_.CloneSelf();

                bar.Init(info.GaugeColor, info.Icon, stackGauge.MaxValue);
                gaugeDic_.Add(info.SkillType, bar);
            }

            foreach (var elem in FigureModel.DebuffElements)
            {
                // ObserveEveryValueChanged polls the stack value each frame and emits when it
                // changes. The subscription is disposed with this gameObject.
                figureData_
                    .GetStackGauge(elem)
                    .ObserveEveryValueChanged(g => g.Value)
                    .Subscribe(_ => onUpdateDebuffStackValue(elem))
                    .AddTo(gameObject);
            }

            figureViewModel_
              .OnDebuffStack
              .Subscribe(onDebuffStack)
              .AddTo(gameObject);
        }

        void onUpdateDebuffStackValue(SkillElement elem)
        {
            if (!gaugeDic_.TryGetValue(elem, out var gauge)) { return; }
            // Once the element is debuffed, plain value changes stop updating the bar, so it does
            // not move underneath the debuffed state.
            if (figureData_.IsDebuffed(elem)) { return; }

            var stackGauge = figureData_.GetStackGauge(elem);

            gauge.UpdateValue(stackGauge.Value);
        }

        void onDebuffStack(DebuffStackResponse res)
        {
            if (!gaugeDic_.TryGetValue(res.SkillElement, out var bar)) { return; }

            var gauge = figureData_.GetStackGauge(res.SkillElement);

            if (res.StackFull)
            {
                bar.SetMaxValue(gauge.MaxValue);
            }

            // A full stack forces the bar to its maximum, which sends DebuffGauge.UpdateValue down
            // its show-then-hide path. Example: with a maximum of 100, the bar shows full and
            // fades after two seconds.
            int currentVal = res.StackFull ? gauge.MaxValue : gauge.Value;

            bar.UpdateValue(currentVal);
        }

        /// <summary>
        /// Starts the delayed fade on every gauge without awaiting any of them.
        /// </summary>
        void onDead()
        {
            foreach (var gauge in gaugeDic_.Values)
            {
                gauge.Hide().Forget();
            }
        }
    }
}
