/*
 * Decides which part (up, mid, down or ind) each wall tile takes by comparing its around data with
 * the tile at the same position on the next layer. Check branches on whether a next layer exists,
 * on CheckDirection and on the next tile's type. The CheckPartFlag overloads set parts from the
 * Has_Ground flag, and checkLastDownTile looks at a lower layer for structures. Shared state is
 * lastData_, which holds the current TileWriterData or is cleared to null. The two straight
 * writers turn a non-null lastData_ into UsedTileData.
 */
using System.Linq;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;

namespace Quabetro.Dungeon.Theme.TileData.DataTileWriter
{
    internal class WallTileWriteBase : TileWriterBase
    {
        /// <summary>
        /// With no next layer the last tile is finished on its own: it gets a mid or down part,
        /// then the up part if it lacks ground. Only direction 0 keeps the data and returns true.
        /// </summary>
        public override bool Check(TileWriterData data)
        {
            if(!data.IsValidNextLayer(-9999))
            {
                CheckPartFlag(data, data.LastAroundTileData);
                var hasGround = data.LastAroundTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString());
                if(!hasGround)
                {
                    setTileAsUpPart(data.LastAroundTileData);
                }
                
                if(data.CheckDirection == 1) return false; // 純粋な前を対象として対象データを見つけたら終了する。
                if(data.CheckDirection == 0)
                {
                    lastData_ = data;
                    return true;
                }
                return false;
            }

            var nextLayerTileType = data.NextLayerTileType();
            var tileAroundTileData = data.TryFindNextLayerTileAroundTileData(-9999);

            // Direction 0 finishes only the last tile and keeps the data. When the layer after the
            // next one is not valid, the layer at NextLayerIndex - 1 is checked for structures.
            if(data.CheckDirection == 0)
            {
                CheckPartFlag(data, data.LastAroundTileData); 
                lastData_ = data;
                if(!data.IsValidNextLayer(data.NextLayerIndex + 1))
                {
                    checkLastDownTile(data, -1);
                }
                return true;
            }
            
            // A next tile that is neither the used tile nor one of CheckMapChips ends here with
            // false. lastData_ is cleared, so the straight writers then produce nothing.
            if(nextLayerTileType != data.LastAroundTileData.UsedTile
                    && !data.CheckMapChips.Contains(nextLayerTileType))
            {
                CheckPartFlag(data, data.LastAroundTileData);
                var isGround = data.LastAroundTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString());
                // A grounded last tile whose next-layer tile is an edge or balustrade becomes an
                // ind part. A Void next tile instead triggers checkLastDownTile at NextLayerIndex
                // - 2.
                if((nextLayerTileType.IsEdge() ||  nextLayerTileType.IsBalustrade()) && isGround)
                {
                    setTileAsIndPart(data.LastAroundTileData);
                    
                }else if(nextLayerTileType == (int)TileTypes.Void)
                {
                    checkLastDownTile(data, -2);
                }
                lastData_ = null;

                // Void, Abyss, CorridorGrid and type 3 are not logged. Any other type reaching
                // this point is logged with the nine raw neighbour types.
                if(nextLayerTileType != (int)TileTypes.Void &&
                    nextLayerTileType != (int)TileTypes.Abyss &&
                    nextLayerTileType != (int)TileTypes.CorridorGrid &&
                    nextLayerTileType != 3)
                {
                    Logger.Log($" Not Wall [tile:{nextLayerTileType}] [NextLayerIndex:{data.NextLayerIndex}] aroundRaw:{string.Join(", ", data.LastAroundTileData.RawAroundTileTypes)}", "DataTileWriterBase");
                }
                
                return false;
            }

