/*
 * Describes a niche structure whose variant prefab comes from palette.Niches. When mapped, it
 * stamps a strip two cells wide onto a layer along its axis.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Niche : Structure, IMappable, IReversible, IVariant
	{
		int IMappable.Height => 0;
		int IVariant.Id { get; set; }
		bool IReversible.IsReverse { get; set; }

		override public (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (((IVariant)this).GetOrRandom(palette.Niches), string.Empty);
		}

		override public Quaternion UnityRotate()
		{
			// Only the NicheLR tile turns an extra 90 degrees, so RotateOffset 180 gives 270;
			// Rotate itself is ignored here.
			return Gid == (int)TileTypes.NicheLR ? Quaternion.Euler(0f, 90 + RotateOffset, 0f) : Quaternion.Euler(0f, RotateOffset, 0f);
		}

		override protected void mapping(Layer target, int height)
		{
			switch (Axis)
			{
				case AxisTypes.Horizontal:
					// The second row lies one cell along +z, or along -z when reversed. The
					// vertical case below uses the opposite default sign, so its second column
					// lies at x - 1.
					var v1 = ((IReversible)this).IsReverse ? -1 : 1;
					for (var i = Start.x; i < End.x; i++)
					{
						for (var j = 0; j < 2; j++)
						{
							var point = new Vector2Int(i, (int)Position.z + j * v1);
							updateLayer(target, point, (int)mappingId_[height]);
						}
					}
					break;

				case AxisTypes.Vertical:
					var v2 = ((IReversible)this).IsReverse ? 1 : -1;
					for (var i = Start.z; i < End.z; i++)
					{
						for (var j = 0; j < 2; j++)
						{
							var point = new Vector2Int((int)Position.x + j * v2, i);
							updateLayer(target, point, (int)mappingId_[height]);
						}
					}
					break;
			}
		}

	}

}
