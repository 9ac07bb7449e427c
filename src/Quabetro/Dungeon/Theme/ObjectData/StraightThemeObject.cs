/*
 * Places straight wall parts through the wall-type base class and lets an optional add-on join
 * both phases. BeforeProcess builds one removal-check record and passes it to the add-on once for
 * each usable tile. MainProcess then hands that same record to the add-on, together with the
 * mini-map and pattern data, so BeforeProcess has to run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [Serializable, CreateAssetMenu(fileName = "StraightPart", menuName = "Theme/Wall Object Parts/Straight Part")]
    public class StraightThemeObject : WallTypeThemeObject<StraightPatternPack>, IReflectionProcess
    {
        public StraightThemeMiniMapData MiniMap;

        private AutoRemoveCheckData removeCheckData_;

        public override ThemeModuleTypes ThemeModuleType => ThemeModuleTypes.Straight;

        public override void BeforeProcess()
        {
            base.BeforeProcess();
            // RemovedPoints starts empty on every run, and this one record object is reused for
            // every tile and again in the main pass.
            removeCheckData_ = new AutoRemoveCheckData()
            {
                CheckObject = null,
                LayerData = ProcessData.Map,
                TmxPosition = Vector2Int.zero,
                RemovedPoints = new List<Vector2Int>()
            };

            // When CheckData does not implement the add-on interface this is null, so the loop
            // below still walks the tiles but calls nothing.
            var processToAddOn = CheckData as IThemeAddOnProcessData;
            var types = CheckData.TypesForProcess.ToArray();
            if (ProcessData.Map.GetUseableTiles(types, out var points))
            {
                foreach (var item in points)
                {
                    // Only TmxPosition changes between calls, so the add-on sees the record
                    // pointing at the current tile.
                    removeCheckData_.TmxPosition = item;
                    processToAddOn?.AddOnBeforeProcess(removeCheckData_);
                }
            }
        }

        public override void MainProcess()
        {
            base.MainProcess();
            var processToAddOn = CheckData as IThemeAddOnProcessData;
            // RemoveCheckData is assigned only in BeforeProcess, so without that call it reaches
            // the add-on as null.
            processToAddOn?.AddOnMainProcess<StraightMainProcessData>(new StraightMainProcessData()
            {
                host = this,
                ProcessData = ProcessData,
                MiniMap = MiniMap,
                CheckData = CheckData,
                Data = Data,
                AddOnProcess = processToAddOn,
                RemoveCheckData = removeCheckData_,
            });
        }
    }
}
