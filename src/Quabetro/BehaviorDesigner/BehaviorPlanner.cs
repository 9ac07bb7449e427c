/*
 * Cycles the AI through a fixed sequence of tactics, one per update. Plans is expanded into a
 * stack in which each tactic appears LoopCount times. Each OnUpdate pops one name and passes it to
 * UpdateTactics, and the stack is refilled from Plans when it runs empty.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 作戦優先順にAIの作戦を切り替える。
    /// 作戦「None」は、作戦なしを表す。
    /// </summary>
    [TaskDescription("決まった順に行動させる. \nSuccess: 常に.\n")]
    [TaskName("行動決定")] //Nodeの表示名
    public class BehaviorPlanner : ActionBase
    {
        [Tooltip("行動リスト")]
        public List<Plan> Plans;
        private readonly Stack<string> Plan_ = new Stack<string>();

        //-------------------------------------------------
        //
        //-------------------------------------------------
        protected override void onAwake()
        {
            // Reversing first makes the stack pop in list order: Plans [A x2, B x1] becomes [B,
            // A], which pushes B, A, A and pops A, A, B. Plans stays reversed afterwards.
            Plans.Reverse();
            
            fillPlan();
        }

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override TaskStatus OnUpdate()
        {
            if (Plan_.Count == 0)
            {
                fillPlan();
            }

            // Needs at least one plan with a positive LoopCount; otherwise the refill pushes
            // nothing and Pop throws InvalidOperationException.
            figureAi_.UpdateTactics(Plan_.Pop());
            
            return TaskStatus.Success;
        }
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        private void fillPlan()
        {
            foreach (var plan in Plans)
            {
                for (int i = 0; i < plan.LoopCount; i++)
                {
                    Plan_.Push(plan.Tactics);
                }
            }
        }
    }

    /// <summary>
    /// 作戦とループ回数
    /// </summary>
    [Serializable]
    public class Plan
    {
        /// <summary>
        /// 作戦名称
        /// </summary>
        public string Tactics;
        
        /// <summary>
        /// ループ回数
        /// </summary>
        public int LoopCount;
    }
}
