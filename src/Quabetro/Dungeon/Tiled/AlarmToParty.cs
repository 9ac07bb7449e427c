/*
 * Map object for a party alarm trap: its prefab comes from the palette, and Setup hands the
 * spawned PartyAlarmTrap its party id plus one.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class AlarmToParty : Object, ISize
	{
		public int Size { get; set; }
		public int PartyId;

		public override void Setup(GameObject g)
		{
			var alarmTrap = g.GetComponent<PartyAlarmTrap>();
			alarmTrap.GropuId = PartyId + 1;
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			return (Prefab: palette.AlarmToParty, Path: null);
		}
	}
}
