/*
 * Read-only view of one narrative command: its type plus key, id, value, amount, frame, tags and
 * flag parameters.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public interface IReadOnlyNarrativeCmdCode
    {
        NarrativeCmdCode.Types.Type Type { get; }
        string Key { get; }
        int Id { get; }
        string Val { get; }
        int Amount { get; }
        int Frame { get; }
        List<string> Tags { get; }
        bool Flag { get; }
    }
}
