/*
 * Describes a pot placement whose prefab comes from TryGetRandomObject over palette.Pot. It
 * carries a connection direction, a probability and item lot values.
 */
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Protocol;

namespace Quabetro.Dungeon.Tiled
{
	public class Pot : Object, IFilterableByProb, IVariant, IFilterableByConnection, IParser, IDispenser, IItemLot, IRoomGroup, IThemeMaker
	{
		// -- IVariant
		int IVariant.Id { get; set; }

		// -- IFilterableByConnection
		Direction IFilterableByConnection.Dir { get; set; }

		// -- IFilterableByProb
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this)?.TryGetRandomObject(palette.Pot), string.Empty);
		}

		// -- Setter
		public int Prob { get; set; }
		/// <summary>
		/// IItemLot.Prob has its own storage apart from the public Prob above, so setting one does
		/// not change the other.
		/// </summary>
		int IItemLot.Prob { get; set; }
		int IItemLot.Lottery { get; set; }
		int IItemLot.Fixed { get; set; }
	}
}
