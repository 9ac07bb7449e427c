/*
 * Holds one master layer with two kinds of height map of its size: a combined MasterHeightMap, and
 * a per-layer map for each layer in the set, the master included.
 */
using Quabetro.Dungeon.Tiled;
using System.Collections.Generic;

namespace Quabetro.Dungeon.Theme.HeightMapExtension
{
    public class HeightMapExData
    {
        public Layer MasterLayer;
        public HeightMap MasterHeightMap;
        public Dictionary<Layer, HeightMap> HeightMaps = new Dictionary<Layer, HeightMap>();

        public HeightMapExData(Layer l)
        {
            MasterLayer = l;
            HeightMaps.Add(l, new HeightMap(l.Width, l.Depth));
            MasterHeightMap = new HeightMap(l.Width, l.Depth);
        }

        public bool HasLayer(Layer layer)
        {
            if (HeightMaps.ContainsKey(layer))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The master layer resolves to the combined MasterHeightMap rather than its own entry in
        /// HeightMaps; layers outside the set give null.
        /// </summary>
        public HeightMap GetHeightMap(Layer layer)
        {
            if (MasterLayer == layer)
            {
                return MasterHeightMap;
            }
            else if (HeightMaps.ContainsKey(layer))
            {
                return HeightMaps[layer];
            }

            return null;
        }
    }
}
