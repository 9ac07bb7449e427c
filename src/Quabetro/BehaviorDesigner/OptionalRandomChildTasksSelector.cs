/*
 * Draws a child at random from per-child weights. Each weight can be marked so that the child
 * cannot be drawn twice in a row. The weights go to
 * RandomByProbabilityList.GetRandomIndexByProbabilityList. lastIndex_ carries the previous pick
 * across activations, so the no-repeat rule also applies between separate runs of this node.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// いずれかの子タスクをランダムで実行する.
    /// return: 子タスクの実行結果.
    /// </summary>
    [TaskDescription("いずれかの子タスクをランダムで実行する.\nreturn: 子タスクの実行結果.")]
    [TaskIcon("{SkinColor}RandomSelectorIcon.png")]
    [TaskName("子タスク抽選器pro")]
    public class OptionalRandomChildTasksSelector : CompositeBase
    {
        /// <summary>
        /// One entry per child, in the same order as the children: a draw weight and whether the
        /// same child may be drawn again right after itself.
        /// </summary>
        public class OptionalData
        {
            public float Probability;
            public bool CanRepeatSelect = true;
        }

        /// <summary>
        /// 子タスクの確率表
        /// </summary>
        [Header("子タスクの確率表(左から順に)")]
        public List<OptionalData> OptionList = new List<OptionalData>();

        /// <summary>
        /// -1 means nothing has been drawn yet. OnEnd does not reset it, so it persists between
        /// activations.
        /// </summary>
        private int lastIndex_ = -1;
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex()
        {
            // Checked on every draw, so a mismatch between the table and the children fails at
            // runtime rather than skipping a child.
            if (OptionList.Count != children.Count)
            {
                throw new Exception($"【子タスクをランダム実行】子タスクと確率表の数は相応しくない。オブジェクト名前 ={this.Owner.name}");
            }

            //重複決定のための場合分け
            var length = lastIndex_ != -1 && OptionList[lastIndex_].CanRepeatSelect == false && OptionList.Count > 1;
            // With weights [1, 1, 2], a previous pick of 2 and CanRepeatSelect false on entry 2,
            // the list passed on is [1, 1, 0]. When only one option exists, it is never zeroed
            // out.
            int index = 0;

            if (length)
            {
                List<float> result = new List<float>();

                for (int i = 0; i < OptionList.Count; i++)
                {
                    // 前回選ばれたインデックスの確率を0にする
                    float value = i == lastIndex_ ? 0 : OptionList[i].Probability;
                    result.Add(value);
                }

                // 確率リストに基づいて抽選
                index = RandomByProbabilityList.GetRandomIndexByProbabilityList(result);
            }
            else
            {
                // 確率リストに基づいて抽選
                index = RandomByProbabilityList.GetRandomIndexByProbabilityList(OptionList.Select(x => x.Probability).ToList());
            }

            //結果的にindexを出す（重複許可と重複不許可の場合）
            lastIndex_ = index;

            return index;
        }

        public override bool CanExecute()
        {
            // Unlike the other selectors, this allows execution while a child is still Running.
            // Only Success or Failure stops it until OnEnd or an abort resets the status.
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
