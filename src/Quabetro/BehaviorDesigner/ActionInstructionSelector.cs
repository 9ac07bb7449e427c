/*
 * Selects a child branch by the current tactic name held in the blackboard's Tactics, where each
 * entry of Commands maps to the child at the same index. onAwake normalizes the command names and
 * registers the list with Tactics. OnStart then hands Tactics.Current to StringCompareSelector,
 * which asks getIndex for the branch.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.Ai;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 作戦によって動作を分ける。
    /// </summary>
    [TaskDescription("選ばれた作戦に応じて、実行する子タスクを変える.")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/StrategySelector.png")]
    [TaskName("作戦選択器")] //Nodeの表示名
    public class ActionInstructionSelector : StringCompareSelector
    {
        /// <summary>
        /// 作戦内容
        /// </summary>
        public List<Ai.Command> Commands;
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        protected override void onAwake()
        {
            for (int i = 0; i < Commands.Count; i++)
            {
                Ai.Command command = Commands[i];
                
                if (command.Name.IsNullOrEmpty())
                {
                    command.Name = string.Empty;
                }
                else
                {
                    // Names are lower-cased before registration; OnStart and getIndex compare with
                    // Equals, which is case-sensitive, so Tactics.Current must use the same
                    // lower-case form to match.
                    command.Name = command.Name.ToLower();
                }
            }

            figureAi_.BlackBoard.Tactics.RegisterCommand(Commands);
        }
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart()
        {
            // An unknown tactic is logged and setString is not called for this start.
            if (!Commands.Exists(v => v.Name.Equals(figureAi_.BlackBoard.Tactics.Current)))
            {
                Logger.LogWarning($"[{Owner.name}: 無効な作戦: {figureAi_.BlackBoard.Tactics.Current}", nameof(ActionInstructionSelector));
                return;
            }
            
            setString(figureAi_.BlackBoard.Tactics.Current);
        }
        
        protected override int getIndex(string current)
        {        
            var command = Commands.Find(v => v.Name.Equals(current));
            // With duplicate names the first entry wins, since Find returns the first match.
            return Commands.IndexOf(command);
        }
    }
}
