/*
 * Rotates an arrow around Z each frame to the angle given by a delegate. With no delegate set,
 * Update does nothing and the arrow keeps its last rotation.
 */
using System;
using UnityEngine;

namespace Views.GameResidentUi.SpecialActionView
{
    public class StickArrow : MonoBehaviour
    {
        private Func<float> getArrowAngle_ = null;

        public void SetGetArrowAngleFunc(Func<float> getArrowAngle) => getArrowAngle_ = getArrowAngle;

        public void Show() => gameObject.SetActiveEx(true);
        public void Hide() => gameObject.SetActiveEx(false);
        
        private void Update()
        {
            if (getArrowAngle_ == null)
                return;
            
            var angle = getArrowAngle_();
            transform.RectTransform().SetlocalRotationZ(angle);
        }
    }
}
