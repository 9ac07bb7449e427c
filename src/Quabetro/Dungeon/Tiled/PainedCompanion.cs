/*
 * Maps a 1-based variant Id to palette.PainedCompanions, so Id 2 gives element 1; an Id above the
 * count throws.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class PainedCompanion : Object, IVariant, IRoomGroup
	{
		int IVariant.Id { get; set; }
		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			// ユーザビリティ
			if (((IVariant)this).Id > palette.PainedCompanions.Count)
			{
				throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} の傷ついた仲間はありません.\n{this}").Text);
			}

			return (palette.PainedCompanions[((IVariant)this).Id - 1], string.Empty);
		}
	}

}
