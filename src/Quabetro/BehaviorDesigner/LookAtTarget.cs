/*
 * Stays Running until the figure's rotation is unchanged between two updates, taken as having
 * turned toward the target; without a valid target it warns and succeeds at once.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ターゲット方向むけるアクション.
    /// </summary>
    [TaskDescription("攻撃対象を正面に捉える." +
                     "Success: 正面に捉えた.\n"
    )]
    [TaskName("攻撃対象のほうを向く")]
    public class LookAtTarget : ActionBase
    {
        private Quaternion prevRotate_;

        public override void OnStart()
        {
            base.OnStart();
            // The reset default quaternion matches no real rotation, so the first update returns
            // Running.
            prevRotate_ = default(Quaternion);
        }
        
        public override TaskStatus OnUpdate()
        {
            if (!figureData_.TargetFigureId.Valid)
            {
                Logger.LogWarning($"[{Owner.name}]target not found. [{GetType().Name}]", null);
                return TaskStatus.Success;
            }

            if (prevRotate_ == transform.rotation)
            {
                return TaskStatus.Success;
            }

            prevRotate_ = transform.rotation; 
            return TaskStatus.Running;
        }
    }
}
