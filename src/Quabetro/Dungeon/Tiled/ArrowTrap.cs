/*
 * Map object for an arrow trap. Validate throws for any Rotate outside 0, 90, 180, 270 and 360,
 * and UnityPosition nudges the palette prefab by a small offset that depends on the angle.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class ArrowTrap : Object, IFilterableByConnection, IFilter, IParser, IRoomGroup
	{
		Enums.Direction IFilterableByConnection.Dir { get; set; }

		public override bool Validate(IValidatable.Reference reference = null)
		{
			switch (Rotate)
			{
			case 0:
			case 90:
			case 180:
			case 270:
			case 360:
				break;
			default:
				throw new Exception(Game.Marker.D($"矢の罠は以下のいずれかの回転角でなければなりません（0 or 90 or 180 or 270 or 360）.\n{this}").Text);
			}
			return true;
		}

		public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
		{
			return (palette.ArrowTrap, string.Empty);
		}

		public override Vector3 UnityPosition()
		{
			var basePosition = base.UnityPosition();
			var position = Vector3.zero;
			// Each listed angle adds a 0.2 or 0.3 unit shift. 360 passes validation but, like any
			// unlisted angle, keeps the base position.
			switch (Rotate)
			{
			case 0:
			position.z += 0.2f;
			break;
			case 90:
			position.x -= 0.3f;
			break;
			case 180:
			position.z += 0.3f;
			break;
			case 270:
			position.x -= 0.2f;
			break;
			}
			return basePosition + position;
		}
	}
}
