/*
 * Picks a child branch from ExternalBehaviors, whose entry index is the child index and whose
 * empty entry marks the default branch. CompareType decides the key. BaseOnTarget looks at the
 * current target's CustomParamId and boss flag, while BaseOnBehaviorType uses the blackboard
 * BehaviorType passed through setString. onAwake turns null entries into empty strings so that the
 * default lookup finds them.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ターゲットによって思考様式を変更する。
    /// </summary>
    [TaskDescription("ターゲットによって思考様式を変更する。\n[ExternalBehaviors]\nプリセットオプションのオプションが空です\nターゲットがあり、ターゲットがBossの場合のプリセットオプション\n後に追加されるのは FigureTemlate の CutomId を判断根拠として選択される。")]
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/BasicBehaviorSelector.png")]
    [TaskName("思考様式選択器")] //Nodeの表示名
    public class BasicBehaviorCompareSelector : StringCompareSelector
    {
        public enum CompareTypes
        {
            BaseOnTarget,
            BaseOnBehaviorType,
        }
        
        public CompareTypes CompareType = CompareTypes.BaseOnTarget;
        
        public List<string> ExternalBehaviors = new List<string>() { "", "Boss", "RedDragon" };
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        protected override void onAwake()
        {
            for (int i = 0; i < ExternalBehaviors.Count; i++)
            {
                var behaviorType = ExternalBehaviors[i];
                
                if (behaviorType.IsNullOrEmpty())
                {
                    // IndexOf(string.Empty) later depends on this, because a null entry would not
                    // equal the empty string.
                    ExternalBehaviors[i] = string.Empty;
                }
            }
        }
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnStart()
        {
            // An empty list logs an error and skips setString for this start.
            if (ExternalBehaviors.IsZero())
            {
                Logger.LogError($"[{Owner.name}: 思考様式が何も配置していなかった、追加してください。 " + figureAi_.BlackBoard.BehaviorType, nameof(ActionInstructionSelector));
                return;
            }
            
            setString(figureAi_.BlackBoard.BehaviorType);
        }

        protected override int getIndex(string current)
        {
            switch (CompareType)
            {
                case CompareTypes.BaseOnTarget:
                    // This mode ignores the string passed in and decides from the target alone.
                    return baseOnTarget();
                case CompareTypes.BaseOnBehaviorType:
                    return  baseOnBehaviorType(current);
            }
            
            // Reached only for a CompareType value outside the two named cases.
            return ExternalBehaviors.IndexOf(string.Empty);
        }

        /// <summary>
        /// With the default list "", "Boss", "RedDragon": no target gives 0; a target whose
        /// CustomParamId is RedDragon gives 2 even if it is a boss; any other boss gives 1; any
        /// other target gives 0.
        /// </summary>
        private int baseOnTarget()
        {
            if (!figureData_.IsTargeting)
            {
                // If no empty entry exists, IndexOf returns -1 here and in the other fallbacks.
                return ExternalBehaviors.IndexOf(string.Empty);
            }
            
            if (ExternalBehaviors.Contains(figureData_.TargetFigure.Template.CustomParamId))
            {
                return ExternalBehaviors.IndexOf(figureData_.TargetFigure.Template.CustomParamId);
            }
            
            if (figureData_.TargetFigure.IsBoss &&  ExternalBehaviors.Contains("Boss"))
            {
                return ExternalBehaviors.IndexOf("Boss");
            }
            
            return ExternalBehaviors.IndexOf(string.Empty);
        }

        private int baseOnBehaviorType(string current)
        {
            if (current.IsNullOrEmpty() || !ExternalBehaviors.Contains(current))
            {
                return ExternalBehaviors.IndexOf(string.Empty);;
            }

            return ExternalBehaviors.IndexOf(current);
        }
    }
}
