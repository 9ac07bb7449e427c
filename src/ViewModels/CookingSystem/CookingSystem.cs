/*
 * Runs one cooking session: the configured selection steps are chained into a flow and awaited,
 * and on success the recorder's selections become a DishInfo through CookingResultCalculator
 * before the recorder is cleared. operation_ is the state handed to every step, carrying the
 * recorder, the response, the DataMediator and the UpdateStep callback that sets currentStep_. The
 * public select and back methods only forward input to currentStep_ when it is set and implements
 * the needed interface.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;

namespace ViewModels.CookingSystem
{
    public class CookingSystem
    {
        public ReadonlyResponse Response { get => operation_.SystemResponse; }
        private CookingStepBase currentStep_;
        /// <summary>
        /// プレイヤーの操作で一時的に記録しているもの
        /// </summary>
        private SystemOperation operation_ = new SystemOperation
        {
            CookingRecorder = new CookingRecorder(),
            SystemResponse = new CookingSystemResponse()
        };
        private CookingResultCalculator resultCalculator_;

        public CookingSystem(DataMediator dataMediator)
        {
            // Set in the constructor so the operation_ given to StepFactory in getFlowEntry
            // already carries the callback and the mediator.
            operation_.UpdateStep = updateCurrentStep;
            operation_.DataMediator = dataMediator;
            resultCalculator_ = new CookingResultCalculator(dataMediator);
        }

        public async UniTask<CookingSystemResult> StartCooking(BasicRule.CookingSystemConfig config, CancellationToken token)
        {
            var cookingEntry = getFlowEntry(config);
            bool success = await cookingEntry.Execute(token);
            var result = new CookingSystemResult { Success = success };
            if (success)
            {
                // Read before endCooking, which clears the recorder.
                var dishInfo = resultCalculator_.GetResultDishInfo(operation_.CookingRecorder.GetSelectedElementList(),
                    operation_.CookingRecorder.GetSelectedDish());
                result.Info = dishInfo;
            }
            // Runs after both success and failure, resetting currentStep_ and the recorder for the
            // next session.
            endCooking();
            return result;
        }

        private CookingStepBase getFlowEntry(BasicRule.CookingSystemConfig config)
        {
            CookingStepBase entry = null;
            // The first configured step becomes the entry, and each later one goes through
            // entry.AttachNextStep, in config order.
            foreach (var selectStep in config.SelectStep)
            {
                var step = StepFactory.GetStep(selectStep, operation_);
                if (entry == null)
                {
                    entry = step;
                    continue;
                }
                entry.AttachNextStep(step);
            }
            return entry;
        }

        private void updateCurrentStep(CookingStepBase step)
        {
            currentStep_ = step;
        }

        private void endCooking()
        {
            updateCurrentStep(null);
            operation_.CookingRecorder.ClearData();
        }

        /// <summary>
        /// 料理の食材を選択する時の処理
        /// </summary>
        public void SelectElement(Master.CookingElement element, bool withElementDataError)
        {
            if (currentStep_ is IEnableSelectElement enableSelectStep)
            {
                enableSelectStep.SelectElement(element, withElementDataError);
            }
        }

        /// <summary>
        /// 料理マージンの一番下に表示する料理を決定する
        /// 料理を選択する時に、調理器を搭載してない場合は味覚を料理の食材として扱う
        /// </summary>
        public void SelectDish(Master.ItemTemplate dish)
        {
            // The dish's cooking element, when it has one, is selected as an ingredient first;
            // only then does the current step receive the dish itself.
            var cookingElement = operation_.DataMediator.GetCookingElementWithItem(dish);
            if (cookingElement != null)
            {
                SelectElement(cookingElement, false);
            }
            if (currentStep_ is IEnableSelectDish enableSelectStep)
            {
                enableSelectStep.SelectDish(dish);
            }
        }

        /// <summary>
        /// バックボタン押下時の処理
        /// </summary>
        public bool TryBackStep()
        {
            // With no current step there is nothing to go back from, so false is returned.
            if (currentStep_ == null)
            {
                return false;
            }
            return currentStep_.TryBackStep();
        }

        /// <summary>
        /// テストを呼び出しで使う
        /// </summary>
        public List<Master.CookingElement> GetCurrentSelectedElements()
        {
            return operation_.CookingRecorder.GetSelectedElementList();
        }
    }

    public class CookingSystemResult
    {
        public bool Success;
        public Game.DishInfo Info;
    }
}
