/*
 * Defines what NodePath needs from each process: an awaitable Execute, a NeedWait flag that
 * decides whether the path awaits it, and a Phase. ToHightlignt is true once execution has started
 * and stays true after it ends.
 */
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public interface INodePathProcess:IDistinguishableElement
    {
        public enum ProcessPhase
        {
            Wait,
            Executing,
            End 
        }
        bool ToHightlignt
        {
            
            get
            {
                return Phase == ProcessPhase.Executing || Phase == ProcessPhase.End;
            }
        }
        
        UniTask Execute();
        
        bool NeedWait
        {
            get;
        }

        ProcessPhase Phase
        {
            get;
        }
        
    }
}
