/*
 * Concrete chain steps, each setting one Rigidbody property from the value it was built with:
 * angular drag, angular velocity, drag, mass or velocity. SplitPropertySettingUtility creates them
 * through their one-argument constructors, so each constructor's parameter type must match the
 * value the setting passes.
 */
using UnityEngine;

using Views.Physics.Fragment.SplitProperty.SelectableProperty;

namespace Views.Physics.Fragment.SplitProperty.SplitPropertyProcessImplement
{
    public class SetAngularDrag : SplitPropertyProcessBase<float>
    {
        public SetAngularDrag(float info) : base(info)
        {
        }

        /// <summary>
        /// Clone in every step here copies only the value, so the copy starts with no next step.
        /// </summary>
        public override ISplitPropertyProcess Clone()
        {
            return new SetAngularDrag(info_);
        }

        protected override void processImplement(Rigidbody rigidbody)
        {
            rigidbody.angularDrag = info_;
        }
    }
    
    public class SetAngularVelocity : SplitPropertyProcessBase<Vector3>
    {
        public SetAngularVelocity(Vector3 info) : base(info)
        {
        }

        public override ISplitPropertyProcess Clone()
        {
            return new SetAngularVelocity(info_);
        }

        protected override void processImplement(Rigidbody rigidbody)
        {
            rigidbody.angularVelocity = info_;
        }
    }
    
    public class SetDrag : SplitPropertyProcessBase<float>
    {
        public SetDrag(float info) : base(info)
        {
        }

        public override ISplitPropertyProcess Clone()
        {
            return new SetDrag(info_);
        }

        protected override void processImplement(Rigidbody rigidbody)
        {
            rigidbody.drag = info_;
        }
    }
    
    public class SetMass : SplitPropertyProcessBase<float>
    {
        public SetMass(float info) : base(info)
        {
        }
        
        public override ISplitPropertyProcess Clone()
        {
            return new SetMass(info_);
        }

        protected override void processImplement(Rigidbody rigidbody)
        {
            rigidbody.mass = info_;
        }
    }

    public class SetVelocity : SplitPropertyProcessBase<FragmentVelocity>
    {
        public SetVelocity(FragmentVelocity info) : base(info)
        {
        }

        public override ISplitPropertyProcess Clone()
        {
            return new SetVelocity(info_);
        }

        protected override void processImplement(Rigidbody rigidbody)
        {
            // Computed for each fragment from its own Transform, so a reference-point setting
            // gives each fragment its own direction.
            rigidbody.velocity = info_.GetPropertyValue(rigidbody.transform);
        }
    }
}
