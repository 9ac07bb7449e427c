/*
 * Places wall-corner props for one map layer during theme generation. MainProcess asks the layer
 * map for corner entries and skips those whose pattern has no prop. For each of the eight outer
 * and inner corner kinds it spawns the prop at the tile centre under Container, turned to face its
 * corner. Alongside the prop it records neighbouring wall values for the dark-zone step, sets a
 * diagonal offset on a CornerWallAroundCheckProcess for the marker check, and can spawn a rotated
 * minimap icon. Each placed object then goes through the theme marker, the main add-on list (once
 * as the object, once wrapped in AutoRemoveCheckData) and checkDarkZoneParts, in that order.
 */
using Quabetro.Dungeon.Tiled;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CornerPart", menuName = "Theme/Wall Object Parts/Corner Part")]
    public class CornerThemeObject : WallTypeThemeObject<CornerPatternPack>, IReflectionProcess
    {
        /// <summary>
        /// Minimap pattern data for corners; when null, no icons are made and GetCorner receives a
        /// default minimap pack.
        /// </summary>
        public CornerThemeMiniMapData MiniMap;
        public override ThemeModuleTypes ThemeModuleType { get; } = ThemeModuleTypes.Corner;
        public override void MainProcess()
        {
            base.MainProcess();
            // Null when the check data carries no add-ons; the add-on calls below use ?. so they
            // are then skipped.
            IThemeAddOnProcessData checkDataAddOn = CheckData as IThemeAddOnProcessData;
            // Icons need both a minimap target on the process data and this asset's own minimap
            // data.
            bool useMinimap = ProcessData.MiniMap != null && MiniMap != null;
            // Each entry's key holds tile coordinates (x, y) and a size (width, height); its value
            // pairs the corner pattern with its minimap pattern. CheckData must be a
            // ThemeWallCheckData, because the as-cast result is cloned directly.
            foreach (var data in ProcessData.Map.GetCorner(ProcessData, Data, minimapPatternPack: MiniMap != null ? MiniMap.Data : default, (CheckData as ThemeWallCheckData).Clone()))
            {
                int centerType = ProcessData.WallMap.Get(data.Key.x, data.Key.y);
                // Collects wall values around the tile under the keys Center, A and B, for
                // checkDarkZoneParts at the end of the loop.
                var cornerTypes=new Dictionary<string,int> { { "Center", centerType } };
                // Tile y becomes negative Z in the scene, and the layer height sits on top of the
                // layer base: key (3, 5) gives (3, UnityY + Height, -5).
                Vector3 position = new Vector3(data.Key.x, ProcessData.Map.UnityY + ProcessData.Map.Height, -data.Key.y);
                GameObject cornerObject = null;
                Vector3 angle=Vector3.zero;
                var cornerData = data.Value.Corner;
                var minimapData = data.Value.MiniMap;
                // Entries without a prop are dropped before any object, checker or add-on work.
                if (cornerData.Pattern.Prop == null) continue;

                
                     // Fixed to true for every corner here.
                     bool checkWalkable = true;
                var checker = new CornerWallAroundCheckProcess(checkWalkable,cornerData.CornerType );
                checker.SetBaseData(new Vector2Int(data.Key.x, data.Key.y),
                            new Pattern() { width = cornerData.Pattern.width, height = cornerData.Pattern.height });
                switch (cornerData.CornerType)
                {
                    case CornerTypes.UpRight:
                    case CornerTypes.DownRight:
                    case CornerTypes.UpLeft:
                    case CornerTypes.DownLeft:
                    case CornerTypes.InnerDownLeft:
                    case CornerTypes.InnerDownRight:
                    case CornerTypes.InnerUpLeft:
                    case CornerTypes.InnerUpRight:
                        {
                            // Moves from the tile's corner to its centre, so (3, y, -5) becomes
                            // (3.5, y, -5.5).
                            Vector3 cornerPos = position + new Vector3(0.5f, 0, -0.5f);
                            cornerObject = Instantiate(cornerData.Pattern.Prop, cornerPos, new Quaternion(), Container);
                            // Each outer corner shares its neighbour samples and rotation with one
                            // inner corner, but the two get opposite diagonal check offsets:
                            // UpRight checks (1, -1) while InnerUpLeft checks (-1, 1).
                            switch (cornerData.CornerType)
                            {
                                case CornerTypes.UpRight:
                                case CornerTypes.InnerUpLeft:
                                    // A is the tile at x + 1, B the tile one row up at y - 1.
                                    cornerTypes.Add("A", ProcessData.WallMap.Get(data.Key.x + 1, data.Key.y));
                                    cornerTypes.Add("B", ProcessData.WallMap.Get(data.Key.x, data.Key.y - 1));
                                    angle = new Vector3(0, 0, 0);
                                    if (cornerData.CornerType== CornerTypes.UpRight) {
                                        checker.SetCheckOffset(new Vector2Int(1,-1));
                                    }
                                    else
                                    {
                                        checker.SetCheckOffset(new Vector2Int(-1,1));
                                    }
                                    break;
                                case CornerTypes.DownRight:
                                case CornerTypes.InnerDownLeft:
                                    cornerTypes.Add("A", ProcessData.WallMap.Get(data.Key.x, data.Key.y + 1));
                                    cornerTypes.Add("B", ProcessData.WallMap.Get(data.Key.x + 1, data.Key.y));
                                    angle = new Vector3(0, 90, 0);
                                    if (cornerData.CornerType == CornerTypes.DownRight)
                                    {
                                        checker.SetCheckOffset(new Vector2Int(1, 1));
                                    }
                                    else
                                    {
                                        checker.SetCheckOffset(new Vector2Int(-1, -1));
                                    }
                                    break;
                                case CornerTypes.UpLeft:
                                case CornerTypes.InnerUpRight:
                                    cornerTypes.Add("A", ProcessData.WallMap.Get(data.Key.x, data.Key.y - 1));
                                    cornerTypes.Add("B", ProcessData.WallMap.Get(data.Key.x - 1, data.Key.y));
                                    angle = new Vector3(0, 270, 0);
                                    if (cornerData.CornerType == CornerTypes.UpLeft)
                                    {
                                        checker.SetCheckOffset(new Vector2Int(-1, -1));
                                    }
                                    else
                                    {
                                        checker.SetCheckOffset(new Vector2Int(1, 1));
                                    }
                                    break;
                                case CornerTypes.DownLeft:
                                case CornerTypes.InnerDownRight:
                                    cornerTypes.Add("A", ProcessData.WallMap.Get(data.Key.x - 1, data.Key.y));
                                    cornerTypes.Add("B", ProcessData.WallMap.Get(data.Key.x, data.Key.y + 1));
                                    angle = new Vector3(0, 180, 0);
                                    if (cornerData.CornerType == CornerTypes.DownLeft)
                                    {
                                        checker.SetCheckOffset(new Vector2Int(-1, 1));
                                    }
                                    else
                                    {
                                        checker.SetCheckOffset(new Vector2Int(1, -1));
                                    }
                                    break;
                            }
                            // Applied after the switch so all eight kinds get their Y angle of 0,
                            // 90, 180 or 270 relative to Container.
                            cornerObject.transform.localRotation = Quaternion.Euler(angle);

                            if(ShowDebugInfo)
                                cornerObject.name = string.Format("Corner: {0} Key{1},{2}| {3} | {4},{5} |Rotation{6}", cornerData.CornerType,data.Key.width, data.Key.height, cornerData.CornerType, cornerData.Pattern.width, cornerData.Pattern.height, angle.y);
                            if (useMinimap)
                            {
                                // The layer index is Height times Tmx.HierarchyCount plus
                                // Hierarchy; for example, Height 2, count 4 and hierarchy 1 give
                                // 9. If MiniMap is not an IMakeMiniMapIconable the call yields
                                // null, ?? turns that into false, and spawned is not used.
                                if ((MiniMap as IMakeMiniMapIconable)?.MakeMiniMapIcon(ProcessData.MiniMap, minimapData, cornerPos, (int)ProcessData.Map.Height * Tmx.HierarchyCount + ProcessData.Map.Hierarchy, CheckData, out var spawned)??false)
                                {
                                    // Icons take the prop's Y angle as a Z rotation, with four of
                                    // the kinds turned a further 180 degrees: UpRight goes from 0
                                    // to 180 and DownLeft from 180 to 360, while DownRight stays
                                    // at 90.
                                    switch (cornerData.CornerType)
                                    {
                                        case CornerTypes.UpRight:
                                        case CornerTypes.DownLeft:
                                        case CornerTypes.InnerUpLeft:
                                        case CornerTypes.InnerDownRight:
                                            angle.y += 180;                                            
                                            break;
                                    }
                                    spawned.transform.localRotation = Quaternion.Euler(0, 0, angle.y);
                                }
                            }
                        } break;

                    default:
                        // Non-corner types produce no object, so they must skip the marker and
                        // add-on steps, which all expect cornerObject to be set.
                        continue;
                }

                
                // Corners hand the prepared around-check to the marker step.
                CheckObjectThemeMarker(cornerObject, checker);
                // The add-on dispatch chooses handlers by the argument's type, so this call
                // reaches IAddOnProcess<GameObject> entries and the next one reaches
                // IAddOnProcess<AutoRemoveCheckData> entries of the same main list.
                checkDataAddOn?.AddOnMainProcess(cornerObject);
                checkDataAddOn?.AddOnMainProcess(new AutoRemoveCheckData()
                {
                    CheckObject = cornerObject,
                    LayerData=ProcessData.Map,
                    TmxPosition=new Vector2Int(data.Key.x,data.Key.y)
                });

                // Passes false as the last argument, where SpecialThemeObject passes whether its
                // tile type is OutsideDarkWall or EdgeA.
                checkDarkZoneParts(cornerTypes, cornerObject, false);
            }
        }

    }


}
