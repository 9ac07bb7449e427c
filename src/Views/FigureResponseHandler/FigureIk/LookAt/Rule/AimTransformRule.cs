/*
 * Chooses the Transform a figure's look-at should aim at, reading LookAtTargetHandler on each
 * call. A high-priority aim wins; otherwise a valid target figure id is resolved through the
 * lookup set by SetGetFigureTransformFunc, and that lookup may itself return null. With neither
 * source available, the result is null.
 */
using System;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    internal class AimTransformRule
    {
        private LookAtTargetHandler targetHandler_;
        private Func<int, Transform> getFigureTransform_;

        public AimTransformRule(LookAtTargetHandler targetHandler)
        {
            targetHandler_ = targetHandler;
        }

        public void SetGetFigureTransformFunc(Func<int, Transform> getFigureTransform)
        {
            getFigureTransform_ = getFigureTransform;
        }

        public Transform GetCurrentAimTransform()
        {
            if (targetHandler_.HavingHighPriorityLookAtAim)
                return targetHandler_.GetHighPriorityLookAtAim();

            if (targetHandler_.IsFigureTargetValid && getFigureTransform_ is not null)
                return getFigureTransform_(targetHandler_.GetFigureTargetId());

            return null;
        }
    }
}
