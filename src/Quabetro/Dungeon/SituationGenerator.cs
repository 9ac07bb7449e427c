/*
 * Fills situation spots in a set of Tmx maps with story content. Generate first filters each map's
 * Situation objects by the directions of that map's open connections, then places Ensemble stories
 * and after them Common ones. For each screenplay, SituationPlacer reads the size of its stage
 * file, picks a random map holding an unused spot of matching category and large enough Scale,
 * then picks such a spot and overrides it. After each type's pass, spots whose category is exactly
 * that type are marked IsLoser so later searches skip them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Threading;
using Cysharp.Threading.Tasks;
using System;
using Quabetro.Dungeon.Tiled;
using Quabetro.Dungeon.Tiled.Enums;
using System.IO;

namespace Quabetro.Dungeon
{

    /// <summary>
    /// シチュエーションを作成チューですtmxっとそのためのストーリー提供の説明
    /// </summary>
    public static class SituationGenerator
    {
        public const string WildCard = "Any";

        public static async UniTask<bool> Generate(CancellationToken token, IEnumerable<Tmx> tmxes, StoryNodeCollection nodes, Master.MapStage masterData)
        {
            foreach (var tmx in tmxes)
            {
                var openedConnections = tmx.GetObjects<Connection>().Where(v => v.IsOpen).Select(v => v.Direction);
                foreach (var situation in tmx.GetObjects<Situation>().Select(v => v as IFilterableByConnection))
                {
                    situation.Filtering(openedConnections);
                }
            }
            // Ensemble runs first, so it gets first choice of WildCard spots, and its close step
            // retires Ensemble-category spots before Common is placed.
            await SituationPlacer.Place(token, tmxes, nodes, Master.StoryInfo.Types.Type.Ensemble, masterData);
            await SituationPlacer.Place(token, tmxes, nodes, Master.StoryInfo.Types.Type.Common, masterData);
            return true;
        }
    }

    /// <summary>
    /// 配置
    /// </summary>
    public class SituationPlacer
    {
        /// <summary>
        /// Returns false when no screenplays exist for this type, but spots of that type are still
        /// closed in that case. A screenplay that fits nowhere is skipped and does not change the
        /// result.
        /// </summary>
        public static async UniTask<bool> Place(CancellationToken token, IEnumerable<Tmx> tmxes, StoryNodeCollection nodes, Master.StoryInfo.Types.Type type, Master.MapStage masterData)
        {
            var items = nodes.GetConfigs(type);
            if (items.IsEmpty())
            {
                close(tmxes, type);
                return false;
            }

            foreach (var v in items)
            {
                // Placements run in sequence, so each starts only after the previous Ovverride has
                // finished.
                await place(token, tmxes, v, type, masterData);
            }

            close(tmxes, type);
            return true;
        }

        static async UniTask<bool> place(CancellationToken token, IEnumerable<Tmx> tmxes, Master.SituationActors screenplay, Master.StoryInfo.Types.Type type, Master.MapStage masterData)
        {
            Situation spot = default;
            var size = await getSize(token, screenplay.Tmx);
            Logger.Log($"舞台ファイル: {screenplay.Tmx}, サイズ: {size}", filter: "SituationGenerator");
            var area = getArea(tmxes, size, type);
            // The assignment inside the condition runs only when an area was found. getSpot
            // applies the same test as getArea, so an area chosen there has at least one matching
            // spot.
            if (area == null || (spot = getSpot(area, size, type)) == null)
            {
                // 候補が無い場合は、スキップ
                Logger.Log(
                    $"{type}, {size} を配置できる区画なし.\n{tmxes.Select(v => v.FileName).Distinct().ToText("\n")}",
                    filter: "SituationGenerator");
                return false;
            }
            // ストーリーに置き換える
            await spot.Ovverride(token, area, screenplay, masterData);
            return true;
        }

        static async UniTask<Vector2Int> getSize(CancellationToken token, string fileName)
        {
            // Matching is by substring: the first pooled situation path containing fileName is
            // used, and no match throws FileNotFoundException.
            var situationFile = TmxPool.SituationFiles.FirstOrDefault(v => v.Contains(fileName));
            if(situationFile == null)
            {
                throw new FileNotFoundException($"シチュエーションのファイル名リストに {fileName} が見つからなかった");
            }
            // The stage map is loaded only to read its size and is returned to the pool right
            // away.
            var tmx = await TmxPool.Get<Tmx>(token, situationFile);
            var size = tmx.Size;
            TmxPool.Release(tmx);
            return size;
        }

        static Tmx getArea(IEnumerable<Tmx> tmxes, Vector2Int size, Master.StoryInfo.Types.Type type)
        {
            // A map qualifies when it has a spot that is not IsLoser, whose category is WildCard
            // or the type name, and whose Scale passes GreaterThan against size. RandomAt gives
            // null when no map qualifies.
            return tmxes.Where(v => v.GetObjects<Situation>()
                .Where(a => !a.IsLoser && (a.Category == SituationGenerator.WildCard || a.Category.Equals(type.ToString())) && a.Scale.GreaterThan(size))
                .Valid())
                .RandomAt();
        }

        static Situation getSpot(Tmx area, Vector2Int size, Master.StoryInfo.Types.Type type)
        {
            var spot = area.GetObjects<Situation>()
                .Where(v => {
                    return !v.IsLoser && (v.Category.Equals(type.ToString()) || v.Category == SituationGenerator.WildCard) && v.Scale.GreaterThan(size);
                })
                .RandomAt();
            return spot;
        }

        /// <summary>
        /// タイプが一致する特異点を使用済みにする
        /// </summary>
        static void close(IEnumerable<Tmx> tmxes, Master.StoryInfo.Types.Type type)
        {
            // Only exact category matches are closed, so WildCard spots stay open for later types.
            foreach (var f in tmxes.SelectMany(v => v.GetObjects<Situation>()).Where(v => v.Category.Equals(type.ToString())))
            {
                f.IsLoser = true;
            }
        }
    }
}
