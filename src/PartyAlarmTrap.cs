/*
 * An alarm trap whose targets are the members of the party with GropuId. They are looked up when
 * the player triggers the trap, not taken from the inspector list.
 */
using UnityEngine;
using System.Linq;
using Zenject;
using Game;
using Quabetro.Middleware;
using Quabetro.Protocol;
using Quabetro.Dungeon.Tiled;
using Quabetro.EventInvoker;
using UnityEngine.Assertions;

public class PartyAlarmTrap : SimpleAlarmTrap
{
    [Header("モンスターグループID")]
    public int GropuId = 0;

    protected override System.Collections.Generic.IEnumerable<int> getAlarmTarget_()
    {
        return GameMaster.ReadField.GetPartyByGroupId(GropuId, true).Members.Select(x => x.Id).ToList();
    }
}
