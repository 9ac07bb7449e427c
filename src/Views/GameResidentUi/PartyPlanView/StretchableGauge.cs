/*
 * Scales a RectTransform's width with a value. The width at Awake counts as full, and
 * SetCurrentValue multiplies it by value/maxValue_ clamped to 0..1; for example, max 100, width
 * 200 and value 50 give width 100.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Views.GameResidentUi.PartyPlanView
{
    public class StretchableGauge : MonoBehaviour
    {
        [SerializeField, Label("最大値")]
        private float maxValue_ = default;
        private float maxWidth_ = default;

        private void Awake()
        {
            maxWidth_ = transform.RectTransform().sizeDelta.x;
        }

        public void SetCurrentValue(float currentValue)
        {
            var rate = Mathf.Clamp(currentValue / maxValue_, 0, 1);
            var width = maxWidth_ * rate;
            
            transform.RectTransform().SetSizeX(width);
        }
    }
}
