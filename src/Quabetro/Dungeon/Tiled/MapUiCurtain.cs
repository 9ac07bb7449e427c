/*
 * Marks a map section object that is not solid and rejects fractional positions.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class MapUiCurtain : Object, ISection
	{
		override public bool IsSubstance { get; protected set; } = false;
		override public bool CanFloating { get; set; } = false;
	}

}
