/*
 * Displays an integer as a row of pooled ValueUnitObject units, each worth unitValue_. SetMax and
 * SetGetCurrentValue must be called before the first Update, which polls both getters every frame.
 * A changed max adds or removes units with flash animations, and the current value fills the units
 * front to back. A second tracing fill lags behind decreases: it waits waitToTraceSecond_, then
 * shrinks by traceSpeed_ per frame toward the current value. Increases move it immediately.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Views.GameResidentUi.PartyPlanView
{
    public class ValueUnitInfo : MonoBehaviour
    {
        [SerializeField, Label("単位のPool")]
        private ValueUnitObject unitPool_ = default;
        [SerializeField, Label("毎単位の値"), MinValue(0)]
        private int unitValue_ = default;

        private Func<int> getMaxValue_;
        private Func<int> getCurrentValue_;
        private List<ValueUnitObject> currentUnitList_ = new List<ValueUnitObject>();

        private int maxValue_;
        private int currentValue_ => getCurrentValue_();
        /// <summary>
        /// The value the tracing fill currently shows; it equals currentValue_ except while a
        /// decrease trace runs.
        /// </summary>
        private int tracingValue_;
        /// <summary>
        /// Non-null while a decrease trace runs; playTracingFill checks it so that a second trace
        /// does not start.
        /// </summary>
        private CancellationTokenSource tracingCts_;

        [SerializeField, Label("減少演出の発生時間")]
        private float waitToTraceSecond_ = default;
        [SerializeField, Label("減少演出の速度 値/frame")]
        private int traceSpeed_ = default;
        /// <summary>
        /// False until the first change in unit count, which builds the initial units without
        /// animation.
        /// </summary>
        private bool isInitEnd_ = false;

        public void SetMax(Func<int> getMax)
        {
            getMaxValue_ = getMax;
        }

        /// <summary>
        /// 表示する値の更新メソッドのセット
        /// 
        /// ※GetMax(Max値は変動する場合に使用)
        /// </summary>
        /// <param name="getCurrent"></param>
        public void SetGetCurrentValue(Func<int> getCurrent)
        {
            getCurrentValue_ = getCurrent;
        }

        private void Update()
        {
            if (maxValue_ != getMaxValue_())
            {
                updateMax();
            }

            updateCurrentValue(currentValue_);
        }

        private void updateMax()
        {
            maxValue_ = getMaxValue_();
            checkDisplayUnitCount();
        }

        private void checkDisplayUnitCount()
        {
            // Rounds up: a max of 25 with unitValue_ 10 needs 3 units, the last one partly filled.
            int unitCount = maxValue_ / unitValue_;

            if (maxValue_ % unitValue_ != 0)
            {
                unitCount++;
            }

            int unitCountDif = currentUnitList_.Count - unitCount;

            if (unitCountDif == 0)
            {
                return;
            }

            if (unitCountDif > 0)
            {
                // Unit数が減る
                minusCountAnimation(unitCountDif).Forget();
            }

            if (unitCountDif < 0)
            {
                // Unit数が増える
                var countAdd = -unitCountDif;
                addCountAnimation(countAdd).Forget();
            }

            // Set after addCountAnimation has already run its synchronous loop, so the first batch
            // of units is created active with no flash-in.
            if (!isInitEnd_)
            {
                isInitEnd_ = true;
            }
        }

        /// <summary>
        /// Units leave currentUnitList_ at once so that fills stop touching them. They are then
        /// faded out and returned to the pool one at a time, starting with the last unit of the
        /// row.
        /// </summary>
        private async UniTaskVoid minusCountAnimation(int minusCount)
        {
            List<ValueUnitObject> releaseList = new List<ValueUnitObject>();

            // 前から消していくと減らし演出が消えない時があるから、後ろから消していくようにする

            for (int i = minusCount; i > 0; i--)
            {
                var unit = currentUnitList_.Last();
                currentUnitList_.Remove(unit);
                releaseList.Add(unit);             
            }

            while (releaseList.Valid())
            {
                var unit = releaseList.First();

                await unit.PlayFlashFadeOut();

                releaseList.Remove(unit);

                unitPool_.Release(unit.gameObject);
            }
        }

        /// <summary>
        /// Each new unit joins currentUnitList_ immediately so it is filled this frame. After
        /// initialization, new units start hidden and flash in one after another.
        /// </summary>
        private async UniTaskVoid addCountAnimation(int addCount)
        {
            List<ValueUnitObject> addUnits = new List<ValueUnitObject>();

            for (int i = 0; i < addCount; i++)
            {
                ValueUnitObject newUnit = unitPool_.CloneSelf();
                newUnit.Init();
                currentUnitList_.Add(newUnit);

                if (isInitEnd_)
                {
                    // 初期化処理中は演出しない
                    newUnit.gameObject.SetActiveEx(false);
                    addUnits.Add(newUnit);
                }
            }

            foreach (var unit in addUnits)
            {
                unit.gameObject.SetActiveEx(true);
                await unit.PlayFlashIn();
            }
        }

        private void updateCurrentValue(int value)
        {
            foreach (var valueUnit in currentUnitList_)
            {
                // Example with unitValue_ 10, value 25 and three units: 25 and 15 fill the first
                // two, the third gets 5/10 = 0.5, and any further units get 0.
                if (value > unitValue_)
                {
                    valueUnit.SetFill();
                }
                else
                {
                    float fillValue = (float)value / (float)unitValue_;
                    valueUnit.SetFillValue(fillValue);
                }

                value = Mathf.Max(value - unitValue_, 0);
            }

            // Runs every frame while the two values differ, starting a trace or snapping the
            // tracing fill.
            if (currentValue_ != tracingValue_)
            {
                playTracingFill().Forget();
            }
        }

        /// <summary>
        /// メインアイコンが減少してる演出を再生
        /// </summary>
        private async UniTask playTracingFill()
        {
            // While a trace runs, the repeated per-frame calls return here.
            if (currentValue_ < tracingValue_)
            {
                // 値が減少した
                if (tracingCts_ != null)
                {
                    return;
                }

                tracingCts_ = new CancellationTokenSource();
                // SuppressCancellationThrow yields true when the trace was cancelled, by
                // cancelTracing or by destroying the object. It yields false when the trace ran
                // down to the current value on its own.
                var isDone = await traceMainIconFillAmount().AttachExternalCancellation(this.GetCancellationTokenOnDestroy()).SuppressCancellationThrow();
                if (isDone)
                {
                    // 最後の値と一致するように最終調整
                    updateTracingValue(currentValue_);
                }
                // Clearing tracingCts_ lets the next decrease start a new trace.
                cancelTracing();
            }
            else
            {
                // An increase stops any running trace and moves the tracing fill straight to the
                // new value.
                cancelTracing();
                updateTracingValue(currentValue_);
            }
        }

        /// <summary>
        /// メインアイコンの減少演出表示用メソッド
        /// </summary>
        /// <param name="value"></param>
        private void updateTracingValue(int value)
        {
            tracingValue_ = value;
            int tracingRemain = tracingValue_;
            foreach (var valueUnit in currentUnitList_)
            {
                if (tracingRemain > unitValue_)
                {
                    valueUnit.SetTracingEffectFill();
                }
                else
                {
                    float fillValue = (float)tracingRemain / (float)unitValue_;
                    // Partial tracing fills are left alone while the unit plays its flash-in or
                    // fade-out animation.
                    if (!valueUnit.IsFlashing)
                    {
                        valueUnit.SetTracingEffectFillValue(fillValue);
                    }
                }

                tracingRemain = Mathf.Max(tracingRemain - unitValue_, 0);
            }
        }

        private async UniTask traceMainIconFillAmount()
        {
            // Example: tracing 30, current 18 and traceSpeed_ 5 step through 25, 20 and 18 on
            // successive frames. The loop re-reads currentValue_, so further drops extend the
            // trace.
            await UniTask.Delay((int)(waitToTraceSecond_ * 1000), cancellationToken: tracingCts_.Token);

            while (tracingValue_ > currentValue_)
            {
                int nextValue = Mathf.Max(tracingValue_ - traceSpeed_, currentValue_);
                updateTracingValue(nextValue);
                await UniTask.Yield(tracingCts_.Token);
            }
        }

        private void cancelTracing()
        {
            tracingCts_?.Cancel();
            tracingCts_ = null;
        }
    }
}
