/*
 * Sends the alarm to non-player figures standing near the trap and to the members of a monster
 * party. The IDs go into a set, so a figure found both ways gets the signal only once.
 */
using System.Linq;
using UnityEngine;
using Game;
using Zenject;
using Quabetro.Middleware;
using System.Collections.Generic;
using Quabetro.MiniMap;

public class AlarmTrap : SimpleAlarmTrap
{
    [Header("アラームが届く範囲[赤色](範囲内のキャラに SignalKey が送信される)")]
    public float AlarmDistance = 7;

    public int GroupId;

    protected override IEnumerable<int> getAlarmTarget_()
    {
        var figures = new HashSet<int>();
        // Only colliders on the push-box layer count, and only those within AlarmDistance of the
        // trap. The red gizmo below draws this same radius.
        var results = Physics.OverlapSphere(transform.position, AlarmDistance, LayerTagPack.PushBoxLayerMask);
        foreach(var col in results)
        {
            if(AppUtil.TryGetFigureByFigureTag(col.gameObject, out var f) && !f.Data.IsPlayer)
            {
                figures.Add(f.FigureId);
            }
        }

        // Party members found by GroupId are added whatever their distance from the trap.
        figures.AddRange(GameMaster.ReadField.GetPartyByGroupId(GroupId, true).Members.Select(x => x.Id));

        return figures;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.1f);
        Gizmos.DrawSphere(transform.position, AlarmDistance);
    }
}
