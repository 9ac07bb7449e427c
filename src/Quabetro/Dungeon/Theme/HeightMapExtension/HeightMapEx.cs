/*
 * Groups an ordered list of tile layers into height-map sets. The first layer, or any layer with
 * HierarchyOffset 0, opens a new HeightMapExData as its master. Each following layer with a
 * positive offset is folded into that open set. Init must run before the two lookups, which search
 * the sets it builds and otherwise hand back a fresh, unregistered HeightMapExData.
 */
using Quabetro.Dungeon.Tiled;
using System.Collections.Generic;

namespace Quabetro.Dungeon.Theme.HeightMapExtension
{
    public class HeightMapEx
    {
        public List<HeightMapExData> HeightMapExDatas = new List<HeightMapExData>();

        public void Init(List<Layer> maps)
        {
            // masterLayer and currentData carry the open set across iterations; a layer with a
            // negative offset matches neither branch and is ignored.
            Layer masterLayer = null;
            HeightMapExData currentData = null;
            foreach (var (item, i) in maps.Indexed())
            {
                // The first layer always becomes a master, even when its own HierarchyOffset is
                // positive.
                if (masterLayer == null)
                {
                    masterLayer = item;
                    currentData = new HeightMapExData(masterLayer);
                    HeightMapExDatas.Add(currentData);
                    continue;
                }
                else
                {
                    if (item.HierarchyOffset == 0)
                    {
                        masterLayer = item;
                        currentData = new HeightMapExData(masterLayer);
                        HeightMapExDatas.Add(currentData);
                        continue;
                    }
                    else if (item.HierarchyOffset > 0)
                    {
                        if (!currentData.HeightMaps.ContainsKey(item))
                        {
                            currentData.HeightMaps.Add(item, new HeightMap(item.Width, item.Depth));
                        }

                        for (var y = 0; y < item.Depth; y++)
                        {
                            for (var x = 0; x < item.Width; x++)
                            {
                                int tileIndex = item.Get(x, y);
                                if (tileIndex > 0)
                                {
                                    // When the layer just before this one in maps shares its
                                    // Hierarchy and holds the same floor tile at this cell, that
                                    // cell is cleared there, so the floor is kept only on the
                                    // raised layer.
                                    if (i > 0 && maps[i - 1].Hierarchy == item.Hierarchy)
                                    {
                                        if (maps[i - 1].Get(x, y) == tileIndex && Tiled.Util.IsFloor(tileIndex))
                                        {
                                            maps[i - 1].Set(x, y, 0, false);
                                        }
                                    }

                                    // Later raised layers overwrite earlier ones: if layers with
                                    // offsets 1 and then 2 both cover a cell, the master height
                                    // map ends with 2 there.
                                    currentData.MasterHeightMap.Set(x, y, (int)item.HierarchyOffset, false);
                                    currentData.HeightMaps[item].Set(x, y, (int)item.HierarchyOffset, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        public HeightMapExData GetLayerHeightMapWithMasterLayer(Layer layer)
        {
            int index = HeightMapExDatas.FindIndex((i) => i.MasterLayer == layer);
            if (index >= 0)
            {
                return HeightMapExDatas[index];
            }

            // The returned set is not added to HeightMapExDatas, so repeated misses each get a new
            // empty set.
            return new HeightMapExData(layer);
        }

        public HeightMapExData GetLayerHeightMap(Layer layer)
        {
            // Also matches masters, since the constructor puts each master into its own
            // HeightMaps.
            int index = HeightMapExDatas.FindIndex((i) => i.HasLayer(layer));
            if (index >= 0)
            {
                return HeightMapExDatas[index];
            }

            return new HeightMapExData(layer);
        }
    }
}
