/*
 * Map object for a blood stain drawn along a wall line. It can rotate, and UnityPosition shifts
 * the chosen palette variant off the line by an amount that grows with Length.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{

	public class BloodStainOnWall : Line, IVariant, IFilterableByConnection, IFilter, IParser, IRoomGroup
	{
		int IVariant.Id { get; set; }
		Enums.Direction IFilterableByConnection.Dir { get; set; }
		public override bool CanRotate { get; set; } = true;

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return ((this as IVariant).GetOrRandom(palette.BloodStainOnWall), string.Empty);
		}

		public override Vector3 UnityPosition()
		{
			var basePosition = base.UnityPosition();
			var position = Vector3.zero;
			// Example with Length 8: 0 degrees adds x 2.5, 90 adds z -3, 180 adds (-3, 0, -0.5),
			// and 270 adds (-0.5, 0, 2.5). Any other angle throws.
			switch (Rotate)
			{
			case 0:
				position = new Vector3(Length  / 4 + 0.5f, 0, 0);   // length 0 => half: 0.5d 
				break;
			case 90:
				position = new Vector3(0, 0, -(Length / 4 + 1));	// blood texture half: 0.5
				break;
			case 180:
				position = new Vector3(-(Length / 4 + 1), 0, -0.5f);
				break;
			case 270:
				position = new Vector3(-0.5f, 0, Length / 4 + 0.5f);
				break;
			default:
				throw new NotImplementedException();
			}
			return basePosition + position;
		}
	}
}
