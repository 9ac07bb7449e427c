/*
 * Does nothing and returns the ReturnStatus chosen in the inspector on every update, so a branch
 * can be given a fixed result.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 動作は何もせず、指定したステータスを返す.
    /// </summary>
    [TaskDescription("")]
    [TaskName("空タスク")]
    public class Empty : ActionBase
    {
        public TaskStatus ReturnStatus ;
        public override TaskStatus OnUpdate()
        {
            return ReturnStatus;
        }
    }
}
