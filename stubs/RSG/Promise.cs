// Stand-in for RSG.Promise (C-Sharp-Promise): the promise interfaces with the Then/Done the game chains, a resolvable Promise, and AsPromise for a yield instruction.
using System;
using UnityEngine;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        void Done(Action onResolved);
    }

    public interface IPromise<PromisedT>
    {
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);
    }

    public class Promise : IPromise
    {
        bool m_Resolved;
        Action m_OnResolved;

        public void Resolve()
        {
            if (m_Resolved) return;
            m_Resolved = true;
            var handlers = m_OnResolved;
            m_OnResolved = null;
            handlers?.Invoke();
        }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            Done(() => { onResolved(); next.Resolve(); });
            return next;
        }

        public void Done(Action onResolved)
        {
            if (m_Resolved) onResolved();
            else m_OnResolved += onResolved;
        }
    }

    public static class YieldInstructionPromiseExtensions
    {
        /// <summary>Resolves on the first Update frame at which the instruction no longer keeps waiting.</summary>
        public static IPromise AsPromise(this CustomYieldInstruction instruction)
        {
            var promise = new Promise();
            IDisposable tick = null;
            tick = EngineLoop.Subscribe(EnginePhase.Update, () =>
            {
                if (instruction.keepWaiting) return;
                tick.Dispose();
                promise.Resolve();
            });
            return promise;
        }
    }
}
