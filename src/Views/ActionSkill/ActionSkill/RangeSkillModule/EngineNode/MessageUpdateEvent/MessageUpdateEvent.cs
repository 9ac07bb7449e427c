/*
 * A payload-free event that wraps the generic version with Unit. Subscribe adapts parameterless
 * actions, so subscribers only learn that Update was called.
 */
using System;
using UniRx;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent
{
    public class MessageUpdateEvent
    {
        private MessageUpdateEvent<Unit> event_ = new();
        public IDisposable Subscribe(Action action) => event_.Subscribe(_ => action());
        public void Update() => event_.Update(new Unit());
        public void Dispose() => event_.Dispose();
    }
}
