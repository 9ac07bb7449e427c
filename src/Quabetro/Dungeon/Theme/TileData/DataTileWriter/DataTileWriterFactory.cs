/*
 * Maps a wall-shape flag string to a new tile writer object. There is one set of writers for wall
 * tiles and a parallel Edge set whose writers flag tiles by their height value. Each call builds a
 * fresh instance, so one writer's UsedTiles list and stored check data are never shared with
 * another. An unrecognised flag yields null, and callers must handle that before calling Check or
 * WriteData.
 */
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;

namespace Quabetro.Dungeon.Theme.TileData.DataTileWriter
{
    public class DataTileWriterFactory
    {
        /// <summary>
        /// Compares processFlag against enum member names by exact, case-sensitive string equality.
        /// For example, the text of ObjectType_Corner_B picks a CornerDataTileWriter, while a
        /// differently cased spelling falls through to null.
        /// </summary>
        public static TileWriterBase WallTypeProcessCreate(string processFlag)
        {
            if (processFlag == CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString())
            {
                return new SingleGridDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_Cross_E.ToString())
            {
                return new CrossDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_TRoad_D.ToString())
            {
                return new TRoadDataTileWriter();
            }
            // Both corner flags, A and B, share one writer type.
            if (processFlag == CommonWallFlags.ObjectType_Corner_A.ToString())
            {
                return new CornerDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_Corner_B.ToString())
            {
                return new CornerDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_EndPoint_C.ToString())
            {
                return new EndPointDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_HorizontalStraight_C.ToString())
            {
                return new HorizontalStraightDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_VerticalStraight_C.ToString())
            {
                return new VerticalStraightDataTileWriter();
            }
            return null;
        }

        /// <summary>
        /// Uses the same flag-to-shape table as WallTypeProcessCreate but returns the Edge writers
        /// defined alongside TileWriterBase; unmatched flags return null.
        /// </summary>
        public static TileWriterBase EdgeTypeProcessCreate(string processFlag)
        {
            if (processFlag == CommonWallFlags.ObjectType_CornerSingleGrid_F.ToString())
            {
                return new EdgeSingleGridDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_Cross_E.ToString())
            {
                return new EdgeCrossDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_TRoad_D.ToString())
            {
                return new EdgeTRoadDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_Corner_A.ToString())
            {
                return new EdgeCornerDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_Corner_B.ToString())
            {
                return new EdgeCornerDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_EndPoint_C.ToString())
            {
                return new EdgeEndPointDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_HorizontalStraight_C.ToString())
            {
                return new EdgeHorizontalStraightDataTileWriter();
            }
            if (processFlag == CommonWallFlags.ObjectType_VerticalStraight_C.ToString())
            {
                return new EdgeVerticalStraightDataTileWriter();
            }
            return null;
        }

        /// <summary>
        /// Ignores processFlag, so every walkable tile gets the floor writer.
        /// </summary>
        public static TileWriterBase WalkableProcessCreate(string processFlag)
        {
            return new DataTileWriterFloor();
        }

        /// <summary>
        /// Non-walkable tiles get no writer; the result is always null.
        /// </summary>
        public static TileWriterBase NotWalkableProcessCreate(string processFlag)
        {
            return null;
        }
    }

    /// <summary>
    /// Floor writer that marks tiles as IndPart whatever their height value, unlike the Edge
    /// writers, and keeps the check data so WriteData can record the tile.
    /// </summary>
    sealed class DataTileWriterFloor : TileWriterBase
    {
        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData,
                                              AroundTileDataBase currentAroundTileData)
        {
            // Both the current tile and the next-layer tile are flagged IndPart before the data is
            // kept.
            setTileAsIndPart(lastAroundTileData);
            setTileAsIndPart(currentAroundTileData);
            lastData_ = data;
            return true;
        }

        protected override bool CheckPartFlag(TileWriterData data, AroundTileDataBase lastAroundTileData)
        {
            setTileAsIndPart(lastAroundTileData);
            lastData_ = data;
            return true;
        }
    }
}
