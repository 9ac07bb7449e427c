/*
 * Draws one child at random using a weight list that runs parallel to the children, through
 * RandomByProbabilityList.GetRandomIndexByProbabilityList. Repeats are allowed, and nothing is
 * remembered between draws. Execution is allowed until a child finishes with Success or Failure.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// いずれかの子タスクをランダムで実行する.
    /// return: 子タスクの実行結果.
    /// </summary>
    [TaskDescription("いずれかの子タスクをランダムで実行する.\nreturn: 子タスクの実行結果.")]
    [TaskIcon("{SkinColor}RandomSelectorIcon.png")]
    [TaskName("子タスク抽選器")]
    public class RandomChildTasksSelector : CompositeBase
    {
        /// <summary>
        /// 子タスクの確率表
        /// </summary>
        [Tooltip("子タスクの確率表(左から順に)")]
        public List<float> ProbabilityList = new List<float>();

        /// <summary>
        /// Reset to Inactive by OnEnd and OnConditionalAbort, so each activation can draw again.
        /// </summary>
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex()
        {
            // A weight list and child list of different lengths throw an exception on every draw,
            // naming the owning object.
            if (ProbabilityList.Count != children.Count)
            {
                throw new Exception($"【子タスクをランダム実行】子タスクと確率表の数は相応しくない。オブジェクト名前 ={this.Owner.name}");
            }

            // 確率リストに基づいて抽選
            var index = RandomByProbabilityList.GetRandomIndexByProbabilityList(ProbabilityList);

            return index;
        }

        public override bool CanExecute()
        {
            // A Running child keeps this node executable. Only a finished result blocks it.
            return (executionStatus != TaskStatus.Success) && (executionStatus != TaskStatus.Failure);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
