/*
 * Builds a stage from a single map. It records the frame and one randomly drawn area-0 map file as
 * used, loads that map, and passes it to StartFixer.FixStart with the master start areas. It then
 * places situations and returns a blueprint sized from the map's first layer. The second tuple
 * item is null.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon;
using Quabetro.Dungeon.Tiled;
using Master;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Quabetro
{
    /// <summary>
    ///  シングルステージ生成機
    /// </summary>
    public class SingleDungeonGenerator : IDungeonGenerator
    {
        public async UniTask<(Blueprint.Param, string)> GenerateAsync(CancellationToken token, MapStage masterData, IDungeonGenerator.Param param)
        {
            param.UsedFiles.Register(masterData.Frame);
            var lots = masterData.GetAreaFiles(areaNo: 0);
            var path = lots.RandomAt();
            param.UsedFiles.Register(path);

            var tmx = await TmxPool.Get<Tmx>(token, path);
            var tmxes = new List<Tmx>() { tmx };

            StartFixer.FixStart(tmxes, masterData.StartAreas);
            await SituationGenerator.Generate(token, tmxes, param.StoryNodes, masterData);
            var result = new Blueprint.Param()
            {
                StageSize = new Vector2Int(tmx.Map[0].Width, tmx.Map[0].Depth),
                Tmxes = tmxes
            };
            return (result, null);
        }
    }
}
