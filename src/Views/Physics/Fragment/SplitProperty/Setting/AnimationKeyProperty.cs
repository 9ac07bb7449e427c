/*
 * Holds the split settings for one animation key, launch velocity and spin, and turns them into a
 * SetVelocity step followed by a SetAngularVelocity step.
 */
using UnityEngine;

using NaughtyAttributes;

using Views.Physics.Fragment.SplitProperty.SelectableProperty;

namespace Views.Physics.Fragment.SplitProperty.Setting
{
    [System.Serializable]
    public class AnimationKeyProperty : SplitPropertySettingBase
    {
        [SerializeField, Label("Key"), AllowNesting]
        public string Key = null;
        
        [SerializeField, Label("移動速度"), AllowNesting]
        public FragmentVelocity Velocity = new FragmentVelocity();

        [SerializeField, Label("回転速度"), AllowNesting]
        public SplitProperty<Vector3> AngularVelocity = new SplitProperty<Vector3>();
        

        /// <summary>
        /// Velocity is passed as the FragmentVelocity object and read at Execute time. The angular
        /// velocity Vector3 is copied here, so an edit to it needs UpdateProcess to take effect.
        /// </summary>
        protected override ISplitPropertyProcess getProcessCache()
        {
            ISplitPropertyProcess result = null;
            
            SplitPropertySettingUtility.AttachProcess
                (ref result, typeof(SplitPropertyProcessImplement.SetVelocity), Velocity);

            SplitPropertySettingUtility.AttachProcess
                (ref result, typeof(SplitPropertyProcessImplement.SetAngularVelocity), AngularVelocity.Value);

            return result;
        }
    }
}
