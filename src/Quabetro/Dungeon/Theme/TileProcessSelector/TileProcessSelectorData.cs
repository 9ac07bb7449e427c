/*
 * A plain holder of state for tile process selection, with no logic of its own. Layers and
 * LayerIndex pick the layer in use, and the other fields carry the height map, the chip catalogs
 * and the around-tile data keyed by int.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Theme.HeightMapExtension;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.TileProcessSelector
{
	public class TileProcessSelectorData
	{
		public List<Layer> Layers;
		public HeightMapEx HeightMapEx;
		public int LayerIndex;
		public int ProcessCount;

		public AroundTileDataBase LastAroundTileData;
		
		public string ProcessFlag;

		public Quabetro.Dungeon.Theme.TileData.MapChipCatalogs MapChipCatalogs;
		public int[] CheckMapChips;

		public Dictionary<int, 
			List<Quabetro.Dungeon.Theme.TileData.AroundTileData.AroundTileDataBase>> 
			AllTileAroundTileDatas;
	}
}
