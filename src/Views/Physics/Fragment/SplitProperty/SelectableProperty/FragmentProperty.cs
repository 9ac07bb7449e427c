/*
 * Works out a fragment's launch velocity from inspector settings: either a fixed vector, or a
 * speed directed away from a reference point. FragmentVelocity picks one of the two by its type
 * field. It is evaluated for each fragment when SetVelocity runs.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

using Common.MultiAttributeValue;

namespace Views.Physics.Fragment.SplitProperty.SelectableProperty
{
    public abstract class FragmentPropertyBase<T>
    {
        public abstract T GetPropertyValue(Transform fragmentTransform);
    }

    [System.Serializable]
    public class FragmentVelocity : FragmentPropertyBase<Vector3>
    {
        [SerializeField, Label("速度のタイプ"), AllowNesting]
        private SettingType velocityType_ = SettingType.Fixed;

        [SerializeField, Label("固定速度"), ShowIf("velocityType_", SettingType.Fixed), AllowNesting]
        private FixedVelocity fixedVelocity_ = null;

        [SerializeField, Label("参考点付き速度"), ShowIf("velocityType_", SettingType.RelativeToPosition), AllowNesting]
        private RelativeToPositionVelocity relativeToPositionVelocity_ = null;

        [System.Serializable]
        private enum SettingType
        {
            Fixed,
            RelativeToPosition
        }

        /// <summary>
        /// Any other serialized value of the type falls through to the error log and gives zero
        /// velocity.
        /// </summary>
        public override Vector3 GetPropertyValue(Transform fragmentTransform)
        {
            switch (velocityType_)
            {
                case SettingType.Fixed:
                    return fixedVelocity_.GetPropertyValue(fragmentTransform);

                case SettingType.RelativeToPosition:
                    return relativeToPositionVelocity_.GetPropertyValue(fragmentTransform);
            }

            Debug.LogError($"破片の速度設定エラー: {velocityType_}");
            return Vector3.zero;
        }
    }

    [System.Serializable]
    class RelativeToPositionVelocity : FragmentPropertyBase<Vector3>
    {
        [SerializeField, Label("参考点"), AllowNesting]
        private Transform relativeTransform_ = null;

        [SerializeField, Label("速度値"), AllowNesting]
        private MultiAttributeFloatFactory speedMagnitude_ = null;

        public override Vector3 GetPropertyValue(Transform fragmentTransform)
        {
            // Direction from the reference point to the fragment, times the speed. For example, a
            // fragment at (3,4,0), a reference at the origin and speed 2 give (1.2,1.6,0). A
            // fragment sitting on the reference point gets zero, since Unity normalizes a zero
            // vector to zero.
            return  (fragmentTransform.position - relativeTransform_.position).normalized * speedMagnitude_.Value;
        }
    }

    [System.Serializable]
    class FixedVelocity : FragmentPropertyBase<Vector3>
    {
        [SerializeField, Label("Value"), AllowNesting]
        private Vector3 value_ = default;
        
        /// <summary>
        /// Gives the same vector to every fragment, whatever its position.
        /// </summary>
        public override Vector3 GetPropertyValue(Transform fragmentTransform) => value_;
    }
}
