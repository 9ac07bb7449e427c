/*
 * Marks a UI object the mediator controls, giving it a visibility flag, an owning type and its
 * canvas group.
 */
using System;
using UnityEngine;

namespace Ui.UiMediator.UiSetting
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UiMediatorControlTarget : MonoBehaviour
    {
        private Type holderType_;
        CanvasGroup canvasGroup_;

        public bool IsVisible { get; set; }
        public Type HolderType
        {
            get => holderType_;
            // Once a type is stored, later assignments are ignored; assigning null first leaves
            // the slot open.
            set
            {
                // 代入は1回のみに限定
                if (holderType_ == null)
                    holderType_ = value;
            }
        }

        public CanvasGroup CanvasGroup
        {
            get
            {
                // Fetched on first use and then cached; RequireComponent keeps a CanvasGroup on
                // the object.
                if (canvasGroup_ == null)
                    canvasGroup_ = GetComponent<CanvasGroup>();

                return canvasGroup_;
            }
        }
    }
}
