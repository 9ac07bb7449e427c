/*
 * Chooses a tile-processing selector from a tile's catalog category and drives its data writer
 * across the height layers. Each selector wraps a TileWriterBase made from the process flag.
 * Process builds a TileWriterData for one layer, runs Check, and then always runs WriteData. The
 * wall selector moves upward layer by layer for as long as Check succeeds, increasing ProcessCount
 * on the shared data for each successful step.
 */
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData;
using Quabetro.Dungeon.Theme.TileData.DataTileWriter;

namespace Quabetro.Dungeon.Theme.TileProcessSelector
{
    /// <summary>
    /// 指定したタイル処理するためのベースクラス
    /// </summary>
    public abstract class TileProcessSelectorBase
    {
        /// <summary>
        /// The default -1 is passed to the writer unchanged; wall, edge and handrail selectors
        /// override it.
        /// </summary>
        public virtual int WriteTileValue => -1;
        public TileWriterBase DataTileWriter { get; protected set; }

        /// <summary>
        /// processFlag is not used here; subclasses pass it to the writer factory.
        /// </summary>
        public TileProcessSelectorBase(string processFlag)
        {
        }

        /// <summary>
        /// A selector without a writer does nothing; otherwise only the tile's own layer is
        /// processed, with direction 0.
        /// </summary>
        public virtual void Process(TileProcessSelectorData data)
        {
            if(DataTileWriter == null)
                return;

            //指定したタイルの四方向で既に一番低いタイルならチェックする必要がない
            data.LastAroundTileData.RotationCheck();

            layerProcess(data, data.LayerIndex, 0);
        }

        public virtual List<UsedTileData> GetUsedTiles()
        {
            // Returns a new empty list when there is no writer or no used tile, and otherwise the
            // writer's own list.
            if (DataTileWriter == null || DataTileWriter.UsedTiles.IsEmpty())
                return new List<UsedTileData>();

            return DataTileWriter.UsedTiles;
        }

        protected virtual bool layerProcess(TileProcessSelectorData data, int layerIndex, int checkDirection)
        {
            // The height map is taken from the target layer's entry in HeightMapEx, so layerIndex
            // must be a valid index into Layers.
            var nextData = new TileWriterData()
            {
                WriteTileValue = this.WriteTileValue,
                NextLayerIndex = layerIndex,
                NextLayer = data.Layers[layerIndex],
                NextHeightMap = data.HeightMapEx.GetLayerHeightMap(data.Layers[layerIndex]).MasterHeightMap,
                LastAroundTileData = data.LastAroundTileData,
                MapChipCatalogs = data.MapChipCatalogs,
                CheckMapChips = data.CheckMapChips,
                CheckDirection = checkDirection,
                AllTileAroundTileDatas = data.AllTileAroundTileDatas,
                ProcessCount = data.ProcessCount
            };

            //Checkの返り値が有効の場合は次の処理に移る
            var result = DataTileWriter.Check(nextData);

            // Writing happens whether or not Check succeeded; the result only decides whether the
            // layer walk goes on.
            DataTileWriter.WriteData();

            return result == true ? true : false;
        }


        /// <summary>
        /// Recursive climb: it stops after the last layer or at the first failed Check. Example:
        /// starting at layer 2 of 5, it checks layers 2, 3 and 4 with directions 0, 1 and 1.
        /// </summary>
        protected void goNextUpLayerAndProcess(TileProcessSelectorData data, int layerIndex, int checkDirection = 0)
        {
            if (layerIndex >= data.Layers.Count)
                return;
            if (layerProcess(data, layerIndex, checkDirection))
            {
                data.ProcessCount++;
                goNextUpLayerAndProcess(data, layerIndex + 1, 1);
            }
        }

        /// <summary>
        /// Mirror of the upward walk: it goes toward layer 0 with direction -1 and stops below 0 or
        /// at the first failed Check.
        /// </summary>
        protected void goNextDownLayerAndProcess(TileProcessSelectorData data, int layerIndex, int checkDirection = 0)
        {
            if (layerIndex < 0)
                return;
            if (layerProcess(data, layerIndex, checkDirection))
            {
                data.ProcessCount++;
                goNextDownLayerAndProcess(data, layerIndex - 1, -1);
            }
        }
    }

