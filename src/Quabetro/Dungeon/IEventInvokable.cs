/*
 * Contract for dungeon objects that can be enabled, disabled and invoked with an optional event
 * name, figure and source, each identified by a serializable file-and-id record.
 */
using System;

namespace Quabetro.Dungeon
{
    public interface IEventInvokable
    {
        SerialInfo Serial { get; set; }
        void InvokeEvent(string eventName = null, IReadOnlyFigure figure = null, object by = null);
        void Disable();
        void Enable();

        [Serializable]
        public record SerialInfo
        {
            public string File;
            public int Id;

            public SerialInfo(string file, int id)
            {
                File = file;
                Id = id;
            }
        }
    }
}
