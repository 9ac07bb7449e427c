// Stand-in for RSG.Promise's promise interfaces (C-Sharp-Promise), with the Then overloads the game chains.
using System;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
    }

    public interface IPromise<PromisedT>
    {
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);
    }
}
