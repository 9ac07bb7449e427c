/*
 * Chooses a child branch by the string read from the shared variable Value, matching it against
 * Actions, where each entry's index is the child index.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// textをアクションにしたSelector
    /// </summary>
    [TaskDescription("設定された文字列によって動作を変える.")]
    public class ActionSelector : StringCompareSelector
    {
        /// <summary>
        /// アクションリスト
        /// </summary>
        public List<string> Actions;
        
        /// <summary>
        /// アクション
        /// </summary>
        public SharedString Value;

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart() => setString((string)Value.GetValue());

        //-------------------------------------------------
        //
        //-------------------------------------------------
        protected override int getIndex(string current)
        {
            if (!Actions.Contains(current))
            {
                // Any value not listed in Actions stops with an exception naming the owner, this
                // task and the value.
                throw new Exception("[" + Owner.name + "][" + FriendlyName + "] 未定義の Action: " + current);
            }

            // Duplicate entries resolve to the first index.
            return Actions.IndexOf(current);
        }
    }
}
