/*
 * Turns story prompts into per-type lists of screenplays, which SituationPlacer requests through
 * GetConfigs.
 */
using Cysharp.Threading.Tasks;
using Quabetro.Dungeon.Tiled;
using Master;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Master.StoryInfo.Types;

namespace Quabetro.Dungeon
{
    public class StoryNode
    {
        public static StoryNode Create(string prompt)
        {
            // The prompt has the form "id:index", where index counts AllNodes from 1, so "S:2"
            // selects AllNodes[1].
            var splitted = prompt.Split(":");
            var id = splitted[0];
            var idx = splitted[1];
            var storyInfo = Game.G.FindStoryInfoById(id);
            return new StoryNode()
            {
                Type = storyInfo.Type,
                ScreenPlay = storyInfo.AllNodes[idx.ToInt() - 1].SituationActors
            };
        }

        public Master.StoryInfo.Types.Type Type { get; set; }

        public List<Master.SituationActors> ScreenPlay { get; set; }

    }

    public class StoryNodeCollection
    {
        readonly IEnumerable<StoryNode> items_;

        public static string DebugNodes = string.Empty;

        public StoryNodeCollection(IEnumerable<StoryNode> stories)
        {
            // A null sequence is treated as no stories.
            items_ = stories ?? Enumerable.Empty<StoryNode>();
        }

        public IEnumerable<Master.SituationActors> GetConfigs(Master.StoryInfo.Types.Type type)
        {
            // A non-empty DebugNodes overrides every request. Its '|'-separated node ids are
            // looked up and all their actors are returned whatever type is asked, so the Ensemble
            // and Common passes both receive the same list.
            if (!DebugNodes.IsNullOrEmpty())
            {
                Logger.LogError("[SituationGenerator] DebugNodes に値が設定されている（" + DebugNodes + "）ため、抽選結果を上書きします.");
                return DebugNodes.Split('|').Select(v => Game.G.FindStoryNodeInfoById(v)).SelectMany(v => v.SituationActors);
            }
            return items_.Where(v => v.Type == type).SelectMany(v => v.ScreenPlay);
        }
    }
}
