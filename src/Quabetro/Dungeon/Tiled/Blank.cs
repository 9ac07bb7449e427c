/*
 * Door variant with no substance that maps its cells as plain floor: the mapping id list gets
 * FloorA once, and updateLayer writes the value straight to the layer.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
	public class Blank : Door
	{
		protected override void createMappingId()
		{
			if (mappingId_.Count != 0) return;
			mappingId_.Add(TileTypes.FloorA);
		}

		protected override void updateLayer(Layer target, Vector2Int p, int value)
		{
			target.Set(p.x, p.y, value);
		}

		public override bool IsSubstance { get; protected set; } = false;
	}
}
