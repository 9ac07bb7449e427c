/*
 * Carries the view model's wait requests to the UI as two observable streams, one asking for an
 * element and one asking for a dish.
 */
using System;
using UniRx;

namespace ViewModels.CookingSystem
{
    public class CookingSystemResponse : ReadonlyResponse
    {
        public IObservable<WaitInputElement>                   OnWaitElement => WaitElementMsg.Observable;
        public IObservable<WaitSelectDish>                     OnWaitDish    => WaitDishMsg.Observable;
        public CookingMsgBase<WaitInputElement> WaitElementMsg = new ();
        public CookingMsgBase<WaitSelectDish>   WaitDishMsg    = new ();
    }

    public class CookingMsgBase<T>
    {
        public IObservable<T> Observable => subject_;
        /// <summary>
        /// A plain Subject keeps no history, so only subscribers attached before Send receive a
        /// message.
        /// </summary>
        readonly Subject<T> subject_ = new Subject<T>();

        public void Send(T msg)
        {
            subject_.OnNext(msg);
        }
    }
}
