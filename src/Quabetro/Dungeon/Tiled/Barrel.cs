/*
 * Map object for a barrel that carries item-lot values and a connection direction. Its prefab is a
 * variant picked from palette.Barrels.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Barrel : Object, IVariant, IFilterableByConnection, IFilter, IParser, IDispenser, Protocol.IItemLot, IRoomGroup, Theme.ObjectData.IThemeMaker
	{
		int IVariant.Id { get; set; }
		Enums.Direction IFilterableByConnection.Dir { get; set; }
		int Protocol.IItemLot.Prob { get; set; }
		int Protocol.IItemLot.Lottery { get; set; }
		int Protocol.IItemLot.Fixed { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// Id equal to Count still passes this check; the Id is 1-based.
			if ((this as IVariant).Id > palette.Barrels.Count) throw new System.Exception(Game.Marker.D("Id: {0} のタルはありません.\n{1}".F((this as IVariant).Id, this)).Text);

			// The Id check runs first, so an out-of-range barrel reports its Id and the object's
			// own text in the exception.
			return ((this as IVariant).GetOrRandom(palette.Barrels), string.Empty);
		}
	}
}
