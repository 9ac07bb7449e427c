/*
 * Holds the per-tile check settings. DataInit puts the tile's own TileType into TypesForProcess
 * without duplicates, so calling it repeatedly leaves the list unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class ThemeCheckData : ThemeCheckDataBase
    {
        [Header("TMX Idのタイプ")]
        public TileTypes TileType;
        
        public virtual void DataInit()
        {
            this.TypesForProcess = this.TypesForProcess.Concat(new TileTypes[]
            {
                this.TileType
            }).Distinct().ToList<TileTypes>();
        }

        [Header("一緒に判定して欲しいタイプ")]
        public List<TileTypes> TypesForProcess = null;

    }
}
