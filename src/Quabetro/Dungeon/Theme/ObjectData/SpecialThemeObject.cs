/*
 * Places special wall pieces (wall grids, T-junctions and crosses) for one layer in two stages.
 * BeforeProcess runs the before-process add-ons over each usable tile of the processed types with
 * one shared AutoRemoveCheckData. MainProcess then skips the positions in that object's
 * RemovedPoints list, so BeforeProcess must run first. For each remaining entry from GetSpecial,
 * MainProcess spawns the prop at the tile centre, turns it by its kind and pattern size, and
 * records neighbouring wall values. For OutsideDarkWall and EdgeA tile types it also runs
 * dark-zone checks that can add a minimap icon. Each object then goes through the marker, the main
 * add-ons and checkDarkZoneParts.
 */
using Quabetro.Dungeon.Tiled;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "SpecialPart", menuName = "Theme/Wall Object Parts/Special Part")]
    public class SpecialThemeObject : WallTypeThemeObject<SpecialPatternPack>, IReflectionProcess
    {
        public SpecialThemeMiniMapData MiniMap;

        public override ThemeModuleTypes ThemeModuleType { get; } = ThemeModuleTypes.Special;
        /// <summary>
        /// Created in BeforeProcess and read in MainProcess.
        /// </summary>
        AutoRemoveCheckData removeCheckData_;
        public override void BeforeProcess()
        {
            base.BeforeProcess();


            // One instance is reused for every tile below, with only TmxPosition changed between
            // calls, so the RemovedPoints list gathers entries across all tiles.
            removeCheckData_ = new AutoRemoveCheckData() { CheckObject =null, LayerData= ProcessData.Map ,TmxPosition=Vector2Int.zero, RemovedPoints = new List<Vector2Int>() };
            var checkDataAddOn = CheckData as IThemeAddOnProcessData;
            // When GetUseableTiles returns false, no add-ons run and RemovedPoints stays empty.
            if (ProcessData.Map.GetUseableTiles(CheckData.TypesForProcess.ToArray(),out var results))
            {
                foreach (var result in results)
                {
                    removeCheckData_.TmxPosition= result;

                    checkDataAddOn?.AddOnBeforeProcess(removeCheckData_);
                }
            }
       

        }
      

        public override void MainProcess()
        {
            base.MainProcess();
            IThemeAddOnProcessData checkDataAddOn = CheckData as IThemeAddOnProcessData;
            // Rotations for walkable wall grids; the chosen value is negated before use.
            List<int> rotateList = new List<int> { 0, 90, 180, 270 };
            // These two tile types take the unwalkable path: no random grid rotation, no regular
            // minimap icon, and the dark-zone checks below.
            bool isNotWalkable = GetTileType() == TileTypes.OutsideDarkWall || GetTileType() == TileTypes.EdgeA;
            int[] darkZoneTileId = null;
            bool isEdge = false;
            bool useMinimap = ProcessData.MiniMap != null && MiniMap != null;
            switch (GetTileType())
            {
                case TileTypes.OutsideDarkWall:
                    // Tile id pairs handed unchanged to CheckAroundCornerAndDown; other tile types
                    // leave this null.
                    darkZoneTileId = new[] { 402, 408 };
                    break;
                case TileTypes.EdgeA:
                    darkZoneTileId = new[] { 4, 10 };
                    isEdge = true;
                    break;
            }
            var thisProcess = ProcessData;
            // CheckData must be a ThemeWallCheckData, because the cast result is cloned directly.
            foreach (var data in ProcessData.Map.GetSpecial(thisProcess, Data, 
                specialMiniMapPatternPack:MiniMap != null ? MiniMap.Data : default, 
                (CheckData as ThemeWallCheckData).Clone()))
            {
                // Positions recorded by the before-process add-ons get no piece.
                if (removeCheckData_.RemovedPoints.Contains(new Vector2Int(data.Key.x, data.Key.y)))
                    continue;
                int centerType = ProcessData.WallMap.Get(data.Key.x, data.Key.y);
                // Every DarkZone key starts at 0, and after CheckAroundCornerAndDown the code
                // below treats a value of 1 as set. A, B, C and D are added per kind.
                var cornerTypes=new Dictionary<string,int> { 
                    { "Center", centerType },
                    { "DarkZoneUR", 0 }, 
                    { "DarkZoneRU", 0 }, 
                    { "DarkZoneUL", 0 }, 
                    { "DarkZoneLU", 0 }, 
                    { "DarkZoneDR", 0 }, 
                    { "DarkZoneRD", 0 },
                    { "DarkZoneDL", 0 }, 
                    { "DarkZoneLD", 0 },
                    { "DarkZoneU", 0 },
                    { "DarkZoneL", 0 },
                    { "DarkZoneR", 0 },
                    { "DarkZoneD", 0 },
                    { "DarkZone0" ,0 },
                    { "DarkZone90",0 },
                    { "DarkZone180",0 },
                    { "DarkZone270",0 },
                };
                var cornerData = data.Value.Corner;
                var minimapData = data.Value.MiniMap;
                Vector3 position = new Vector3(data.Key.x, ProcessData.Map.UnityY + ProcessData.Map.Height, -data.Key.y);
                GameObject cornerObject = null;
                Vector3 angle = Vector3.zero;
                // Neighbour wall values in tile coordinates, where y - 1 is the row above and y +
                // 1 the row below.
                int leftType = ProcessData.WallMap.Get(data.Key.x - 1, data.Key.y);
                int rightType = ProcessData.WallMap.Get(data.Key.x + 1, data.Key.y);
                int upType = ProcessData.WallMap.Get(data.Key.x, data.Key.y - 1);
                int downType = ProcessData.WallMap.Get(data.Key.x, data.Key.y + 1);
                
                // Tile centre, half a tile along X and half a tile back along Z, as for corners.
                Vector3 pos = position + new Vector3(0.5f, 0, -0.5f);
                switch (cornerData.CornerType){
                    case CornerTypes.WallGrid:
                        cornerObject = Instantiate(cornerData.Pattern.Prop, pos, new Quaternion(), Container);
                        // Unwalkable grids keep the zero angle.
                        if (!isNotWalkable)
                        {
                            // Uses Randomizer.RandomRange(0, 3) as an index into rotateList and
                            // negates the value, so a pick of 1 gives -90.
                            angle = new Vector3(0, -rotateList[Randomizer.RandomRange(0, 3)], 0);
                            cornerObject.transform.localRotation = Quaternion.Euler(0, angle.y, 0);
                        }
                        break;
                    case CornerTypes.TRoad:
                        {
                            cornerObject = Instantiate(cornerData.Pattern.Prop, pos, new Quaternion(), Container);
                            // The pattern size sets the T's direction. Width 3 lets the height's
                            // sign choose between -180 and 0; any other width lets the width's
                            // sign choose between 270 and 90. For example, width 3 with height -1
                            // gives -180, with A left, B down and C right.
                            if (cornerData.Pattern.width == 3)
                            {
                                if (cornerData.Pattern.height < 0)
                                {
                                    angle = new Vector3(0, -180, 0);
                                    cornerTypes.Add("A", leftType);
                                    cornerTypes.Add("B", downType);
                                    cornerTypes.Add("C", rightType);
                                }
                                else
                                {
                                    angle = Vector3.zero;
                                    cornerTypes.Add("A", rightType);
                                    cornerTypes.Add("B", upType);
                                    cornerTypes.Add("C", leftType);
                                    // In the two non-negative orientations, Center is replaced by
                                    // C, which is the left neighbour here and the upper one in the
                                    // 90-degree case.
                                    cornerTypes["Center"] = cornerTypes["C"];
                                }
                            }
                            else
                            {
                                if (cornerData.Pattern.width < 0)
                                {
                                    angle = new Vector3(0, 270, 0);
                                    cornerTypes.Add("A", upType);
                                    cornerTypes.Add("B", leftType);
                                    cornerTypes.Add("C", downType);
                                }
                                else
                                {
                                    angle = new Vector3(0, 90, 0);
                                    cornerTypes.Add("A", downType);
                                    cornerTypes.Add("B", rightType);
                                    cornerTypes.Add("C", upType);
                                    cornerTypes["Center"] = cornerTypes["C"];
                                }
                            }
                            if(ShowDebugInfo)
                                cornerObject.name = string.Format("{0} | [{1},{2}] angle[{3}]", cornerData.CornerType, cornerData.Pattern.width, cornerData.Pattern.height, Mathf.Abs(angle.y));
                        }
                        break;
                    case CornerTypes.Cross:
                        cornerObject = Instantiate(cornerData.Pattern.Prop, pos, new Quaternion(), Container);
                        if (ShowDebugInfo)
                            cornerObject.name = string.Format("{0}", cornerData.CornerType);
                        // A to D run right, up, left, down; the angle stays 0.
                        cornerTypes.Add("A", rightType);
                        cornerTypes.Add("B", upType);
                        cornerTypes.Add("C", leftType);
                        cornerTypes.Add("D", downType);

                        break;
                    default:
                        // Any other kind is dropped before the shared steps below, which need
                        // cornerObject.
                        continue;
                }

                // Repeats the rotation for all kinds; for Cross and unwalkable grids this is the
                // identity.
                cornerObject.transform.localRotation = Quaternion.Euler(0, angle.y, 0);
                if (useMinimap && !isNotWalkable)
                {
                    // Uses the same layer index as the other theme objects; no icon is made when
                    // MiniMap is not an IMakeMiniMapIconable.
                    if ((MiniMap as IMakeMiniMapIconable)?.MakeMiniMapIcon(
                                ProcessData.MiniMap, 
                                minimapData, pos, 
                                (int)ProcessData.Map.Height * Tmx.HierarchyCount + ProcessData.Map.Hierarchy,
                                CheckData,out var spawned) ?? false)
                    {
                        switch(cornerData.CornerType)
                        {
                            case CornerTypes.TRoad:
                                {
                                    // Horizontal T icons are flipped: 0 becomes 180 and -180
                                    // becomes 0, while 90 and 270 stay. Icons use this angle as a
                                    // Z rotation.
                                    if (angle.y == 0 || angle.y == -180)
                                    {
                                        angle.y += 180;
                                    }
                                }
                                break;

                        }
                        spawned.transform.localRotation = Quaternion.Euler(0, 0, angle.y);
                    }
                }

                if (isNotWalkable)
                {
                    switch (cornerData.CornerType)
                    {
                        case CornerTypes.Cross:
                        case CornerTypes.WallGrid:
                            // Cross and grid pieces pass -1 as the angle; T pieces pass the
                            // absolute value, so -180 becomes 180.
                            angle.y = -1;
                            break;
                        default:
                            angle.y = Mathf.Abs(angle.y);
                            break;
                    }
                    CheckAroundCornerAndDown(cornerTypes, new Vector2Int(data.Key.x, data.Key.y), (int)angle.y,darkZoneTileId,isEdge);
                    // Only EdgeA wall grids with a minimap get this extra icon.
                    if ((useMinimap && isNotWalkable && isEdge)&& cornerData.CornerType == CornerTypes.WallGrid)
                    {
                        // spawnDZ is set by any of the four angle keys, spawnUnderDZ by any of the
                        // four side keys.
                        var spawnDZ = cornerTypes["DarkZone0"] == 1 || cornerTypes["DarkZone90"] == 1 || cornerTypes["DarkZone180"] == 1 || cornerTypes["DarkZone270"] == 1;
                        var spawnUnderDZ = cornerTypes["DarkZoneU"] == 1 || cornerTypes["DarkZoneL"] == 1 || cornerTypes["DarkZoneR"] == 1 || cornerTypes["DarkZoneD"] == 1;
                        IMakeMiniMapIconable mapIconSpawner = MiniMap as IMakeMiniMapIconable;
                        var minimapPattern = MiniMap.Data.WallGrid;
                        // The weights favour Props[0] when a side key is set and Props[1] when an
                        // angle key is set. The spawnDZ weights are applied last, so Props[1] wins
                        // when both flags are set. The WallGrid pattern needs at least two props.
                        if (spawnUnderDZ)
                        {
                            minimapPattern.Props[0].Probability= 10;
                            minimapPattern.Props[1].Probability= 0;
                        }
                        if (spawnDZ)
                        {
                            minimapPattern.Props[0].Probability = 0;
                            minimapPattern.Props[1].Probability = 1;
                        }
                        minimapPattern.PickProp();
                        // PickProp has already run, but the icon is made only when one of the
                        // flags is set.
                        if (mapIconSpawner != null && (spawnDZ|| spawnUnderDZ))
                        {
                            if (mapIconSpawner.MakeMiniMapIcon(
                                ProcessData.MiniMap,
                                minimapPattern,
                                pos,
                                (int)ProcessData.Map.Height * Tmx.HierarchyCount + ProcessData.Map.Hierarchy,
                                CheckData, out var spawnedA))
                            {
                                // Later checks overwrite earlier ones, and the side block runs
                                // after the angle block: DarkZone0 and DarkZoneR both set give 90.
                                if (spawnDZ)
                                {
                                    if (cornerTypes["DarkZone0"] == 1)
                                        angle.y = 180;
                                    if (cornerTypes["DarkZone90"] == 1)
                                        angle.y = 90;
                                    if (cornerTypes["DarkZone180"] == 1)
                                        angle.y = 0;
                                    if (cornerTypes["DarkZone270"] == 1)
                                        angle.y = 270;
                                }
                                if (spawnUnderDZ)
                                {
                                    if (cornerTypes["DarkZoneU"] == 1)
                                        angle.y = 180;
                                    if (cornerTypes["DarkZoneR"] == 1)
                                        angle.y = 90;
                                    if (cornerTypes["DarkZoneD"] == 1)
                                        angle.y = 0;
                                    if (cornerTypes["DarkZoneL"] == 1)
                                        angle.y = 270;
                                }
                                spawnedA.transform.localRotation = Quaternion.Euler(0, 0, angle.y);
                            }
                        }
                    }
                }

                // No around-check is passed here.
                CheckObjectThemeMarker(cornerObject);
                checkDataAddOn?.AddOnMainProcess(cornerObject);
                checkDataAddOn?.AddOnMainProcess(new AutoRemoveCheckData()
                {
                    CheckObject = cornerObject,
                    LayerData = ProcessData.Map,
                    TmxPosition = new Vector2Int(data.Key.x, data.Key.y)
                }) ;
                // isNotWalkable is true for OutsideDarkWall and EdgeA tile types.
                checkDarkZoneParts(cornerTypes, cornerObject,isNotWalkable);
            }
        }

    }
}
