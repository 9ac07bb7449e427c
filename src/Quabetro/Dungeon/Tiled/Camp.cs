/*
 * Map object for a camp candidate that carries filter values for probability, start point and
 * connection. Its prefab is a variant from palette.Campfire, and AreaId ties it to an area.
 */
using UnityEngine;
using Quabetro.Protocol;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
	public class Camp : Object, IFilterableByProb, IFilter, IFilterableByStartPoint, IAreaId, IPosition, IFilterableByConnection, IParser, IVariant, IRoomGroup
	{
		public bool RemoveIfNearTheStart { get; private set; }
		public int AreaId { get; set; }
		Enums.Direction IFilterableByConnection.Dir { get; set; }
		public int Prob { get; set; }
		int IVariant.Id { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
		{
			return (Prefab: (this as IVariant).TryGetObjectFromList(palette.Campfire), Path: string.Empty);
		}
	}
}
