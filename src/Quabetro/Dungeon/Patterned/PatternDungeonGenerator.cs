/*
 * Builds a dungeon blueprint by retrying whole layouts on one Stage until every step succeeds.
 * Each attempt clears the stage, places fixed and then additional areas, connects the areas and
 * the additional corridors, fixes the start area and generates situations. Any failing step
 * releases that attempt's Tmx objects to TmxPool and starts over. Only after a successful attempt
 * are areas and walls mapped and curtain objects built from the collected routes, which go into a
 * separate global Tmx appended to the area list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled;
using UnityEngine;
using static Game.Marker;
using Quabetro.Dungeon.Tiled.Enums;
using Object = System.Object;
using Logger = Quabetro.Dungeon.Logger;

namespace Quabetro.Dungeon.Patterned
{
    public partial class PatternDungeonGenerator : IDungeonGenerator
    {
        /// <summary>
        /// *** ステージの生成に失敗した場合はこれで失格
        /// </summary>
        public static int AttemptLimits = 40;

        /// <summary>
        /// 全区画を必ず連結する
        /// </summary>
        public static bool DirectConnectAll;

        public async UniTask<(Blueprint.Param, string)> GenerateAsync(System.Threading.CancellationToken token,
            Master.MapStage masterData, IDungeonGenerator.Param param)
        {
            await Tmx.Validate(token, masterData);

            var lots = AreaGroups.Create(masterData);
            var stage = await Stage.Create(token, masterData);

            var areas = new List<Tmx>();
            var rectsDirs = new List<Route>();

            var globalTmx = new Tmx("global");

            // （配置される区画に依存する）マスタデータに記載された道を配置して、
            // ランダムに配置される道を検査する.
            // 失敗したら固定予定区画を配置するところからやり直す.

            int count = 0;
            var succeeded = false;
            // count is tested before it is incremented, from 0 up to AttemptLimits, so with 40 the
            // loop body can run 41 times.
            while (count++ <= AttemptLimits)
            {
                // たまにスタートのマーカーが残ってることがあるので初期化
                stage.Clear();

                areas = await stage.PlaceFixedAreas(token, masterData, lots, param.UsedFiles);

                // A null list means placement failed; at this point areas holds only the fixed
                // areas, which are released before retrying.
                var (v, corridors, additionalCorridors) = await stage.PlaceAdditionalAreas(token, masterData, lots, areas);
                if (v == null)
                {
                    Logger.Log("追加区画の配置に失敗.", "DungeonGenerator");
                    TmxPool.Release(areas);
                    continue;
                }
                areas.AddRange(v);

                rectsDirs = stage.Connect(areas, masterData);
                if (rectsDirs.IsEmpty())
                {
                    Logger.Log("固定区画の連結に失敗.", "DungeonGenerator");
                    TmxPool.Release(areas);
                    continue;
                }

                if (!stage.Connect(additionalCorridors, out var additionalRects))
                {
                    Logger.Log("追加区画の連結に失敗.", "DungeonGenerator");
                    TmxPool.Release(areas);
                    continue;
                }

                // Routes from both connect steps are kept together, since all of them feed the
                // curtain objects built after the loop.
                rectsDirs.AddRange(additionalRects);

                // 開始地点の修正
                StartFixer.FixStart(areas, masterData.StartAreas);

                // シチュエーション生成
                if (await SituationGenerator.Generate(token, areas, param.StoryNodes, masterData))
                {
                    succeeded = true;
                    break;
                }
                Logger.Log("シチュエーションの生成に失敗.", "DungeonGenerator");
                TmxPool.Release(areas);
            }

            if (!succeeded)
            {
                // The last attempt's stage is written to failed.tmx before the exception ends
                // generation.
                stage.ToTmxLayer().DumpToFile("failed.tmx");
                throw new Exception(D($"{AttemptLimits} 回失敗.\nfailed.tmx に最後の試行をダンプしました.").Text);
            }

            // Tiles are written only for the successful attempt, with area mapping before wall
            // mapping.
            stage.Mapping(areas);
            stage.MappingWall();

            // 鎧戸生成
            globalTmx.AddObjects(rectsDirs.SelectMany(route => route.RouteToMapUiCurtain())
                .Select(rect => new MapUiCurtain()
                {
                    Position = rect.Position,
                    Scale = rect.Size,
                }));
            // The global Tmx is appended only after the loop, so no failed attempt ever releases
            // it with its areas.
            areas.Add(globalTmx);

            // The string element is null on this path; failures end in the exception above
            // instead.
            return (new()
            {
                StageSize = new Vector2Int(stage.Width, stage.Depth),
                Tmxes = areas,
                Corridor = stage,
            }, null);
        }
    }
}
