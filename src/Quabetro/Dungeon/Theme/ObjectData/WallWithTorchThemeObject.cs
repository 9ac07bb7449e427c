/*
 * Builds wall-with-torch objects from the torch entries of the current layer. For each eligible
 * torch it instantiates a container prefab whose WallWithTorchStructure exposes slots. It fills
 * the pillar, the optional down part and the side walls from pattern data chosen by the torch's
 * Style and Gid. It then switches on the named torch lights and makes mini-map icons. Each
 * finished object gets a wall id and a facing record for theme marking. Finally it goes either to
 * the add-on or to the in-wall list kept by ThemeManager.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    /// Holds the slots of a wall-with-torch prefab; TorchContainer expects "Torch" under the
    /// pillar's first child, and is null until the pillar is placed.
    /// </summary>
    public class WallWithTorchStructure : MonoBehaviour
    {
        /// <summary>
        /// TorchContainer reads the first child of this slot, so the pillar placed here is where
        /// torch lights are searched for.
        /// </summary>
        public Transform PillarContainer;
        public Transform DownPartContainer;
        public Transform WallLeftContainer;
        public Transform WallRightContainer;

        public Transform TorchContainer => PillarContainer == null || PillarContainer.childCount == 0 ? null : PillarContainer.transform.GetChild(0).Find("Torch");

        /// <summary>
        /// Activates every transform under TorchContainer whose name contains any of the given
        /// numbers, including inactive ones. Matching is by substring, so "1" also turns on
        /// "Torch12". Nothing happens when there is no pillar or the torch node has no children.
        /// </summary>
        public void TryActiveTorchs(string[] activeTorchNumbers)
        {
            var torchsParent = TorchContainer;
            if (torchsParent == null || torchsParent.childCount == 0)
                return;

            // Passing true includes inactive children, and the array also contains torchsParent
            // itself.
            var allTorch = torchsParent.GetComponentsInChildren<Transform>(true);
            foreach (var torch in allTorch)
            {
                foreach (var number in activeTorchNumbers)
                {
                    if (torch.name.Contains(number))
                    {
                        torch.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
    }

    [Serializable, CreateAssetMenu(fileName = "WallWithTorch", menuName = "Theme/Wall Object Parts/Wall With Torch")]
    public class WallWithTorchThemeObject : WallTypeThemeObject<WallWithTorchPatternPack>, IReflectionProcess
    {
        public WallWithTorchThemeMiniMapData MiniMap;
        public override ThemeModuleTypes ThemeModuleType => ThemeModuleTypes.WallWithTorch;

        /// <summary>
        /// For each torch, the steps run in this order: filter, register once, resolve the wall id,
        /// instantiate the container, fill the slots, then hand off. A failed slot logs and skips
        /// the remaining steps for that torch.
        /// </summary>
        public override void MainProcess()
        {
            base.MainProcess();
            var checkData = CheckData as IThemeAddOnProcessData;
            var regex = new Regex("[a-zA-Z]*$");
            bool useMiniMap = ProcessData.MiniMap != null;
            // Torches whose LayerNo differs from the map's integer height are skipped below.
            int layerData = (int)ProcessData.Map.Height;
            var miniMapAroundCheckContainer = new Dictionary<Vector2Int, List<KeyValuePair<float, GameObject>>>();
            var currentIngameData = ProcessData;
            foreach (var item in currentIngameData.Tmx.GetObjects<Torch>())
            {
                if (item.IsLoser)
                    continue;

                if (item.LayerNo != layerData)
                    continue;

                if (!string.IsNullOrEmpty(item.Style) && !regex.IsMatch(item.Style))
                {
                    Debug.LogError($"Styleデータは不正な値が入っています！一文字で範囲はA - Oまで Tile:{item.OriginalPosition}");
                    continue;
                }

                // While the shared list exists, a torch already in it is skipped, so each torch is
                // processed at most once per list.
                if (ThemeManager.WallWithTorches != null)
                {
                    if (!ThemeManager.WallWithTorches.Contains(item))
                    {
                        ThemeManager.WallWithTorches.Add(item);
                    }
                    else
                    {
                        continue;
                    }
                }
                var torchRepOriginalPosition = new Vector2Int((int)item.OriginalPosition.x, (int)item.OriginalPosition.z);
                // In-wall torches use their mapped cell. Other torches use the original position
                // with x and z truncated, so (4.6, 0, 7.2) gives cell (4,7).
                var checkPosition = item.IsInWall ? item.MappingPosition : torchRepOriginalPosition;
                int centerId = ProcessData.WallMap.Get(checkPosition.x, checkPosition.y);
                var styleForProcess = (TileTypes)item.Gid;
                // Zero means the cell has no wall id yet. Cells inside the wall map get one set at
                // that cell, and cells outside the bounds take one from AutoNext.
                if (centerId == 0)
                {
                    if (!(checkPosition.x < ProcessData.WallMap.Width && checkPosition.x >= 0 && checkPosition.y < ProcessData.WallMap.Depth && checkPosition.y >= 0))
                    {
                        centerId = ProcessData.WallMap.AutoNext();
                    }
                    else
                    {
                        centerId = ProcessData.WallMap.AutoSet(checkPosition.x, checkPosition.y);
                    }
                }

                // Collects the ids used for the dark-zone check at the end of this iteration; only
                // the centre id is added.
                var miniMapAroundIdCheckContainer = new Dictionary<string, int>()
                    {
                        {"Center", centerId }
                    };

                // WallA is the style when the torch has no Style. The style selects the pillar
                // entry, while the Gid in styleForProcess selects the pillar variant, the down
                // part and the side walls.
                var style = TileTypes.WallA;
                if (!item.Style.IsNullOrEmpty() && !Enum.TryParse(item.Style, out style))
                {
                    if ((int)style > 80 || (int)style < 61)
                    {
                        Debug.LogError($"Styleデータは不正な値が入っています！一文字で範囲はA - Oまで Tile:{checkPosition}");
                        continue;
                    }
                }

                var initializedObj = Instantiate(Data.Container, item.UnityPosition(), item.UnityRotate(), Container);
                // The name ends with the Gid tile type, for example the container's name followed
                // by "_TorchSingle".
                initializedObj.name = $"{Data.Container.name}_{styleForProcess}";
                ProcessData.AllTorch.Add(item, initializedObj);

                var pillarWallProcess = new PillarWallAroundCheckProcess(default, null, styleForProcess);
                // The rotation selects the facing direction and the base cell. For example, cell
                // (4,7) rotated 180 gives base (3,8) facing up. Any other angle keeps the values
                // passed to the constructor.
                switch ((int)item.Rotate)
                {
                    case 0:
                        pillarWallProcess.SetFaceDirection(Vector2Int.down);
                        pillarWallProcess.SetBaseData(checkPosition, new Pattern() { width = 1, height = 1 });
                        break;
                    case 90:
                        pillarWallProcess.SetFaceDirection(Vector2Int.right);
                        pillarWallProcess.SetBaseData(checkPosition + new Vector2Int(0, 1), new Pattern() { width = 1, height = 1 });
                        break;
                    case 180:
                        pillarWallProcess.SetFaceDirection(Vector2Int.up);
                        pillarWallProcess.SetBaseData(checkPosition + new Vector2Int(-1, 1), new Pattern() { width = 1, height = 1 });
                        break;
                    case 270:
                        pillarWallProcess.SetFaceDirection(Vector2Int.left);
                        pillarWallProcess.SetBaseData(checkPosition + new Vector2Int(-1, 0), new Pattern() { width = 1, height = 1 });
                        break;
                }

                if (initializedObj.TryGetComponent<WallWithTorchStructure>(out var structure))
                {
                    // A pillar is placed only when a pillar entry matches the style and this asset
                    // has mini-map data. The mini-map entry itself may be missing, and then only
                    // the model is picked.
                    if (Data.Pillar.TryFind(i => i.TileType == style, out var gotWallData) && MiniMap != null)
                    {
                        MiniMap.Data.Pillar.TryFind(i => i.TileType == style, out var gotMiniMapData);
                        if (checkFaceAndReturnRandomPickResult(gotWallData, gotMiniMapData, styleForProcess, out var wallPutResult))
                        {
                            var pickedPillar = Instantiate(wallPutResult.Item1, structure.PillarContainer);
                            // A one-entry pattern wraps the picked icon name, so PickProp has a
                            // single candidate.
                            var miniMapData = new MiniMapPattern()
                            {
                                width = 1,
                                height = 1,
                                Props = new List<PropInfo<string>>()
                                {
                                    new PropInfo<string>()
                                    {
                                        Prop = wallPutResult.Item2,
                                        Probability = 10,
                                    }
                                },
                            };
                            miniMapData.PickProp();

                            if (useMiniMap)
                            {
                                var iconMethod = MiniMap as IMakeMiniMapIconable;
                                // For example, layer 2 with HierarchyCount 4 and hierarchy 1 gives
                                // icon layer 9; the icon is then turned about z by the torch's
                                // rotation.
                                var localHierarchy = item.LayerNo * Tmx.HierarchyCount + item.Hierarchy;
                                if (iconMethod != null && iconMethod.MakeMiniMapIcon(ProcessData.MiniMap, miniMapData, item.UnityPosition(), localHierarchy, CheckData, out var icon)) { icon.transform.localRotation = Quaternion.Euler(0, 0, item.Rotate); }
                            }

                            // Reset so the pillar sits at the slot origin whatever transform the
                            // prefab carries.
                            pickedPillar.transform.localPosition = Vector3.zero;
                            pickedPillar.transform.localRotation = Quaternion.identity;
                        }
                        else
                        {
                            Debug.LogError("Wall With Torchの Pillar [Prop] データが足りませんでした");
                            continue;
                        }
                    }

                    // The down part is chosen by the Gid type, not the Style, and only for torches
                    // flagged IncludeDownPart. A missing prop skips the rest of this torch.
                    if (item.IncludeDownPart && Data.DownPart.TryFind(i => i.TileType == styleForProcess, out var gotDownPartData))
                    {
                        gotDownPartData.Datas.PickProp();
                        if (gotDownPartData.Datas.Prop != null)
                        {
                            var newDownPart = Instantiate(gotDownPartData.Datas.Prop, Vector3.zero, Quaternion.identity, structure.DownPartContainer);
                            newDownPart.transform.localPosition = Vector3.zero;
                            newDownPart.transform.localRotation = Quaternion.identity;
                        }
                        else
                        {
                            Debug.LogError("Wall With Torchの DownPart [Prop] データが足りませんでした");
                            continue;
                        }
                    }

                    // Ground torches get no side walls, which matches the side-wall picker having
                    // no ground case.
                    if (styleForProcess != TileTypes.TorchGround)
                    {
                        // Wall tile detect
                        bool isWallTile(TileTypes tile) => ((int)tile >= 61 && (int)tile <= 80) || tile == TileTypes.WallA;
                        // These are neighbour cells in map coordinates, with top at y-1 and bottom
                        // at y+1. For example, cell (4,7) checks (4,6), (4,8), (3,7) and (5,7).
                        var wallDetectMapTop = ProcessData.Map.Get(checkPosition.x, checkPosition.y - 1);
                        var wallDetectMapBottom = ProcessData.Map.Get(checkPosition.x, checkPosition.y + 1);
                        var wallDetectMapLeft = ProcessData.Map.Get(checkPosition.x - 1, checkPosition.y);
                        var wallDetectMapRight = ProcessData.Map.Get(checkPosition.x + 1, checkPosition.y);

                        //上下、もしくは左右に壁がある場合、横の壁を生成する
                        if ((isWallTile((TileTypes)wallDetectMapTop) && isWallTile((TileTypes)wallDetectMapBottom)) ||
                            (isWallTile((TileTypes)wallDetectMapLeft) && isWallTile((TileTypes)wallDetectMapRight)))
                        {
                            //左右の壁
                            tryCreateSideWall(new int[] { wallDetectMapLeft, wallDetectMapTop }, Data.Wall, structure.WallLeftContainer, styleForProcess);
                            // The left slot takes its wall entry from the left or top neighbour's
                            // type, and the right slot from the right or bottom neighbour's type.
                            // This way a vertical run is matched through its top and bottom cells.
                            tryCreateSideWall(new int[] { wallDetectMapRight, wallDetectMapBottom }, Data.Wall, structure.WallRightContainer, styleForProcess);
                        }
                    }

                    if (!string.IsNullOrEmpty(item.Torchs))
                    {
                        // A comma list such as "1,3" becomes {"1","3"}, and a value without commas
                        // is used as one number.
                        structure.TryActiveTorchs(item.Torchs.Contains(',') ? item.Torchs.Split(',', StringSplitOptions.None) : new string[] { item.Torchs });
                    }
                }
                else
                {
                    Debug.LogError($"Wall With Torchの コンポーネントは{initializedObj}(Container)に付けていません");
                    // Without the structure component no slot can be filled, so the container is
                    // destroyed and the torch skipped.
                    Destroy(initializedObj);
                    continue;
                }

                // Ground torches are flagged IsGround, and IncludeDownPart is passed on as
                // ForceProcess.
                checkData?.AddOnMainProcess(new RemoveWallWithTorchWallBaseData()
                {
                    CheckObject = initializedObj,
                    TmxPosition = item.MappingPosition,
                    LayerData = ProcessData.Map,
                    IsGround = styleForProcess == TileTypes.TorchGround,
                    ForceProcess = item.IncludeDownPart,
                    Torchs = item.Torchs
                });

                CheckObjectThemeMarker(initializedObj, pillarWallProcess);
                // In-wall torches are collected on ThemeManager instead of going to the add-on's
                // main pass.
                if (item.IsInWall)
                {
                    ThemeManager.InWallWallWithTorches.Add(initializedObj);
                }
                else
                {
                    checkData?.AddOnMainProcess(initializedObj);
                }
                checkDarkZoneParts(miniMapAroundIdCheckContainer, initializedObj);
            }
        }

        /// <summary>
        /// Picks the pillar model by Gid from the Single, Double or Ground list. When mini-map data
        /// exists, it also picks the icon name from the matching list. Any other tile type leaves
        /// that half empty. Returns true when either half was picked.
        /// </summary>
        private bool checkFaceAndReturnRandomPickResult(PillarData<GameObject> data, PillarData<string> miniMapData, TileTypes tileType, out (GameObject, string) result)
        {
            result = default;
            switch (tileType)
            {
                case TileTypes.TorchSingle:
                    data.Single.PickProp();
                    result.Item1 = data.Single.Prop;
                    break;
                case TileTypes.TorchDouble:
                    data.Double.PickProp();
                    result.Item1 = data.Double.Prop;
                    break;
                case TileTypes.TorchGround:
                    data.Ground.PickProp();
                    result.Item1 = data.Ground.Prop;
                    break;
            }

            // Without mini-map data, only the model decides the result.
            if (miniMapData == null)
            {
                (var model, var icon) = result;
                return model != null || icon != null;
            }

            switch (tileType)
            {
                case TileTypes.TorchSingle:
                    miniMapData.Single.PickProp();
                    result.Item2 = miniMapData.Single.Prop;
                    break;
                case TileTypes.TorchDouble:
                    miniMapData.Double.PickProp();
                    result.Item2 = miniMapData.Double.Prop;
                    break;
                case TileTypes.TorchGround:
                    miniMapData.Ground.PickProp();
                    result.Item2 = miniMapData.Ground.Prop;
                    break;
            }

            {
                (var model, var icon) = result;
                return model != null || icon != null;
            }
        }

        /// <summary>
        /// This is the side-wall picker, and it handles only Single and Double. Other types return
        /// false without a log.
        /// </summary>
        private bool checkFaceAndReturnRandomPickResult(WallData<GameObject> data, TileTypes tileType, out GameObject result)
        {
            result = null;
            switch (tileType)
            {
                case TileTypes.TorchSingle:
                    data.Single.PickProp();
                    result = data.Single.Prop;
                    if (result == null)
                    {
                        Debug.LogError($"Wall With Torch Single のデータが足りません！");
                    }
                    break;
                case TileTypes.TorchDouble:
                    data.Double.PickProp();
                    result = data.Double.Prop;
                    if (result == null)
                    {
                        Debug.LogError($"Wall With Torch Double のデータが足りません！");
                    }
                    break;
            }
            return result != null;
        }

        /// <summary>
        /// Uses the first wall entry whose type is one of the neighbour ids; when none matches,
        /// nothing is created and nothing is logged.
        /// </summary>
        private void tryCreateSideWall(IList<int> usableIds, List<WallData<GameObject>> data, Transform container, TileTypes gid)
        {
            if (data.TryFind(i => usableIds.Contains((int)i.TileType), out var gotData))
            {
                if (!checkFaceAndReturnRandomPickResult(gotData, gid, out var pickResult))
                {
                    Debug.LogError("Wall With Torchの Wall [Prop] データが足りませんでした");
                    return;
                }
                var newWall = Instantiate(pickResult, Vector3.zero, Quaternion.identity, container);
                newWall.transform.localPosition = Vector3.zero;
                newWall.transform.localRotation = Quaternion.identity;
                // Multiplies the prefab's own scale by the entry's Scale on each axis; for
                // example, (1,1,1) with Scale (1,2,1) gives (1,2,1).
                newWall.transform.localScale = Vector3.Scale(newWall.transform.localScale, gotData.Scale);
            }
        }
    }
}
