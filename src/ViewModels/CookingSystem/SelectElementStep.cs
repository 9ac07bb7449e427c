/*
 * Asks the UI for one element of the configured type, waits until SelectElement delivers it, and
 * records it through RegisterElement. When the chain goes back to this step, onStepReExecute
 * unregisters the earlier choice and resets the wait. The last chosen id is kept, so the UI can
 * focus that element again.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Master;

namespace ViewModels.CookingSystem
{
    public class SelectElementStep : CookingStepBase,IEnableSelectElement,IResponsePublisher
    {
        public CookingSystemResponse Response     { get; set; }
        public Action<CookingElement,bool> RegisterElement { get; set; }
        public Action<CookingElement>      UnregisterElement { get; set; }

        private CookingElement selectedElement_;
        private Info          info_;
        private int lastSelectedIngredientId_ = -1;

        private bool   isSelected_;
        private bool isElementDataError_;

        public SelectElementStep(Info info) : base(info)
        {
            info_ = info;
        }

        

        public void SelectElement(CookingElement element,bool withDataError)
        {
            // A null element is accepted and recorded as it is. An element of another type is
            // logged and ignored, which leaves the wait running.
            if (element!=null&&element.ElementType != info_.TargetType)
            {
                UnityEngine.Debug.LogError($"選択した要素エラー 材料Id:{element.Id}");
                return;
            }
            
            isSelected_   = true;
            selectedElement_  = element;
            isElementDataError_ = withDataError;
        }
        
        protected override async UniTask stepImplement(CancellationToken token)
        {
            Response.WaitElementMsg.Send(new WaitInputElement()
                                         {
                                             WaitingElementType = info_.TargetType
                                           , DefaultFocusIngredientId = lastSelectedIngredientId_
                                         });

            //入力が入るまで処理を止める
            await UniTask.WaitUntil(() => isSelected_, cancellationToken: token);
            
            //指定したステップでとある要素を選ばれた時の処理
            RegisterElement(selectedElement_,isElementDataError_);
            // -1 marks that nothing was chosen, and it is also the focus sent on the first run.
            lastSelectedIngredientId_ = selectedElement_ == null ? -1 : selectedElement_.Id;
        }

        protected override void onStepReExecute()
        {
            // Undoes what RegisterElement recorded and clears the flag, so the run after going
            // back waits for a new selection instead of passing straight through.
            UnregisterElement(selectedElement_);
            isSelected_      = false;
            selectedElement_ = null;
        }

        public new class Info : CommonInfo
        {
            public CookingElement.Types.Type TargetType;
        }
        
        
    }
}
