/*
 * An area with a center position that notifies a given handler when something enters, exits or
 * stays.
 */
using UnityEngine;

namespace Quabetro.EventInvoker
{
    public interface IAreaEventInvoker
    {
        Vector3 CenterPosition { get; }

        void DoEnter(IAreaEventHandler eventHandler);

        void DoExit(IAreaEventHandler eventHandler);

        void DoStay(IAreaEventHandler eventHandler);
    }
}
