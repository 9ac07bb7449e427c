/*
 * Places a pedestal prefab chosen from palette.Pedestals by variant Id. Apply scales it to the
 * Tiled footprint, using HeightScale as the Unity y scale in the same way as LocalVolume.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Pedestal : Object, IScalable, IVariant, ISingleGroup
	{
		int IVariant.Id { get; set; }
		public float HeightScale { get; private set; }

		public int SingleGroupId { get; set; }
		public bool IsNeedUnlockCallingByPlayer { get; set; }
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this).GetOrRandom(palette.Pedestals), string.Empty);
		}
		void IScalable.Apply(GameObject g)
		{
			var lossyScale = new Vector3(Scale.x, HeightScale, Scale.y);
			g.transform.localScale = lossyScale;
		}
	}

}