    /// <summary>
    /// Floorタイルを処理するクラス
    /// </summary>
    internal sealed class FloorTileProcessSelector : TileProcessSelectorBase
    {
        public FloorTileProcessSelector(string processFlag) : base(processFlag)
        {
            this.DataTileWriter = DataTileWriterFactory.WalkableProcessCreate(processFlag);
        }
    }

    /// <summary>
    /// Wallタイルを処理するクラス
    /// </summary>
    internal sealed class WallTileProcessSelector : TileProcessSelectorBase
    {
        public override int WriteTileValue => 402;
        public WallTileProcessSelector(string processFlag) : base(processFlag)
        {
            this.DataTileWriter = DataTileWriterFactory.WallTypeProcessCreate(processFlag);
        }
        
        /// <summary>
        /// Wallの四方向は構造物を合わせて処理する
        /// </summary>
        /// <param name="data"></param>
        public override void Process(TileProcessSelectorData data)
        {
            if(DataTileWriter == null)
                return;

            // Structure and corridor-grid tiles are skipped before RotationCheck runs, so they are
            // neither rotated nor written.
            var currentTileType = data.LastAroundTileData.CenterTileType;

            //構造物と通路グリッドの場合は処理しない
            if(currentTileType == TileTypes.Structure ||
                currentTileType == TileTypes.CorridorGrid)
                return;

            //指定したタイルの四方向で既に一番低いタイルならチェックする必要がない
            data.LastAroundTileData.RotationCheck();

            // Walls are processed from their own layer upward, unlike the single-layer base
            // Process.
            goNextUpLayerAndProcess(data, data.LayerIndex, 0);
        }
    }

    /// <summary>
    /// Edgeタイルを処理するクラス
    /// </summary>
    internal sealed class EdgeTileProcessSelector : TileProcessSelectorBase
    {
        public override int WriteTileValue => 405;
        public EdgeTileProcessSelector(string processFlag) : base(processFlag)
        {
            DataTileWriter = DataTileWriterFactory.EdgeTypeProcessCreate(processFlag);
        }
    }

    /// <summary>
    /// Handrailタイルを処理するクラス
    /// </summary>
    internal sealed class HandrailTileProcessSelector : TileProcessSelectorBase
    {
        public override int WriteTileValue => 405;
        public HandrailTileProcessSelector(string processFlag) : base(processFlag)
        {
            DataTileWriter = DataTileWriterFactory.EdgeTypeProcessCreate(processFlag);
        }
    }

    /// <summary>
    /// Waterタイルを処理するクラス
    /// </summary>
    internal sealed class WaterTileProcessSelector : TileProcessSelectorBase
    {
        public WaterTileProcessSelector(string processFlag) : base(processFlag)
        {
            this.DataTileWriter = DataTileWriterFactory.NotWalkableProcessCreate(processFlag);
        }

    }

    /// <summary>
    /// 指定したタイルの種類で対応するTileProcessSelectorのインスタンスを渡す
    /// </summary>
    public class TileProcessSelectorFactory
    {
        public static TileProcessSelectorBase Create(TileTypes tileType, MapChipCatalogs catalogs, string flag)
        {
            int iType = (int)tileType;

             // The catalogs are tested in the order floor, wall, edge, handrail, water, so a type
             // listed in several catalogs gets the first match; a type in none returns null.
             if (catalogs.FloorTypes.Contains(iType))
                return new FloorTileProcessSelector(flag);
            else if (catalogs.WallTypes.Contains(iType))
                return new WallTileProcessSelector(flag);
            else if (catalogs.EdgeTypes.Contains(iType))
                return new EdgeTileProcessSelector(flag);
            else if (catalogs.HandrailTypes.Contains(iType))
                return new HandrailTileProcessSelector(flag);
            else if (catalogs.WaterTypes.Contains(iType))
                return new WaterTileProcessSelector(flag);

            return null;
        }
    }
}
