/*
 * Places walkable floor props for one map layer and can also draw matching mini-map icons.
 * BeforeProcess builds a removal-check record and passes it to the add-on once per usable tile,
 * covering every processed type except the check's own tile type. MainProcess splits each floor
 * rectangle into pattern parts and instantiates a prop at each part's centre, unless that cell was
 * recorded as removed. It then marks each object and hands it to the add-on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [Serializable, CreateAssetMenu(fileName = "WalkableFloorPart", menuName = "Theme/Floor Object Parts/Walkable Floor")]
    public class WalkableFloorThemeObject : FloorTypeThemeObject<WalkableFloorPatternPack>, IReflectionProcess
    {
        public WalkableFloorThemeMiniMapData MiniMap;

        private AutoRemoveCheckData removeCheckData_;
        /// <summary>
        /// Stored as a field so that MainProcess reuses the add-on cast made in BeforeProcess.
        /// </summary>
        private IThemeAddOnProcessData addOnProcess_;

        public override ThemeModuleTypes ThemeModuleType => ThemeModuleTypes.WalkableFloor;

        public override void BeforeProcess()
        {
            base.BeforeProcess();
            removeCheckData_ = new AutoRemoveCheckData()
            {
                CheckObject = null,
                LayerData = ProcessData.Map,
                TmxPosition = Vector2Int.zero,
                RemovedPoints = new List<Vector2Int>()
            };
            addOnProcess_ = CheckData as IThemeAddOnProcessData;

            // The check's own tile type is filtered out here, so the add-on is never called for
            // tiles of that type.
            var types = CheckData.TypesForProcess.Where(i => i != CheckData.TileType).ToArray();
            if (ProcessData.Map.GetUseableTiles(types, out var points))
            {
                foreach (var item in points)
                {
                    removeCheckData_.TmxPosition = item;
                    addOnProcess_?.AddOnBeforeProcess(removeCheckData_);
                }
            }
        }

        public override void MainProcess()
        {
            base.MainProcess();
            // Icons need both a target mini-map in the process data and mini-map data on this
            // asset.
            var useMiniMap = ProcessData.MiniMap != null && MiniMap != null;
            var currentIngameData = ProcessData;
            var rects = currentIngameData.Map.GetFloorPartsIncludeWall((CheckData as ThemeFloorCheckData).Clone());
            foreach (var rect in rects)
            {
                // Tiled rows grow downward while Unity z grows forward, so the rect's y is
                // negated. For example, a rect at (3,5) starts at (3, UnityY, -5).
                Vector3 usableMasu = new Vector3(rect.x, ProcessData.Map.UnityY, -rect.y);
                // An exception inside one rectangle is logged and the loop moves on to the next
                // rectangle; props already placed for it stay.
                try
                {
                    var currentGroupPart = ProcessData.Map.GetGroundPartsFromRect(rect, Data.Pattern);
                    int placedCount = 0;

                    foreach (var item in currentGroupPart)
                    {
                        // This is the centre of the part inside the rect. A 2x2 part at (1,0) in a
                        // rect at (3,5) lands at (5, UnityY, -6), which the next line maps back to
                        // cell (5,6) in the removed list.
                        var position = usableMasu + new Vector3(item.Key.x + item.Key.width / 2.0f, 0, -item.Key.y - item.Key.height / 2.0f);
                        if (removeCheckData_.RemovedPoints.Contains(new Vector2Int((int)position.x, -(int)position.z)))
                            continue;

                        Data.Pattern[item.Value].PickProp();
                        var initializedFloor = Instantiate(Data.Pattern[item.Value].Prop, position, new Quaternion(), Container);

                        if (ProcessData.Map.HierarchyOffset > 0.0f)
                        {
                            // This runs only when HierarchyOffset is positive. Children whose name
                            // contains "Wall" get that offset as their y scale, and their x and z
                            // scale are kept.
                            var childTransforms = initializedFloor.GetComponentsInChildren<Transform>();
                            foreach (var child in childTransforms)
                            {
                                if (child.name.Contains("Wall"))
                                {
                                    child.transform.localScale = new Vector3(child.transform.localScale.x, ProcessData.Map.HierarchyOffset, child.transform.localScale.z);
                                }
                            }
                        }

                        if (useMiniMap)
                        {
                            var iconMethod = MiniMap as IMakeMiniMapIconable;
                            if (MiniMap && MiniMap.Data.Pattern.Valid(item.Value))
                            {
                                MiniMap.Data.Pattern[item.Value].PickProp();
                            }
                            // The icon layer combines map height and hierarchy; for example,
                            // height 2 with HierarchyCount 4 and hierarchy 1 gives 9.
                            float localHierarchy = ((ProcessData.Map.Height) * Tmx.HierarchyCount + ProcessData.Map.Hierarchy);
                            // The call is made for its side effect of creating the icon; the out
                            // value is discarded.
                            if (iconMethod != null && MiniMap.Data.Pattern.Valid(item.Value) && iconMethod.MakeMiniMapIcon(ProcessData.MiniMap, MiniMap.Data.Pattern[item.Value], position, (int)localHierarchy, CheckData, out _)) { }
                        }

                        placedCount++;
                        CheckObjectThemeMarker(initializedFloor);
                        addOnProcess_?.AddOnMainProcess(initializedFloor);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e.Message, "DungeonGenerator");
                }
            }
        }
    }
}
