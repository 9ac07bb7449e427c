using System;

namespace ViewModels.CookingSystem
{
    /// <summary>
    /// The side of the cooking response the UI may watch.
    /// </summary>
    public interface ReadonlyResponse
    {
        IObservable<WaitInputElement> OnWaitElement { get; }
        IObservable<WaitSelectDish> OnWaitDish { get; }
    }
}
