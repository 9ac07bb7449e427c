/*
 * Builds cooking steps from config entries and connects them to the shared SystemOperation.
 * GetStep picks the step class by StepType and fills its Info through getInfo plus the fields
 * specific to that type. It then injects the response channel and the recorder callbacks according
 * to which interfaces the step implements. A new step type therefore only needs the matching
 * interfaces to receive the same wiring.
 */
using UnityEngine;

namespace ViewModels.CookingSystem
{
    public static class StepFactory
    {
        /// <summary>
        /// 指定した要素 + オペレーションから直接使える実行単位クラス（CookingStepBase）を取得
        /// </summary>
        /// <param name="stepInfo">生成したいStepの情報</param>
        /// <param name="operation">依存性解消の為に渡すクラス</param>
        /// <returns></returns>
        public static CookingStepBase GetStep(BasicRule.CookingSystemConfig.Types.SelectStep stepInfo ,SystemOperation operation)
        {
            CookingStepBase step;
            switch (stepInfo.StepType)
            {
                case BasicRule.CookingSystemConfig.Types.StepType.Dish :step = getSelectDishStep(stepInfo,operation);break;
                case BasicRule.CookingSystemConfig.Types.StepType.Element :step = getSelectElementStep(stepInfo,operation);break;
                // Any step type other than Dish or Element stops setup with an exception.
                default: throw new UnityException("料理システムの段階生成エラー : " + stepInfo.StepType + "は使えない");
            }
            
            // Wiring goes by interface, not by class: SelectDishStep receives all three, while
            // SelectElementStep receives only the response and the element callbacks.
            trySetResponse(step,operation);
            trySetSelectElement(step,operation);
            trySetSelectDish(step,operation);

            
            return step;
        }
        
        
        /// <summary>
        /// SelectDishStepを取得
        /// </summary>
        /// <param name="stepInfo"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        private static SelectDishStep getSelectDishStep(BasicRule.CookingSystemConfig.Types.SelectStep stepInfo, SystemOperation operation)
        {
            var info = getInfo<SelectDishStep.Info>(stepInfo,operation);

            // The dish step reads earlier selections and the data-error state from the same
            // CookingRecorder that the element steps write into.
            info.GetSelectedElementList   = operation.CookingRecorder.GetSelectedElementList;
            info.IsAnyDataError = operation.CookingRecorder.IsAnyDataError;
            info.DataMediator = operation.DataMediator;
                
            return new SelectDishStep(info);
        }

        /// <summary>
        /// StepのInfoクラスを取得
        /// </summary>
        /// <param name="stepInfo"></param>
        /// <param name="operation"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private static T getInfo<T>(BasicRule.CookingSystemConfig.Types.SelectStep stepInfo,SystemOperation operation) where T:CookingStepBase.CommonInfo,new ()
        {
            // The new() constraint lets one helper create either Info subclass. UpdateStep is
            // shared by every step, while CanBack comes from each config entry.
            var info = new T();
            info.UpdateStep = operation.UpdateStep;  
            info.CanBack = stepInfo.CanBack;
            return info;
        }

        /// <summary>
        /// SelectElementStepを取得
        /// </summary>
        /// <param name="stepInfo"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        private static SelectElementStep getSelectElementStep(BasicRule.CookingSystemConfig.Types.SelectStep stepInfo, SystemOperation operation)
        {
            var info = getInfo<SelectElementStep.Info>(stepInfo, operation);
            // The element step accepts only elements of this configured type.
            info.TargetType = stepInfo.ElementType;
                
            return new SelectElementStep(info);
        }

        /// <summary>
        /// オペレーションの登録
        /// </summary>
        /// <param name="step"></param>
        /// <param name="operation"></param>
        private static void trySetResponse(CookingStepBase step,SystemOperation operation)
        {
            // Every step that receives this response publishes on the same SystemResponse, so the
            // UI needs one subscription per message kind.
            if (step is IResponsePublisher responseStep) responseStep.Response = operation.SystemResponse;
        }

        /// <summary>
        /// SelectElementStepのイベントにCallbackをセッティング
        /// </summary>
        /// <param name="step"></param>
        /// <param name="operation"></param>
        private static void trySetSelectElement(CookingStepBase step,SystemOperation operation)
        {
            if (step is IEnableSelectElement selectElement)
            {
                selectElement.RegisterElement   = operation.CookingRecorder.RegisterElement;
                // Going back to an element step passes its earlier choice to UnregisterElement,
                // which undoes the earlier RegisterElement call.
                selectElement.UnregisterElement = operation.CookingRecorder.UnregisterSelectedElement;
            }
        }

        /// <summary>
        /// SelectDishStepのイベントにCallbackをセッティング
        /// </summary>
        /// <param name="step"></param>
        /// <param name="operation"></param>
        private static void trySetSelectDish(CookingStepBase step,SystemOperation operation)
        {
            if (step is IEnableSelectDish selectDish)
            {
                // SelectDish calls this to record the chosen dish.
                selectDish.RegisterDish = operation.CookingRecorder.RegisterSelectedFood;
            }
        }
    }
}
