/*
 * Holds recovery timing settings as a flag-selected set of fields. RecoveryPropertyFactory is a
 * per-fragment set whose flags say which fields it defines. AllRecoveryPropertyFactory is the full
 * set, and DecorateBy merges it with such a per-fragment set. The flags also decide which fields
 * the inspector shows, through the ShowIf properties.
 */
using NaughtyAttributes;
using UnityEngine;

using Views.Physics.Fragment.SplitProperty;
using Common.MultiAttributeValue;

namespace Views.Physics.Fragment.RecoveryProperty
{
    [System.Serializable]
    public class RecoveryPropertyFactory
    {
        /// <summary>
        /// Bit flags, so one value can combine several; for example, DelayFrame | MoveFrame is 5.
        /// </summary>
        public enum FixableProperty
        {
            None,
            DelayFrame   = 1 << 0,
            ShakeSecond  = 1 << 1,
            MoveFrame    = 1 << 2
        }

        [SerializeField, Label("追加設定"), ShowIf("enableSelectProperty_"), EnumFlags, AllowNesting]
        protected FixableProperty fixableProperty_;
        
        [SerializeField, Label("Delay Frame"), ShowIf("containsDelayFrame_"), AllowNesting]
        public int DelayFrame;

        [SerializeField, Label("移動Frame"), ShowIf("containsMoveFrame_"), AllowNesting]
        public MultiAttributeIntFactory MoveFrameSetting;

        [SerializeField, Label("揺る秒数"), ShowIf("containsShakeSecond_"), AllowNesting]
        public float ShakeSecond;
        
        
        protected virtual bool enableSelectProperty_ => true;
        private bool containsDelayFrame_  => IsContainsType(FixableProperty.DelayFrame);
        private bool containsMoveFrame_   => IsContainsType(FixableProperty.MoveFrame);
        public  int  MoveFrame            => MoveFrameSetting.Value;
        private bool containsShakeSecond_ => IsContainsType(FixableProperty.ShakeSecond);


        /// <summary>
        /// True when every bit of target is set. With flags 5, DelayFrame is contained (5 &amp; 1
        /// == 1) but ShakeSecond is not (5 &amp; 2 == 0). None is always contained.
        /// </summary>
        public bool IsContainsType(FixableProperty target) => (fixableProperty_ & target) == target;
    }
    
    [System.Serializable]
    public class AllRecoveryPropertyFactory : RecoveryPropertyFactory
    {
        /// <summary>
        /// Not serialized. The first DecorateBy call creates it, and later calls reuse it.
        /// </summary>
        private AllRecoveryPropertyFactory decoratedProperty_;

        protected override bool enableSelectProperty_ => false;
        
        [SerializeField, Label("揺る強さ"), AllowNesting]
        public Vector3 ShakeStrength;
        
        [SerializeField, Label("揺る頻度(回数/秒)"), AllowNesting]
        public int ShakeVibrato = 10;
        
        [SerializeField, Label("移動位置軌跡(y:位置,x:時間)"), CurveRange(0, 0, 1.0f, 1.0f, EColor.Green), AllowNesting]
        public AnimationCurve RecoveryPositionEasingPhase = AnimationCurve.Linear(0, 0, 1.0f, 1.0f);

        public AllRecoveryPropertyFactory()
        {
            // The full set always supplies shake time and move frames, and its flag selector is
            // hidden.
            fixableProperty_ = FixableProperty.ShakeSecond | FixableProperty.MoveFrame;
        }
        
        /// <summary>
        /// Every call returns the same object and overwrites its delay, shake time and move
        /// setting, so a caller must use the result before the next call. Shake strength, vibrato
        /// and curve are copied only when the object is first created. Example: other flags
        /// DelayFrame with DelayFrame 10, and self ShakeSecond 1.5, give DelayFrame 10, ShakeSecond
        /// 1.5 and self's MoveFrameSetting.
        /// </summary>
        public AllRecoveryPropertyFactory DecorateBy(RecoveryPropertyFactory otherSetting)
        {
            if (decoratedProperty_ == null)
            {
                decoratedProperty_ = new AllRecoveryPropertyFactory()
                {
                    ShakeStrength                 = ShakeStrength,
                    ShakeVibrato                  = ShakeVibrato,
                    RecoveryPositionEasingPhase = RecoveryPositionEasingPhase
                };
            }
        
            decoratedProperty_.DelayFrame =
                checkSelectableField(otherSetting, FixableProperty.DelayFrame, otherSetting.DelayFrame, DelayFrame);
            decoratedProperty_.ShakeSecond =
                checkSelectableField(otherSetting, FixableProperty.ShakeSecond, otherSetting.ShakeSecond, ShakeSecond);
            decoratedProperty_.MoveFrameSetting = checkSelectableField(otherSetting, FixableProperty.MoveFrame,
                otherSetting.MoveFrameSetting, MoveFrameSetting);

            return decoratedProperty_;
        }

        private T checkSelectableField<T>
            (RecoveryPropertyFactory otherSetting, FixableProperty property, T otherSettingProperty, T selfProperty)
            => otherSetting.IsContainsType(property) ? otherSettingProperty : selfProperty;

        /// <summary>
        /// Requires all three shake values to be positive or non-zero. The zero test on strength
        /// uses Unity's approximate Vector3 equality.
        /// </summary>
        public bool IsValidShakeSetting()
        {
            return ShakeSecond > 0
                   && ShakeStrength != Vector3.zero
                   && ShakeVibrato > 0;
        }
    }
}
