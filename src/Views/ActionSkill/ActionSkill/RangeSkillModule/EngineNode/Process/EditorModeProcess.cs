/*
 * Wraps a process for editor playback: it reports the wrapped process's id and NeedWait, but
 * Execute never runs it. Instead it steps Phase from Wait to Executing to End over a one-second
 * wait, which drives highlighting.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class EditorModeProcess : INodePathProcess
    {
        public INodePathProcess.ProcessPhase Phase { get; private set; } = INodePathProcess.ProcessPhase.Wait;
        private INodePathProcess sourceProcess_;

        public EditorModeProcess(INodePathProcess sourceProcess)
        {
            sourceProcess_ = sourceProcess;
        }
        
        public int GetId() => sourceProcess_.GetId();
        
        public async UniTask Execute()
        {
            Phase = INodePathProcess.ProcessPhase.Executing;
            // The 1000 ms delay follows scaled time (ignoreTimeScale is false) on the TimeUpdate
            // loop.
            await UniTask.Delay(1000, false, PlayerLoopTiming.TimeUpdate);
            Phase = INodePathProcess.ProcessPhase.End;
        }
        
        public bool NeedWait
        {
            get { return sourceProcess_.NeedWait; }
        }
    }
}
