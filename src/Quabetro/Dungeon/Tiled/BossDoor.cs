/*
 * Boss door that maps with height 1 and chooses its prefab by Length: 6 picks a variant from
 * BossDoors, 8 uses OneWayDoor8m, and any other length throws.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class BossDoor : Door, IMappable, IVariant
	{
		int IMappable.Height => 1;
		int IVariant.Id { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			switch(Length)
			{
			case 6:
				return (Prefab: (this as IVariant).GetOrRandom(palette.BossDoors), Path: null);
			case 8:
				return (Prefab: palette.OneWayDoor8m, Path: null);
			}
			throw new System.Exception(Game.Marker.D("[{0}] {1}m の{2}はありません{3}.\n{4}".F(Name, Length, (TileTypes)Gid, OriginalPosition, this)).Text);
		}
	}
}
