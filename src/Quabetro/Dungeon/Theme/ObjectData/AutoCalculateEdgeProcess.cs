/*
 * Runs the wall map's automatic edge calculation with the asset's check data, first checking that
 * start tile types are configured, and can optionally time the run.
 */
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;
using System.Diagnostics;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    [System.Serializable, CreateAssetMenu(fileName = "AutoCalculateEdgeAddOnProcess", menuName = "Theme/AddOnProcess/Auto Calculate Edge")]
    public class AutoCalculateEdgeProcess : ThemeAddOnProcessBase<WallTypeThemeProcessInput>
    {
        public AutoCalculateEdgeCheckData AutoProcessCheckData;

        public override void AddOnProcess(WallTypeThemeProcessInput data)
        {
            // With no start tile types it logs an error and returns, leaving the map unchanged.
            if (AutoProcessCheckData.FirstStartTileTypes.Length == 0)
            {
                Logger.LogError($"[{data.OwnerTypeInfo.GetTileType()}]::FirstStartTileTypesデータは設定されていません！　自動にEdgeの処理が失敗しました");
                return;
            }

            if (AutoProcessCheckData.UseOwnerTileTypeAsReplaceNextId)
            {
                // This writes to the serialized field, so the owner's tile type stays there for
                // later calls.
                AutoProcessCheckData.ReplaceNextId = data.OwnerTypeInfo.GetTileType();
            }
            
            if (ShowTimer)
            {
                var s = new Stopwatch();
                s.Start();

                data.Map.AutoCalculateEdge(AutoProcessCheckData);
                
                s.Stop();

                // Milliseconds divided by 1000 give seconds; for example, 1500 ms is logged as
                // 1.5.
                Logger.Log($"[{name}] AutoCalculateEdgeProcessの処理時間：{s.ElapsedMilliseconds / 1000f}", "ThemeManager");
            }
            else
            {
                data.Map.AutoCalculateEdge(AutoProcessCheckData);
            }
        }
    }
}
