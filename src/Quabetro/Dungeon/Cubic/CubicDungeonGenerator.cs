using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Master;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using MetaData = Quabetro.Dungeon.Tiled.MetaMap.MetaData;

namespace Quabetro.Dungeon.Cubic
{
    /// <summary>
    /// Builds a Cubic stage (MapStage with a Budget) from a meta map (MapStage.MetaMapId, drawn by weight):
    /// assigns area files within the budget, loads them, links and activates them, puts attach rooms in
    /// (at most the section budget, none set = no limit), places the areas in 3-D, lays the corridors and
    /// walls, fixes the start and places the situations. A failed try starts again from the meta map.
    /// </summary>
    public class CubicDungeonGenerator : IDungeonGenerator
    {
        public static int AttemptLimits = 40;

        public async UniTask<(Blueprint.Param, string)> GenerateAsync(CancellationToken token, MapStage masterData, IDungeonGenerator.Param param)
        {
            var metaMaps = Game.G.FindMetaMapById(masterData.MetaMapId);
            for (int attempt = 0; attempt <= AttemptLimits; attempt++)
            {
                var name = new WeightedLotteryBox<Master.MetaMap>(metaMaps.Select(v => (v, v.Weight))).Pick().Name;
                var meta = await TmxPool.Get<MetaData>(token, name);
                param.UsedFiles?.Register(name);
                var lots = meta.Finalize(masterData, Enumerable.Empty<string>(), IMetaData.CalcAreaBudget(masterData)).ToList();
                await meta.LoadTmx(token);
                meta.FixFrame(masterData);
                var tmxes = meta.GetTmxes().ToList();
                var sections = IMetaData.CalcSectionBudget(masterData);
                await AttachRoomPlacer.Place(token, tmxes, masterData, sections > 0 ? sections : int.MaxValue, lots.Select(v => v.FileName));

                var stage = new Stage(meta);
                if (stage.PlaceArea(attempt) && await stage.MappingCorridor(token, attempt))
                {
                    stage.MappingWall();
                    stage.FixStart();
                    if (await SituationGenerator.Generate(token, tmxes, param.StoryNodes, masterData))
                    {
                        return (new Blueprint.Param
                        {
                            StageSize = new Vector2Int(stage.Width, stage.Depth),
                            Tmxes = tmxes,
                            Corridors = stage.Layers,
                            AdditionalObjects = stage.AdditionalObjects,
                        }, null);
                    }
                }
                Logger.Log($"[{name}] try {attempt} failed.", nameof(CubicDungeonGenerator));
                TmxPool.Release(meta);
            }
            return (null, $"{AttemptLimits + 1} tries of the meta map {masterData.MetaMapId} failed.");
        }
    }
}
