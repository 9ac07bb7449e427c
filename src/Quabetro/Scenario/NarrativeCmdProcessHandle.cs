/*
 * Callback type that receives one narrative command code and returns nothing.
 */
using Game;

namespace Quabetro.Scenario
{
    public delegate void NarrativeCmdProcessHandle(NarrativeCmdCode cmd);
}
