/*
 * Compares a wall or floor tile with the tile at the same position in another layer, tags tiles
 * with a height-part flag, and records each accepted tile. A caller runs Check with a
 * TileWriterData, which may store that data in lastData_. WriteData then turns the stored data
 * into a UsedTileData and may write WriteTileValue into a layer. It also measures how far the same
 * tile type runs in four directions and appends the result to UsedTiles. Subclasses differ only in
 * how CheckPartFlag sets flags and, for the straight Edge writers, in skipping the layer write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using UnityEngine;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.Theme.TileData.DataTileWriter
{
    /// <summary>
    /// Record for one written tile: its position, the layer and height map it was taken from, and
    /// the run lengths measured from it.
    /// </summary>
    public class UsedTileData
    {
        public int LayerIndex;
        public Layer Layer;
        public HeightMap HeightMap;
        public Vector2Int TilePosition;
        public AroundTileDataBase AroundTileData;
        public UsableFourDirectionLength UsableFourDirectionLength;
        public int MinLength;
        public int TotalLength;
    }

    /// <summary>
    /// Run lengths from one tile in each direction, counted in tiles and including the starting
    /// tile, so a lone tile has length 1 in every direction.
    /// </summary>
    public class UsableFourDirectionLength : ICloneable<UsableFourDirectionLength>
    {
        public int UpLength { get; protected set; }
        public int DownLength { get; protected set; }
        public int LeftLength { get; protected set; }
        public int RightLength { get; protected set; }
        public int ValidMinLength { get; protected set; }

        /// <summary>
        /// Measures all four runs against the start tile's own type and its [1,1] height entry; a
        /// neighbour extends a run only when both match. ValidMinLength is left unchanged, so call
        /// one of the Check...ValidMinLength methods afterwards. showLog is a layer index used for
        /// logging, and a negative value turns logging off.
        /// </summary>
        public void CalculateUseableLength(Layer layer, HeightMap heightMap, Vector2Int startPosition, AroundTileDataBase aroundTileData, int showLog = -1)
        {
            UpLength = checkLength(layer,
                                   heightMap,
                                   startPosition, (int)aroundTileData.CenterTileType, aroundTileData.AroundHeightMapInfo[1, 1],
                                   Vector2Int.up, 1, showLog);
            DownLength = checkLength(layer,
                                     heightMap,
                                     startPosition, (int)aroundTileData.CenterTileType, aroundTileData.AroundHeightMapInfo[1, 1],
                                     Vector2Int.down, 1, showLog);
            LeftLength = checkLength(layer,
                                     heightMap,
                                     startPosition, (int)aroundTileData.CenterTileType, aroundTileData.AroundHeightMapInfo[1, 1],
                                     Vector2Int.left, 1, showLog);
            RightLength = checkLength(layer,
                                      heightMap,
                                      startPosition, (int)aroundTileData.CenterTileType, aroundTileData.AroundHeightMapInfo[1, 1],
                                      Vector2Int.right, 1, showLog);
        }

        /// <summary>
        /// Takes the smallest positive length of the four, raised to minValue. Zeros are ignored,
        /// and if all four are zero the result is minValue. For example, lengths 3, 1, 2, 5 give 1,
        /// and 0, 0, 0, 0 with minValue 2 give 2.
        /// </summary>
        public void CheckValidMinLength(int minValue = 1)
        {
            var lengths = new List<int>() { UpLength, DownLength, LeftLength, RightLength };
            var validLengths = lengths.Where(i => i > 0);
            ValidMinLength = validLengths.Count() > 0 ? validLengths.Min() : 0;
            if (ValidMinLength < minValue)
            {
                ValidMinLength = minValue;
            }
        }

        /// <summary>
        /// Applies the same rule over Left and Right only, so Left 4 and Right 2 give 2. It also
        /// logs the pair and the result before clamping on every call.
        /// </summary>
        public void CheckHorizontalValidMinLength(int minValue = 1)
        {
            var lengths = new List<int>() { LeftLength, RightLength };
            var validLengths = lengths.Where(i => i > 0);
            ValidMinLength = validLengths.Count() > 0 ? validLengths.Min() : 0;
            Debug.Log($"Hor valid min check :{string.Join(", ", lengths)} || ValidMinLength:{ValidMinLength}");
            if (ValidMinLength < minValue)
            {
                ValidMinLength = minValue;
            }
        }

        /// <summary>
        /// Applies the same rule over Up and Down only.
        /// </summary>
        public void CheckVerticalValidMinLength(int minValue = 1)
        {
            var lengths = new List<int>() { UpLength, DownLength };
            var validLengths = lengths.Where(i => i > 0);
            ValidMinLength = validLengths.Count() > 0 ? validLengths.Min() : 0;
            if (ValidMinLength < minValue)
            {
                ValidMinLength = minValue;
            }
        }

        /// <summary>
        /// Steps one tile at a time from startPosition along checkDirection, recursing once per
        /// matching tile, so a long run means deep recursion. Traced from length 1, two matching
        /// neighbours followed by a different tile return 3. A tile with value 401 stops the run at
        /// once, even when checkType is also 401, because that test comes first.
        /// </summary>
        int checkLength(Layer layer,
                        HeightMap heightMap,
                        Vector2Int startPosition, int checkType, int checkHeight,
                        Vector2Int checkDirection, int startLength, int showLog = -1)
        {
            var nextTile = layer.Get(startPosition.x + checkDirection.x, startPosition.y + checkDirection.y);
            var nextHeightMap = heightMap.Get(startPosition.x + checkDirection.x, startPosition.y + checkDirection.y);
            if (showLog >= 0)
            {
                Debug.Log($"LayerIndex:[{showLog}] startPosition: {startPosition} || checkType:{checkType} || checkDirection:{checkDirection} || nextTile:{nextTile} #Length:{startLength}");
            }

            if (nextTile == 401)    //Maze tile
            {
                return startLength;
            }

            // A neighbour continues the run only if its tile type and height both equal the start
            // tile's. The recursive call moves the start one step, so the next check looks one
            // tile further.
            if (nextTile == checkType &&
                nextHeightMap == checkHeight)
            {
                return checkLength(layer, heightMap,
                                  startPosition + checkDirection,
                                  checkType, checkHeight, checkDirection, startLength + 1, showLog);
            }
            else
            {
                return startLength;
            }
        }

        /// <summary>
        /// Keeps the shorter of this object's and data's length in each direction, so Up 5 merged
        /// with Up 3 becomes 3. ValidMinLength is not recalculated.
        /// </summary>
        public void OverrideShortDirection(UsableFourDirectionLength data)
        {
            if (data.UpLength < UpLength)
            {
                UpLength = data.UpLength;
            }
            if (data.DownLength < DownLength)
            {
                DownLength = data.DownLength;
            }
            if (data.LeftLength < LeftLength)
            {
                LeftLength = data.LeftLength;
            }
            if (data.RightLength < RightLength)
            {
                RightLength = data.RightLength;
            }
        }

        /// <summary>
        /// Keeps the longer of the two lengths in each direction; ValidMinLength is not
        /// recalculated.
        /// </summary>
        public void OverrideLongDirection(UsableFourDirectionLength data)
        {
            if (data.UpLength > UpLength)
            {
                UpLength = data.UpLength;
            }
            if (data.DownLength > DownLength)
            {
                DownLength = data.DownLength;
            }
            if (data.LeftLength > LeftLength)
            {
                LeftLength = data.LeftLength;
            }
            if (data.RightLength > RightLength)
            {
                RightLength = data.RightLength;
            }
        }

        /// <summary>
        /// Only the four directional lengths are copied, so the clone's ValidMinLength stays 0
        /// until a Check...ValidMinLength method runs on it.
        /// </summary>
        public UsableFourDirectionLength Clone()
        {
            return new UsableFourDirectionLength()
            {
                UpLength = UpLength,
                DownLength = DownLength,
                LeftLength = LeftLength,
                RightLength = RightLength
            };
        }
    }

    public abstract class TileWriterBase
    {
        /// <summary>
        /// Collects every tile recorded by WriteData for the life of this writer; nothing in this
        /// class clears it.
        /// </summary>
        public List<UsedTileData> UsedTiles = new List<UsedTileData>();

        /// <summary>
        /// Holds the check data kept by the last successful check or by a CheckPartFlag override;
        /// WriteData does nothing while it is null. It is not reset after writing, so calling
        /// WriteData twice records the same tile twice.
        /// </summary>
        protected TileWriterData lastData_;

        //進行確認
        public virtual bool Check(TileWriterData data)
        {
            // No around-tile list exists for NextLayerIndex, so only the current tile is flagged.
            // Direction 1 fails, direction 0 succeeds with the data stored, and any other
            // direction fails. A CheckPartFlag override may already have stored the data, so a
            // false result here does not stop WriteData from recording the tile.
            if (!data.IsValidNextLayer())
            {
                //找不到下一層tile
                CheckPartFlag(data, data.LastAroundTileData);
                if (data.CheckDirection == 1)
                {
                    return false;
                }
                if (data.CheckDirection == 0)
                {
                    lastData_ = data;
                    return true;
                }
                return false;
            }
            // nextLayerTile is the raw tile value at the same position in NextLayer, or 0 when
            // NextLayer or LastAroundTileData is null. nextLayerTileData is the next layer's
            // around-tile entry at that position, or null.
            var nextLayerTile = data.NextLayerTileType();
            var nextLayerTileData = data.TryFindNextLayerTileAroundTileData();

            // Direction 0 compares nothing across layers, so the current tile is flagged and
            // recorded as is.
            if (data.CheckDirection == 0)
            {
                CheckPartFlag(data, data.LastAroundTileData);
                lastData_ = data;
                return true;
            }
            // The wall ends here when the next-layer tile is neither the tile used by the current
            // tile nor one of the chips being processed.
            if (nextLayerTile != data.LastAroundTileData.UsedTile && //下一個和當前layer的tile不相同
                !data.CheckMapChips.Contains(nextLayerTile)) //不存在要做的tile內
            {
                CheckPartFlag(data, data.LastAroundTileData);
                // Cleared after CheckPartFlag so that any data an override just stored is
                // discarded and WriteData records nothing for this mismatch.
                lastData_ = null;
                // Tile values 0, 3, 8 and 9 end the run without a log entry; any other value is
                // logged.
                if (nextLayerTile != 0 &&
                     nextLayerTile != 3 &&
                     nextLayerTile != 8 &&
                     nextLayerTile != 9)
                {
                    Logger.Log(
                        $" Not Wall [tile:{nextLayerTile}] [NextLayerIndex:{data.NextLayerIndex}] aroundRaw:{string.Join(", ", data.LastAroundTileData.RawAroundTileTypes)}",
                        "DataTileWriterBase");
                }

                return false;
            }
            // The next-layer value continues the wall but has no around-tile entry at this
            // position. The check fails, though an override may still have stored the data.
            if (nextLayerTileData == null)
            {
                //nothing to process 
                CheckPartFlag(data, data.LastAroundTileData);
                return false;
            }
            if (nextLayerTileData != null)
            {
                nextLayerTileData.RotationCheck();
            }
            // Both tiles are flagged together only after RotationCheck has run on the next-layer
            // entry.
            CheckPartFlag(data, data.LastAroundTileData, nextLayerTileData);
            return true;
        }

        //寫入資料
        public virtual void WriteData()
        {
            // WriteDataSub produces the record and may write the layer; only a non-null record
            // gets its run lengths measured and is kept.
            var usedTileData = WriteDataSub();
            if (usedTileData != null)
            {
                CalculateUseableLength(usedTileData);
                UsedTiles.Add(usedTileData);
            }
            usedTileData = null;
        }

        public virtual UsedTileData WriteDataSub()
        {
            UsedTileData usedTileData = null;
            if (lastData_ != null)
            {
                // Direction 0 records the current tile's own layer, so NextLayer is pointed there
                // before the tile data is created.
                if (lastData_.CheckDirection == 0)
                {
                    lastData_.NextLayer = lastData_.LastAroundTileData.Layer;
                    lastData_.NextHeightMap = lastData_.LastAroundTileData.HeightMap;
                }
                // The record is built after the redirect, so for direction 0 its Layer and
                // HeightMap are the current tile's own.
                usedTileData = CreateUsedTileData(lastData_);
                // A negative WriteTileValue records the tile without changing any layer; a value
                // of 0 or more is stored at the tile's centre position.
                if (lastData_.WriteTileValue >= 0)
                {
                    if (lastData_.CheckDirection == 0)
                    {
                        // For direction 0, this is the same layer that NextLayer was just pointed
                        // at.
                        lastData_.LastAroundTileData.Layer.Set(usedTileData.TilePosition.x,
                                                               usedTileData.TilePosition.y, lastData_.WriteTileValue, false);
                    }
                    else
                    {
                        lastData_.NextLayer.Set(usedTileData.TilePosition.x,
                                                 usedTileData.TilePosition.y,
                                                 lastData_.WriteTileValue, false);
                    }
                }
            }
            return usedTileData;
        }

        /// <summary>
        /// Runs are measured in the record's own layer and height map against the around data's
        /// centre type and [1,1] height. ValidMinLength is not computed here.
        /// </summary>
        protected virtual void CalculateUseableLength(UsedTileData usedTileData)
        {
            usedTileData.UsableFourDirectionLength = new UsableFourDirectionLength();
            usedTileData.UsableFourDirectionLength.CalculateUseableLength(
                usedTileData.Layer,
                usedTileData.HeightMap,
                usedTileData.TilePosition, usedTileData.AroundTileData);
        }

        /// <summary>
        /// Returns true when the last tile and the next-layer tile share at least one Rotation
        /// flag, matched by substring through GetFlagsByPartName. A null next tile gives false.
        /// </summary>
        protected virtual bool CheckIsSameRotation(AroundTileDataBase nextLayerTile, TileWriterData lastData)
        {
            if (nextLayerTile == null)
            {
                return false;
            }

            var otherRotations = nextLayerTile.FlagData.GetFlagsByPartName(CommonWallFlags.Rotation.ToString());
            var lastRotations = lastData.LastAroundTileData.FlagData.GetFlagsByPartName(CommonWallFlags.Rotation.ToString());
            foreach (var lastRotation in lastRotations)
            {
                if (otherRotations.Contains(lastRotation))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each setTile...Part helper removes every flag whose text contains the HeightType name
        /// before adding one, so the tile ends with only the height flag set last.
        /// </summary>
        protected void setTileAsUpPart(AroundTileDataBase aroundTileData)
        {
            aroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.HeightType.ToString());
            aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_UpPart.ToString());
        }

        protected void setTileAsMidPart(AroundTileDataBase aroundTileData)
        {
            aroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.HeightType.ToString());
            aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_MidPart.ToString());
        }

        protected void setTileAsDownPart(AroundTileDataBase aroundTileData)
        {
            aroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.HeightType.ToString());
            aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_DownPart.ToString());
        }

        protected void setTileAsIndPart(AroundTileDataBase aroundTileData)
        {
            aroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.HeightType.ToString());
            aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_IndPart.ToString());
        }

        /// <summary>
        /// Chooses the height flag from the tile's [1,1] height value: 0 gives IndPart, 1 DownPart,
        /// 2 MidPart and 3 UpPart. Anything else, such as 4 or -1, falls back to IndPart.
        /// </summary>
        protected void setTilePartWithHeightMapValue(AroundTileDataBase aroundTileData)
        {
            aroundTileData.FlagData.RemoveFlagsByPartName(CommonWallFlags.HeightType.ToString());
            switch (aroundTileData.AroundHeightMapInfo[1, 1])
            {
                case 0:
                    aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_IndPart.ToString());
                    break;
                case 1:
                    aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_DownPart.ToString());
                    break;
                case 2:
                    aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_MidPart.ToString());
                    break;
                case 3:
                    aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_UpPart.ToString());
                    break;
                default:
                    aroundTileData.FlagData.AddFlag(CommonWallFlags.HeightType_IndPart.ToString());
                    break;
            }
        }

        /// <summary>
        /// The base versions flag nothing and store nothing, so a writer without overrides keeps
        /// data only through Check's direction-0 paths.
        /// </summary>
        protected virtual bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                            AroundTileDataBase nextTileData)
        {
            return true;
        }

        protected virtual bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            return true;
        }

        protected virtual UsedTileData CreateUsedTileData(TileWriterData lastData)
        {
            return CreateUsedTileDataSub(lastData);
        }

        /// <summary>
        /// Called from WriteDataSub with lastData_ itself, so the parameter and the field refer to
        /// the same object. TilePosition is the centre of the last around-tile data.
        /// </summary>
        protected virtual UsedTileData CreateUsedTileDataSub(TileWriterData lastData)
        {
            return new UsedTileData()
            {
                Layer = lastData_.NextLayer,
                HeightMap = lastData.NextHeightMap,
                LayerIndex = lastData_.NextLayerIndex,
                TilePosition = lastData_.LastAroundTileData.CenterPosition,
                AroundTileData = lastData_.LastAroundTileData
            };
        }
    }

    /// <summary>
    /// Each Edge writer flags the current tile, and the next-layer tile when one is given, from
    /// that tile's own height value, then stores the data for WriteData.
    /// </summary>
    sealed class EdgeSingleGridDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }
    }

    sealed class EdgeCrossDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }

    }

    sealed class EdgeTRoadDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }
    }

    sealed class EdgeCornerDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }
    }

    sealed class EdgeEndPointDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }
    }

    sealed class EdgeHorizontalStraightDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }

        /// <summary>
        /// Records the tile without writing WriteTileValue into any layer and without the
        /// direction-0 redirect. For direction 0, the record therefore uses whatever NextLayer
        /// already held.
        /// </summary>
        public override UsedTileData WriteDataSub()
        {
            UsedTileData usedTileData = null;
            if (lastData_ != null)
            {
                usedTileData = CreateUsedTileData(lastData_);
            }
            return usedTileData;
        }
    }

    sealed class EdgeVerticalStraightDataTileWriter : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastTileData,
                                      AroundTileDataBase nextTileData)
        {
            setTilePartWithHeightMapValue(lastTileData);
            setTilePartWithHeightMapValue(nextTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTilePartWithHeightMapValue(lastAroundTileData);
            lastData_ = data;
            return true;
        }

        /// <summary>
        /// Works the same as the horizontal version: it records the tile and writes no layer.
        /// </summary>
        public override UsedTileData WriteDataSub()
        {
            UsedTileData usedTileData = null;
            if (lastData_ != null)
            {
                usedTileData = CreateUsedTileData(lastData_);
            }
            return usedTileData;
        }
    }
}
