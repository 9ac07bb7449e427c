/*
 * Map object for a cabinet whose prefab is a variant picked from palette.Cabinets by its Id.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Cabinet : Object, IVariant, Theme.ObjectData.IThemeMaker
	{
		int IVariant.Id { get; set; }

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (Prefab: (this as IVariant).GetOrRandom(palette.Cabinets), Path: string.Empty);
		}
	}
}
