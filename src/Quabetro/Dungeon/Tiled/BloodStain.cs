/*
 * Map object for a floor blood stain whose prefab is a variant from palette.BloodStain. An Id
 * larger than the list's count throws, and the message includes the object's text.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class BloodStain : Object, IVariant, IFilterableByConnection, IFilter, IParser, IRoomGroup
	{
		int IVariant.Id { get; set; }
		Enums.Direction IFilterableByConnection.Dir { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// Same rule as for barrels: the Id is treated as 1-based.
			if ((this as IVariant).Id > palette.BloodStain.Count) throw new System.Exception(Game.Marker.D("Id: {0} の血痕はありません.\n{1}".F((this as IVariant).Id, this)).Text);

			return ((this as IVariant).GetOrRandom(palette.BloodStain), string.Empty);
		}
	}
}
