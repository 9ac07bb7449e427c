/*
 * Places floor props on tiles that cannot be walked on. MainProcess takes rectangles from
 * GetNotWalkableTiles, splits each into sized parts with GetGroundPartsFromRect, and for each part
 * spawns a pattern-picked prop at the part's centre and, when enabled, a minimap icon. Abyss tiles
 * get only the icon. An exception inside one rectangle is logged and the loop moves on to the next
 * rectangle, leaving that rectangle's later parts unplaced.
 */
using Quabetro.Dungeon.Tiled;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Tilemaps;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "NotWalkableFloorPart", menuName = "Theme/Floor Object Parts/Not Walkable Floor")]
    public class NotWalkableFloorThemeObject : FloorTypeThemeObject<NotWalkableFloorPatternPack>, IReflectionProcess
    {
        public NotWalkeAbleFloorThemeMiniMapData MiniMap;
        public override ThemeModuleTypes ThemeModuleType { get; } =ThemeModuleTypes.NotWalkableFloor;
        public override void MainProcess()
        {
            base.MainProcess();
            bool useMinimap = ProcessData.MiniMap != null && MiniMap != null;
            var thisProcess = ProcessData;
            // CheckData must be a ThemeFloorCheckData, because the cast result is cloned directly.
            foreach (var rect in thisProcess.Map.GetNotWalkableTiles((CheckData as ThemeFloorCheckData).Clone()))
            {
                // Floor props sit at the layer base UnityY, without the Height offset that the
                // wall objects add.
                Vector3 position = new Vector3(rect.x, ProcessData.Map.UnityY, -rect.y);
                try
                {
                    var parts = ProcessData.Map.GetGroundPartsFromRect(rect, Data.Pattern);
                    var i = 0;
                    foreach (var part in parts)
                    {
                        Vector3 pos = position;
                        // Each part key is an offset and a size inside the rectangle, and the prop
                        // goes at its centre: rect (4, 6) with part x 1, y 0, width 2, height 1
                        // gives (6, UnityY, -6.5).
                        pos += new Vector3(part.Key.x + part.Key.width / 2f, 0, -part.Key.y - part.Key.height / 2f);

                        if (useMinimap)
                        {
                            // The minimap pattern entry is re-picked only when part.Value is a
                            // valid index before its icon is made.
                            if (MiniMap != null && CSharpExtensions.Valid(MiniMap.Data.Pattern, part.Value))
                                MiniMap.Data.Pattern[part.Value].PickProp();
                            (MiniMap as IMakeMiniMapIconable)?.MakeMiniMapIcon(
                                ProcessData.MiniMap,
                                MiniMap.Data.Pattern[part.Value],
                                pos,
                                (int)ProcessData.Map.Height * Tmx.HierarchyCount + ProcessData.Map.Hierarchy,
                                CheckData,
                                out _);
                        }
                        // For Abyss the part stops after the minimap icon, so no 3D prop is
                        // placed.
                        if (CheckData.TileType == TileTypes.Abyss)
                        {
                            i++;
                            continue;
                        }

                        // Picks before reading Prop; when the pick leaves Prop null, nothing is
                        // spawned for this part.
                        Data.Pattern[part.Value].PickProp();
                        if (Data.Pattern[part.Value].Prop != null)
                        {
                            GameObject obj = Instantiate(Data.Pattern[part.Value].Prop, pos, new Quaternion(), Container);
                            CheckObjectThemeMarker(obj);
                        }

                        i++;
                    }
                }
                catch (System.Exception ex)
                {
                    // Logged under the DungeonGenerator category with the message and stack trace.
                    Logger.Log(" - Message:\n" + ex.Message + "\n" + " - StackTrace:\n" + ex.StackTrace, "DungeonGenerator");
                    continue;
                }
            }
        }

    }
}
