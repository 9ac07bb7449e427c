/*
 * Checks that a dungeon made of several area maps can be walked through. One Area is built per map
 * file, holding Sections and routes taken from the map metadata. Connect links sections across
 * areas in both directions. RunTest then makes a random 50-step walk that marks areas as completed
 * and closes one-shot route groups as paths are taken. The test passes only if a goal section was
 * reached and every area was completed. Call order is constructor, then Connect, then RunTest;
 * floor_ and log_ are shared across these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FloorValidator
    {
        private readonly Floor floor_;

        /// <summary>
        /// Turns a connection into a 1-based section number according to how many sections its map
        /// is split into; only 6 is supported, and any other count throws.
        /// </summary>
        public static int GetSection(Vector2Int mapSize, Connection connection, int way)
        {
            return way switch
            {
                6 => getPosition6(mapSize, connection),
                _ => throw new Exception(Game.Marker.D($"{way}つの区域分割には未対応").Text),
            };
        }

        /// <summary>
        /// Vertical connections use only x (0 gives section 6, anything else gives 3). Horizontal
        /// connections use map half and near/far edge: mapSize.x 20 and position (4, 0, 0) are on
        /// the left with z 0, giving 1; (15, 0, 7) gives 4.
        /// </summary>
        private static int getPosition6(Vector2Int mapSize, Connection connection)
        {
            switch (connection.Axis)
            {
                case AxisTypes.Vertical: // 南北は左右で見る.前後だと三つに分かれる.
                    return connection.OriginalPosition.x == 0 ? 6 : 3;

                case AxisTypes.Horizontal: // 東西は地図の中央で左右に区別する.
                    var left = connection.OriginalPosition.x < mapSize.x / 2;
                    if (connection.OriginalPosition.z == 0) // 手前と奥で区別する.
                        return left ? 1 : 2;
                    else
                        return left ? 5 : 4;
            }

            // Reached for any axis other than Vertical or Horizontal.
            throw new Exception(Game.Marker.D("").Text);
        }

        /// <summary>
        /// Trace of the walk, dumped to the logger on failure; it accumulates across RunTest calls
        /// because nothing clears it.
        /// </summary>
        private readonly StringBuilder log_ = new StringBuilder();

        public FloorValidator(System.Collections.Generic.IEnumerable<string> tmxes)
        {
            floor_ = new Floor(tmxes);
        }

        /// <summary>
        /// mapSize is indexed by AreaId - 1. Each connection links both sides, so a pair listed
        /// twice only sets the same links again.
        /// </summary>
        public void Connect(System.Collections.Generic.List<Vector2Int> mapSize, System.Collections.Generic.IEnumerable<Connection> connections)
        {
            foreach (var connection in connections)
            {
                var pos = GetSection(mapSize[connection.AreaId - 1], connection,
                    Game.G.FindMapTmxById(connection.FileName).SectionCount);
                var pair = GetSection(mapSize[connection.Pair.AreaId - 1], connection.Pair,
                    Game.G.FindMapTmxById(connection.Pair.FileName).SectionCount);
                floor_.Pairing((connection.AreaId, pos), (connection.Pair.AreaId, pair));
            }
        }

        public bool RunTest(int startArea)
        {
            // A startArea of 0 picks a random area.
            var start = floor_.GetSectionAtRandom(startArea);
            log_.AppendLine(floor_.FileList.ToText("\n"));

            Section current = start;
            log_.AppendLine($"start: {current}");
            floor_.Complete(current.AreaId);
            var goal = false;
            // Area ids start at 1, so the first move always counts as entering a new area.
            var currentArea = 0;
            var areaStuck = 0;
            // The walk always makes 50 moves; reaching the goal does not end it early.
            for (int i = 0; i < 50; ++i)
            {
                var next = current.MoveNext();
                if (next == null)
                {
                    var area = floor_.GetArea(current);
                    Logger.Log($"{log_}", "DungeonGenerator");
                    throw new Exception(
                        Game.Marker.D($"[{area.FileName}] 移動できません. メタデータが正しいか確認してください.").Text);
                }

                // The path is recorded in the area being left, which may close one-shot routes
                // there.
                floor_.Complete(current.AreaId, new Path(current.Id, next.Next.Id));
                // Landing on a section with a Link jumps to its paired section in the other area.
                current = next.Next.Link ?? next.Next;
                log_.AppendLine($"next: {current}");

                if (currentArea == current.AreaId)
                {
                    // More than 10 consecutive moves that stay in the same area, that is the 11th
                    // such move, fail the test.
                    if (++areaStuck > 10)
                    {
                        Logger.Log($"{log_}", "DungeonGenerator");
                        Logger.LogError($"区画 {currentArea} から出られない？");
                        return false;
                    }
                }

                if (currentArea != current.AreaId)
                {
                    currentArea = current.AreaId;
                    areaStuck = 0;
                }

                if (current.IsGoal) goal = true;
            }

            // The area reached by the last move counts as reached too.
            floor_.Complete(current.AreaId);
            if (!goal) Logger.LogError(Game.Marker.D("ゴールとなる区画に到達できませんでした.").Text);

            // CompetedAll also logs the ids of any areas not reached.
            return goal && floor_.CompetedAll(start);
        }

        public class Floor
        {
            public IEnumerable<string> FileList { get => areas_.Select(v => v.FileName); }

            public bool CompetedAll(Section start)
            {
                var lefts = areas_.Where(v => !v.Completed);
                if (lefts.Count() > 0)
                {
                    Logger.LogError(Game.Marker.D(
                            $"未到達の区画があります: {lefts.Select(v => v.Id).ToText(",")}\n開始エリア: {start.AreaId}")
                        .Text);
                }

                return areas_.All(v => v.Completed);
            }

            private readonly List<Area> areas_ = new List<Area>();

            public Floor(IEnumerable<string> tmxes)
            {
                // Each Area gets id Item2 + 1, matching the areas_[id - 1] lookups used
                // throughout.
                areas_.AddRange(tmxes.Indexed().Select(v => new Area(v.Item1, v.Item2 + 1)));
            }

            /// <summary>
            /// Both tuples are (area id, section id), both 1-based; the links are set both ways and
            /// overwrite any earlier link.
            /// </summary>
            public void Pairing((int, int) source, (int, int) target)
            {
                var src = areas_[source.Item1 - 1].GetSection(source.Item2);
                var tgt = areas_[target.Item1 - 1].GetSection(target.Item2);
                src.SetLink(tgt);
                tgt.SetLink(src);
            }

            public Section GetSectionAtRandom(int startArea)
            {
                var area = startArea == 0 ? Randomizer.RandomAt(areas_) : areas_[startArea - 1];
                return area.GetRandom();
            }

            public void Complete(int id, Path p = null)
            {
                var area = areas_[id - 1];
                area.Completed = true;
                if (p == null) return;
                area.CompletePath(p);
            }

            public Area GetArea(Section s)
            {
                return areas_.FirstOrDefaultFast(v => v.Contains(s));
            }
        }

        public class Area
        {
            public string FileName { get; set; }
            public int Id { get; private set; }
            public bool Completed { get; set; }
            private readonly List<Section> sections_ = new List<Section>();
            /// <summary>
            /// Each inner list is a group: taking any path in it closes every path in the group.
            /// </summary>
            private readonly List<List<Path>> oneShotPath_ = new List<List<Path>>();

            public Area(string file, int id)
            {
                FileName = file;
                Id = id;
                var map = Game.G.FindMapTmxById(file);
                foreach (var meta in map.Meta)
                {
                    var section = getSection(meta.SectionId);
                    section.AreaId = id;
                    section.Id = meta.SectionId;
                    section.IsGoal = map.Type == Master.MapTmx.Types.AreaType.Boss;
                    // Negative next ids are treated like their absolute value; sections referenced
                    // here but never described by a meta row keep Id 0 and AreaId 0.
                    section.AddNext(meta.Next.Select(v => new Route(getSection(Math.Abs(v)))));
                }

                // Entries have the form "a-b&c-d", so "1-2&3-4" becomes the group [Path(1,2),
                // Path(3,4)].
                foreach (var v in map.OneShot)
                {
                    var path = new List<Path>();
                    foreach (var k in v.Split("&"))
                    {
                        var t = k.Split("-");
                        path.Add(new Path(t[0].ToInt(), t[1].ToInt()));
                    }

                    oneShotPath_.Add(path);
                }
            }

            private Section getSection(int id)
            {
                // Grows the list with blank sections so that a 1-based id has a slot; id 4 on an
                // empty list adds 4 sections.
                while (id > sections_.Count)
                {
                    sections_.Add(new Section());
                }

                var section = sections_[id - 1] ?? new Section();
                sections_[id - 1] = section;
                return section;
            }

            public Section GetSection(int id)
            {
                return sections_[id - 1];
            }

            public Section GetRandom()
            {
                // Only sections filled from metadata (Id > 0) can be the start.
                return Randomizer.RandomAt(sections_.Where(v => v.Id > 0));
            }

            public void CompletePath(Path path)
            {
                // Path is a record, so Contains compares From and To by value; all groups holding
                // the path are flattened and each of their paths is closed, including the path
                // just taken.
                var oneShot = oneShotPath_.Where(v => v.Contains(path)).SelectMany(v => v);
                if (!oneShot.Valid()) return;
                foreach (var v in oneShot)
                {
                    var section = sections_[v.From - 1];
                    if (section.AreaId == 0 && section.Id == 0)
                    {
                        throw new Exception(Game.Marker
                            .D($"[{FileName}] カラム one_shot に、存在しないパス {v.From} - {v.To} が登録されています.").Text);
                    }

                    section.ClosePath(v.To);
                }
            }

            public bool Contains(Section s)
            {
                return sections_.Contains(s);
            }

            public override string ToString()
            {
                return $"{nameof(Id)}: {Id}, {nameof(Completed)}: {Completed}";
            }
        }

        public class Section
        {
            public bool IsGoal = false;
            private List<Route> next_;

            public int AreaId { get; set; }
            public int Id { get; set; }
            public Section Link { get; private set; }

            public void SetLink(Section section)
            {
                Link = section;
            }

            public void AddNext(IEnumerable<Route> nexts)
            {
                next_ = nexts.ToList();
            }

            /// <summary>
            /// Returns a random passable route. When every route is closed, it hands over to the
            /// linked section, so the returned Route then belongs to the other area.
            /// </summary>
            public Route MoveNext()
            {
                // next_ stays null for sections never given a meta row, and RunTest turns the
                // resulting null into an exception.
                if (next_ == null)
                {
                    Logger.LogError($"ダンジョンの外に移動した？");
                    return null;
                }

                var enumerable = next_.Where(v => v.Passable).ToArray();
                if (enumerable.Count() == 0)
                {
                    return Link.MoveNext();
                }

                return Randomizer.RandomAt(enumerable);
            }

            public override string ToString()
            {
                return $"{AreaId}, {Id}";
            }

            public void ClosePath(int to)
            {
                // Closing a destination that has no route does nothing.
                var route = next_.FirstOrDefaultFast(v => v.Next.Id.Equals(to));
                route?.SetPassable(false);
            }
        }

        public record Route
        {
            public Section Next { get; }

            public bool Passable { get; private set; } = true;

            public Route(Section next)
            {
                Next = next;
            }

            public void SetPassable(bool value)
            {
                Passable = value;
            }
        }

        public record Path
        {
            public Path(int from, int to)
            {
                From = from;
                To = to;
            }

            public int From { get; }
            public int To { get; }
        }
    }
}