            // An accepted next tile without around data ends with false: the last tile gets its
            // mid or down part and then the up part.
            if(tileAroundTileData == null)
            {
                CheckPartFlag(data, data.LastAroundTileData);
                setTileAsUpPart(data.LastAroundTileData);
                return false;
            }
            tileAroundTileData?.RotationCheck();
            return CheckPartFlag(data, data.LastAroundTileData, tileAroundTileData);
        }

        /// <summary>
        /// 同じ位置に下層レイヤーが存在する場合に、下層が建物・構造物・地面であれば上層を上部パーツとして設定する
        /// </summary>
        private void checkLastDownTile(TileWriterData data, int checkStartIndex = -2)
        {
            // checkStartIndex is an offset from NextLayerIndex: Check passes -1 from the
            // direction-0 path and -2 from the Void path.
            var tileAroundTileData = data.TryFindNextLayerTileAroundTileData(data.NextLayerIndex + checkStartIndex);
            if(tileAroundTileData != null)
            {
                var hasGround = data.LastAroundTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString());
                var checkTile = tileAroundTileData.CenterTileType;
                if(checkTile is TileTypes.FixedFloorA or TileTypes.Structure or TileTypes.Building)
                {
                    setTileAsUpPart(data.LastAroundTileData);
                    // A double side direction on the structure below replaces every SideDirection
                    // flag on the last tile with SideDirection_Double.
                    if(tileAroundTileData.FlagData.HasFlag(CommonWallFlags.SideDirection_Double.ToString()))
                    {
                        data.LastAroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.SideDirection.ToString());
                        data.LastAroundTileData.FlagData.AddFlag(CommonWallFlags.SideDirection_Double.ToString());
                    }
                }else if(!hasGround && tileAroundTileData.FlagData.HasFlag(CommonWallFlags.HeightType_DownPart.ToString()))
                {
                    // Reached only when the lower tile is not structure-like; a last tile without
                    // ground takes the up part if the lower tile is already marked
                    // HeightType_DownPart.
                    setTileAsUpPart(data.LastAroundTileData);
                }
            }
        }

        /// <summary>
        /// First sets each tile's part from its own Has_Ground flag: down when grounded, mid
        /// otherwise. A grounded next tile then leads to false. An ungrounded next tile gets the up
        /// part when nothing lies in the layer below it, and the method returns true.
        /// </summary>
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
            AroundTileDataBase nextTileData)
        {
            var hasGround = lastTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString());
            var nextHasGround = nextTileData?.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString()) ?? false;
            if(!hasGround)
            {
                setTileAsMidPart(lastTileData);
            }else{
                setTileAsDownPart(lastTileData);
            }

            if(!nextHasGround)
            {
                setTileAsMidPart(nextTileData);
            }else{
                setTileAsDownPart(nextTileData);
            }
            
            // 地面が存在する場合は下層を確認して同じ位置の下層レイヤーが存在しているかを確認
            if(nextHasGround)
            {
                
                // On the first step, a grounded last tile followed by a grounded next tile becomes
                // an ind part.
                if(data.ProcessCount == 1)
                {
                    if(hasGround)
                    {
                        setTileAsIndPart(lastTileData);
                    }
                }

                // lastData_ is the same object as data, so this advances data itself; later reads
                // of data.LastAroundTileData return nextTileData.
                lastData_ = data;
                lastData_.LastAroundTileData = nextTileData;

                if(data.AllTileAroundTileDatas.ContainsKey(data.NextLayerIndex + 1))
                {
                    var downNextLayerTile = data.TryFindNextLayerTileAroundTileData(data.NextLayerIndex + 1);
                    if(downNextLayerTile != null)
                    {
                        // A grounded next tile whose lower-layer tile has an edge or balustrade
                        // centre also becomes an ind part.
                        if(Tiled.Util.IsEdge(downNextLayerTile.AroundTileTypes[1, 1]) || Tiled.Util.IsBalustrade(downNextLayerTile.AroundTileTypes[1, 1]))
                        {
                            setTileAsIndPart(nextTileData);
                        }
                    }
                }
                return false;
            }

            // 下層に存在しなければ上層を上部パーツとして設定する
            if(!data.AllTileAroundTileDatas.ContainsKey(data.NextLayerIndex + 1))
            {
                setTileAsUpPart(nextTileData);
            }else{
                var downNextLayerTile = data.TryFindNextLayerTileAroundTileData(data.NextLayerIndex + 1);
                if(downNextLayerTile == null)
                {
                    setTileAsUpPart(nextTileData);
                }
            }

            switch(data.CheckDirection)
            {
                case 1:
                    break;
                case 0:
                    
                    break;
                case -1:
                    break;
                default:
                    break;
            }
            lastData_ = data;
            lastData_.LastAroundTileData = nextTileData;
            return true;
        }

        /// <summary>
        /// Single-tile form. It sets a mid or down part from Has_Ground, and on direction 1 with no
        /// next layer it adds the up part. It always keeps the data in lastData_ and always returns
        /// true.
        /// </summary>
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            var hasGround = lastAroundTileData.FlagData.HasFlag(CommonWallFlags.Has_Ground.ToString());
            if(!hasGround)
            {
                setTileAsMidPart(lastAroundTileData);
            }else{
                setTileAsDownPart(lastAroundTileData);
            }

            switch(data.CheckDirection)
            {
                case 1:
                    if(!data.IsValidNextLayer(-9999))
                    {
                        // 下層に階段が存在しないのであれば、上部パーツとして設定する
                        if(!hasGround)
                        {
                            setTileAsUpPart(lastAroundTileData);
                        }
                        
                        
                    }
                    break;
                case 0:
                    break;
                default:
                    break;
            }
            lastData_ = data;
            return true;
        }
    }

    /// <summary>
    /// These writers add nothing and use the base checks unchanged.
    /// </summary>
    internal sealed class SingleGridDataTileWriter : WallTileWriteBase { }
    internal sealed class CrossDataTileWriter : WallTileWriteBase { }
    internal sealed class TRoadDataTileWriter : WallTileWriteBase { }
    internal sealed class CornerDataTileWriter : WallTileWriteBase { }
    internal sealed class EndPointDataTileWriter : WallTileWriteBase { }
    internal sealed class HorizontalStraightDataTileWriter : WallTileWriteBase 
    {
        /// <summary>
        /// Returns null when no data is kept, for example after Check cleared lastData_ on a
        /// non-matching next tile.
        /// </summary>
        public override UsedTileData WriteDataSub()
        {
            UsedTileData result = null;
            if (lastData_ != null)
            {
                result = CreateUsedTileData(lastData_);
            }
            return result;  
        }
    }
    internal sealed class VerticalStraightDataTileWriter : WallTileWriteBase
    {
        /// <summary>
        /// Same as the horizontal writer: null when no data is kept, otherwise data built from
        /// lastData_.
        /// </summary>
        public override UsedTileData WriteDataSub()
        {
            UsedTileData result = null;
            if (lastData_ != null)
            {
                result = CreateUsedTileData(lastData_);
            }
            return result;
        }
    }
}
