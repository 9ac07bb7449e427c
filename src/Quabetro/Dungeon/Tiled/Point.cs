/*
 * Marks a non-solid point object that keeps the base UnityPrefab, which throws.
 */
using System;

namespace Quabetro.Dungeon.Tiled
{
	public class Point : Object
	{
		override public bool IsSubstance { get; protected set; } = false;
	}
}
