/*
 * Holds the generic processing units that turn a tile map into theme objects. BaseThemeObjectData
 * keeps the data payload and logging. ThemeObjectData adds replacement with a saved default and a
 * view of the check data's tile types. The floor and wall subclasses run DoProcess by first
 * initializing CheckData, then storing the input, then forwarding each stage to CheckData's add-on
 * hooks when it has them. After that, theme markers in spawned objects are turned into props. The
 * wall unit also filters markers against the map, reads the eight neighbours of a cell to decide
 * which "DarkZone" child parts to show, and picks an edge rotation from pattern sizes.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using Quabetro.Dungeon.Tiled;
using System.Linq;
using Quabetro.Dungeon.Theme.Item;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    /// <summary>
    ///     Data and Prop
    /// </summary>
    public class BaseThemeObjectData<T> : ScriptableObject, IHierarchy
    {
        [Header("データの詳細設定を表示する")]
        public bool ShowAdvanceData = false;

        /// <summary>
        /// The payload that is in use. Replace swaps it, and DefaultData keeps the value it had
        /// before the first swap.
        /// </summary>
        [HorizontalLine(2, EColor.Yellow)] public T Data = default;

        protected T DefaultData = default;

        [SerializeField]
        public virtual ThemeModuleTypes ThemeModuleType
        {
            // The base answer is WalkableFloor. Subclasses override it to report another module
            // type.
            get { return ThemeModuleTypes.WalkableFloor; }
        }

        public int Hierarchy { get; set; }

        [Header("デバッグ情報を出すかどうか")] public bool ShowDebugInfo = false;

        public void ResetDataToDefault()
        {
            // Restores the value saved by the first Replace and then clears the saved copy, so the
            // next Replace saves again. If Replace was never called, Data becomes default.
            this.Data = this.DefaultData;
            DefaultData = default;
        }

        public void Log(string log)
        {
            // Outside play mode, messages go to the Unity console. In play mode they go to Logger
            // under the "ThemeManager" tag.
            if (!Application.isPlaying)
            {
                UnityEngine.Debug.Log(log);
            }
            else
            {
                Logger.Log(log, "ThemeManager");
            }
        }

        public void ShowProcessName()
        {
            Log(GetType().Name);
        }
    }

    /// <summary>
    ///     基本的のThemeObjectは床、天井、側面と角の組み合わせ
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [System.Serializable]
    public abstract class ThemeObjectData<T> : BaseThemeObjectData<T>, IThemeReplaceable<T>, IEnableGetThemeTypes
    {
        public Transform Container { get; set; }

        [ShowIf("ShowAdvanceData")]
        [Header("判定データ")]
        public ThemeCheckData CheckData;

        public virtual void Replace(T targetType)
        {
            // The current Data is saved only while no default is stored, so a chain of Replace
            // calls still keeps the first value for ResetDataToDefault.
            if (DefaultData == null)
            {
                DefaultData = Data;
            }

            this.Data = targetType;
        }

        public ThemeModuleTypes GetThemeModuleType()
        {
            return ThemeModuleType;
        }

        public TileTypes GetTileType()
        {
            return CheckData.TileType;
        }

        public string GetProcessClassName()
        {
            return GetType().Name;
        }

        public (TileTypes, ThemeModuleTypes, List<TileTypes>) GetTypePack()
        {
            // CheckData must be set. The list is handed out as the object itself, so changes made
            // by a caller reach the asset.
            return (CheckData.TileType,
                ThemeModuleType,
                CheckData.TypesForProcess
            );
        }
    }

    /// <summary>
    /// Floor　type の処理することに使われている処理ユニット
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [System.Serializable]
    public abstract class FloorTypeThemeObject<T> : ThemeObjectData<T>,IThemeProcess<FloorTypeThemeProcessInput>,IBindThemeMaker,ISpawnContainer
    {
        [HideInInspector]
        public FloorTypeThemeProcessInput ProcessData { get; set; }

        public DungeonThemeData DungeonThemeData { get; set; } = null;

        public virtual void DoProcess(FloorTypeThemeProcessInput data)
        {
            // DataInit runs first so that TypesForProcess already holds TileType when the stages
            // run. ProcessData is set before BeforeProcess because every stage reads it.
            this.CheckData.DataInit();
            ProcessData = data;
            BeforeProcess();
            MainProcess();
            EndProcess();
        }

        public virtual void BeforeProcess()
        {
            // Each stage does nothing unless CheckData implements the add-on interface.
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnBeforeProcess<FloorTypeThemeProcessInput>(ProcessData);
            }
        }

        public virtual void MainProcess()
        {
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnMainProcess<FloorTypeThemeProcessInput>(ProcessData);
            }
        }

        public virtual void EndProcess()
        {
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnEndProcess<FloorTypeThemeProcessInput>(ProcessData);
            }
        }

        public virtual void CheckObjectThemeMarker(GameObject g)
        {
            if (g == null)
            {
                return;
            }

            // Markers on inactive children are included.
            DungeonThemeMarker[] markers = g.GetComponentsInChildren<DungeonThemeMarker>(true);
            // The default interface method RandomCreateThemeItem can only be reached through a
            // reference typed as the interface, not through this directly.
            IBindThemeMaker bindThemeMaker = this;
            foreach (var tm in markers)
            {
                if (bindThemeMaker == null)
                {
                    continue;
                }

                bindThemeMaker.RandomCreateThemeItem(tm);
            }
        }
    }

    [System.Serializable]
    public abstract class WallTypeThemeObject<T> : ThemeObjectData<T>, IThemeProcess<WallTypeThemeProcessInput>, IBindThemeMaker,ISpawnContainer
    {
        [HideInInspector]
        public WallTypeThemeProcessInput ProcessData { get; set; }

        public DungeonThemeData DungeonThemeData { get; set; } = null;
        public virtual void DoProcess(WallTypeThemeProcessInput data)
        {
            this.CheckData.DataInit();
            ProcessData=data;
            BeforeProcess();
            MainProcess();
            EndProcess();
        }

        public virtual void BeforeProcess()
        {
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnBeforeProcess<WallTypeThemeProcessInput>(this.ProcessData);
            }
        }

        public virtual void MainProcess()
        {
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnMainProcess<WallTypeThemeProcessInput>(this.ProcessData);
            }
        }

        public virtual void EndProcess()
        {
            if (this.CheckData is IThemeAddOnProcessData data)
            {
                data.AddOnEndProcess<WallTypeThemeProcessInput>(this.ProcessData);
            }
        }

        public virtual void CheckObjectThemeMarker(GameObject g,AroundCheckProcess process=null)
        {
            if (g == null)
            {
                return;
            }
            DungeonThemeMarker[] markers = g.GetComponentsInChildren<DungeonThemeMarker>(true);
            IBindThemeMaker bindThemeMaker = this;
            
            foreach (var tm in markers)
            {
                // The map check applies only to items that ask for it and only when a process is
                // supplied. Other markers go straight to prop creation.
                if (tm.ThemeItem.Item.CheckIsCanSpawnUseTmxData && process != null)
                {
                    process.SetAvoidTileTypes(tm.ThemeItem.Item.AvoidTileTypes);
                    // A marker whose position fails the check against the current map is skipped,
                    // and no prop is created for it.
                    if (!process.IsCanSpawnObject(ProcessData.Map))
                    {
                        // When dumping is enabled and the check changed something, the map is
                        // written to a file named after the current tick count, whether or not the
                        // spawn passes.
                        if (process.DumpLogFile && process.hasAnyChange)
                        {
                            this.ProcessData.Map.DumpToFile($"{System.DateTime.Now.Ticks}.tmx");
                        }

                        continue;
                    }
                    else
                    {
                        if (process.DumpLogFile && process.hasAnyChange)
                        {
                            this.ProcessData.Map.DumpToFile($"{System.DateTime.Now.Ticks}.tmx");
                        }
                    }
                }
                if (bindThemeMaker == null)
                {
                    continue;
                }
                bindThemeMaker.RandomCreateThemeItem(tm);
            }
        }


        protected void checkDarkZoneParts(Dictionary<string, int> groupIdDic, GameObject partent,
            bool checkDarkZone = false)
        {
            // Only direct children are visited, not deeper descendants.
            foreach (Transform childTransform in partent.transform)
            {
                if (checkDarkZone &&
                    childTransform.name.Contains("DarkZone") &&
                    groupIdDic.ContainsKey(childTransform.name))
                {
                    // A child is turned on when its entry is 1 and off for any other value. For
                    // example "DarkZoneD" set to 0 is hidden. Children with no entry keep their
                    // current state.
                    childTransform.gameObject.SetActive(groupIdDic[childTransform.name] == 1);
                }
            }
        }

        public Vector3 GetEdgeObjectFaceWithFaceData(bool isNeedRotate, Pattern pattern)
        {
            // The checks run in a fixed order and the first match wins. A pattern with width 1 and
            // height 1 matches the height 1 test first and faces (0, 180, 0). If nothing matches,
            // the result stays zero.
            Vector3 finalResult = new Vector3(0, 0, 0);
            if (pattern.width == 3)
            {
                finalResult = Vector3.zero;
            }
            else if (pattern.height == 3)
            {
                finalResult = new Vector3(0, 90, 0);
            }
            else if (pattern.width == 2)
            {
                finalResult = new Vector3(0, 0, 0);
            }
            else if (pattern.height == 2)
            {
                finalResult = new Vector3(0, 90, 0);
            }
            else if (pattern.height == 1)
            {
                finalResult = new Vector3(0, 180, 0);
            }
            else if (pattern.height == -1)
            {
                finalResult = Vector3.zero;
            }
            else if (pattern.width == 1)
            {
                finalResult = new Vector3(0, 90, 0);
            }
            else if (pattern.width == -1)
            {
                finalResult = new Vector3(0, 270, 0);
            }

            return finalResult;
        }

        /// <summary>
        /// Reads the map values of the eight cells around pointForCheck and marks "DarkZone" keys
        /// in data with 1 for each neighbour whose value is in canShowArr. The rotation decides
        /// which neighbour drives which key. It never clears a key, except for the corner merge in
        /// the default case.
        /// </summary>
        protected void CheckAroundCornerAndDown(Dictionary<string, int> data, Vector2Int pointForCheck,
            int rotationAngle,
            int[] canShowArr,bool hasCombineCorner = false)
        {
            //上、下、左、右
            //左下、左上、右下、右上

            bool IsCanShow(int input)
            {
                // A null or empty list means no neighbour can show.
                if (canShowArr == null||canShowArr.Length==0)
                {
                    return false;
                }

                for (int i = 0; i < canShowArr.Length; i++)
                {
                    if (input == canShowArr[i])
                    {
                        return true;
                    }
                }

                return false;
            }

            var pDown = this.ProcessData.Map.Get(pointForCheck.x, pointForCheck.y - 1);
            var pUp = this.ProcessData.Map.Get(pointForCheck.x, pointForCheck.y + 1);
            var pLeft = this.ProcessData.Map.Get(pointForCheck.x - 1, pointForCheck.y);
            var pRight = this.ProcessData.Map.Get(pointForCheck.x + 1, pointForCheck.y);

            var pLeftDown = this.ProcessData.Map.Get(pointForCheck.x - 1, pointForCheck.y - 1);
            var pLeftUp = this.ProcessData.Map.Get(pointForCheck.x - 1, pointForCheck.y + 1);
            var pRightDown = this.ProcessData.Map.Get(pointForCheck.x + 1, pointForCheck.y - 1);
            var pRightUp = this.ProcessData.Map.Get(pointForCheck.x + 1, pointForCheck.y + 1);

            switch (rotationAngle)
            {
                case 270:
                    // At 270 the right neighbour drives "DarkZoneD", at 180 the lower one, at 90
                    // the left one and at 0 the upper one. The diagonal neighbours are remapped to
                    // the corner key pairs in the same way.
                    if (IsCanShow(pRight))
                    {
                        data["DarkZoneD"] = 1;
                    }

                    if (IsCanShow(pLeftDown))
                    {
                        data["DarkZoneUR"] = 1;
                        data["DarkZoneRU"] = 1;
                    }

                    if (IsCanShow(pRightDown))
                    {
                        data["DarkZoneDL"] = 1;
                        data["DarkZoneLD"] = 1;
                    }

                    if (IsCanShow(pLeftUp))
                    {
                        data["DarkZoneUL"] = 1;
                        data["DarkZoneLU"] = 1;
                    }

                    if (IsCanShow(pRightUp))
                    {
                        data["DarkZoneDR"] = 1;
                        data["DarkZoneRD"] = 1;
                    }


                    break;
                case 180:
                    if (IsCanShow(pDown))
                    {
                        data["DarkZoneD"] = 1;
                    }

                    if (IsCanShow(pLeftDown))
                    {
                        data["DarkZoneDL"] = 1;
                        data["DarkZoneLD"] = 1;
                    }

                    if (IsCanShow(pRightDown))
                    {
                        data["DarkZoneDR"] = 1;
                        data["DarkZoneRD"] = 1;
                    }

                    if (IsCanShow(pLeftUp))
                    {
                        data["DarkZoneUR"] = 1;
                        data["DarkZoneRU"] = 1;
                    }

                    if (IsCanShow(pRightUp))
                    {
                        data["DarkZoneUL"] = 1;
                        data["DarkZoneLU"] = 1;
                    }


                    break;
                case 90:
                    if (IsCanShow(pLeft))
                    {
                        data["DarkZoneD"] = 1;
                    }

                    if (IsCanShow(pLeftDown))
                    {
                        data["DarkZoneDR"] = 1;
                        data["DarkZoneRD"] = 1;
                    }

                    if (IsCanShow(pRightDown))
                    {
                        data["DarkZoneUL"] = 1;
                        data["DarkZoneLU"] = 1;
                    }

                    if (IsCanShow(pLeftUp))
                    {
                        data["DarkZoneDL"] = 1;
                        data["DarkZoneLD"] = 1;
                    }

                    if (IsCanShow(pRightUp))
                    {
                        data["DarkZoneUR"] = 1;
                        data["DarkZoneRU"] = 1;
                    }


                    break;
                case 0:
                    if (IsCanShow(pUp))
                    {
                        data["DarkZoneD"] = 1;
                    }

                    if (IsCanShow(pLeftDown))
                    {
                        data["DarkZoneUL"] = 1;
                        data["DarkZoneLU"] = 1;
                    }

                    if (IsCanShow(pRightDown))
                    {
                        data["DarkZoneUR"] = 1;
                        data["DarkZoneRU"] = 1;
                    }

                    if (IsCanShow(pLeftUp))
                    {
                        data["DarkZoneDR"] = 1;
                        data["DarkZoneRD"] = 1;
                    }

                    if (IsCanShow(pRightUp))
                    {
                        data["DarkZoneDL"] = 1;
                        data["DarkZoneLD"] = 1;
                    }


                    break;
                default:
                    // Any angle other than 0, 90, 180 or 270 lands here. Each side drives its own
                    // key, and the lower neighbour sets "DarkZoneU".
                    if (IsCanShow(pUp))
                    {
                        data["DarkZoneD"] = 1;
                    }

                    if (IsCanShow(pLeft))
                    {
                        data["DarkZoneL"] = 1;
                    }

                    if (IsCanShow(pRight))
                    {
                        data["DarkZoneR"] = 1;
                    }

                    if (IsCanShow(pDown))
                    {
                        data["DarkZoneU"] = 1;
                    }

                    // Keys are read with the indexer, so data must already contain DarkZoneD, L, U
                    // and R, or a KeyNotFoundException is thrown. The pairs are tested in order
                    // and each merge clears its two sides. With D, L and R set, D and L become
                    // "DarkZone0", and R stays alone because D is already cleared when the D+R
                    // test runs.
                    if (hasCombineCorner)
                    {
                        if (data["DarkZoneD"] == 1 &&
                            data["DarkZoneL"] == 1)
                        {
                            data["DarkZoneD"] = 0;
                            data["DarkZoneL"] = 0;
                            data["DarkZone0"] = 1;
                        }

                        if (data["DarkZoneU"] == 1 &&
                            data["DarkZoneL"] == 1)
                        {
                            data["DarkZoneU"] = 0;
                            data["DarkZoneL"] = 0;
                            data["DarkZone90"] = 1;
                        }

                        if (data["DarkZoneR"] == 1 &&
                            data["DarkZoneU"] == 1)
                        {
                            data["DarkZoneR"] = 0;
                            data["DarkZoneU"] = 0;
                            data["DarkZone180"] = 1;
                        }

                        if (data["DarkZoneD"] == 1 &&
                            data["DarkZoneR"] == 1)
                        {
                            data["DarkZoneD"] = 0;
                            data["DarkZoneR"] = 0;
                            data["DarkZone270"] = 1;
                        }
                    }

                    if (IsCanShow(pLeftDown))
                    {
                        data["DarkZoneDL"] = 1;
                        data["DarkZoneLD"] = 1;
                    }

                    if (IsCanShow(pRightDown))
                    {
                        data["DarkZoneUL"] = 1;
                        data["DarkZoneLU"] = 1;
                    }

                    if (IsCanShow(pLeftUp))
                    {
                        data["DarkZoneDR"] = 1;
                        data["DarkZoneRD"] = 1;
                    }

                    if (IsCanShow(pRightUp))
                    {
                        data["DarkZoneUR"] = 1;
                        data["DarkZoneRU"] = 1;
                    }


                    break;
            }
        }
    }
}
