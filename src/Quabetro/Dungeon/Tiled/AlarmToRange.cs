/*
 * Map object for a range alarm trap whose prefab is loaded from an addressable path. Setup copies
 * Range and GroupId into the spawned AlarmTrap, so SetGroupId has to run before Setup or the trap
 * gets group 0.
 */
using Quabetro.Dungeon.Theme.ObjectData;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class AlarmToRange : Object, ISize, IOwner, ILinkable, IParser
	{
		public int Size { get; set; }
		public int Range;
		int GroupId = 0;

		public HashSet<int> Members { get; set; } = new HashSet<int>();
		public HashSet<IObject> References { get; set; } = new HashSet<IObject>();

		public override void Setup(GameObject g)
		{
			var alarmTrap = g.GetComponent<AlarmTrap>();
			alarmTrap.AlarmDistance = Range;
			alarmTrap.GroupId = GroupId;
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			return (Prefab: null, Path: "Map/Object/002_AlarmTrap");
		}

		/// <summary>
		/// グループIDを設定する
		/// </summary>
		public void SetGroupId(int groupId)
		{
			// A linked CharacterGroup's id takes priority; otherwise groupId is pushed into the
			// linked Figures. Example: groupId 3 with no group gives the Figures 3 and the trap 4,
			// while a group with GroupId 5 gives the trap 6 and ignores groupId.
			if (References.Valid())
			{
				var guard = References.FirstOrDefault(v => v is CharacterGroup);
				if (guard != null)
				{
					GroupId = (guard as CharacterGroup).GroupId + 1;
				}
				else
				{
					foreach (var guardian in References.Where(v => v is Figure).Select(v => v as IGroupElement)) guardian.SetGroupId(groupId);
					GroupId = groupId + 1;
				}
			}
		}
	}
}
