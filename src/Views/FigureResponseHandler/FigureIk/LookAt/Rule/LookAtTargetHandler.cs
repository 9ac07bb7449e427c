/*
 * Holds the two aim sources AimTransformRule reads: an explicit high-priority Transform, and a
 * target figure id that starts as UniqueId(0). HavingHighPriorityLookAtAim uses Unity's null
 * check, so a destroyed aim reads as absent.
 */
using Game;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule
{
    public class LookAtTargetHandler
    {
        Transform highPriorityLookAtAim_;
        UniqueId figureTargetId_ = new (0);

        public bool HavingHighPriorityLookAtAim => highPriorityLookAtAim_ != null;
        public bool IsFigureTargetValid => figureTargetId_.Valid;


        public void SetHighPriorityLookAtAim(Transform aim) => highPriorityLookAtAim_ = aim;
        public void RemoveHighPriorityLookAtAim() => highPriorityLookAtAim_ = null;
        public Transform GetHighPriorityLookAtAim() => highPriorityLookAtAim_;

        public void UpdateFigureTargetId(int id) => figureTargetId_.Set(id);
        public int GetFigureTargetId() => figureTargetId_.Value;
    }
}
