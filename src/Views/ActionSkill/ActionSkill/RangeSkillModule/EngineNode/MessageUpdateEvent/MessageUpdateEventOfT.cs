/*
 * A small publish-subscribe event over a UniRx Subject. Update pushes a message to the current
 * subscribers right away. Subscribing goes through the IObservable view, which cannot publish.
 */
using System;
using UniRx;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent
{
    public class MessageUpdateEvent<T>
    {
        private Subject<T> subject_ = new();
        private IObservable<T> observable_ => subject_;
        public IDisposable Subscribe(Action<T> action) => observable_.Subscribe(action);
        public void Update(T msg) => subject_.OnNext(msg);
        public void Dispose() => subject_.Dispose();
    }
}
