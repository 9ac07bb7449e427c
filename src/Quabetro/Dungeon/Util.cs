/*
 * Provides extension helpers. They check that area groups cover areas 1 to count exactly once, run
 * each group's own validation, map a Direction to a Y angle, and choose a new direction from a
 * vector.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon
{
    public static class Util
    {
        /// <summary>
        /// Duplicates are checked first and then gaps. For example, count 3 with areas {1, 3}
        /// reports 2 as unregistered. Area numbers above count are not rejected.
        /// </summary>
        public static void ValidateArea(this IEnumerable<Master.AreaGroup> self, int count, int id)
        {
            var areaIds = new HashSet<int>();
            IEnumerable<int> areas = self.SelectMany(v => v.Areas);

            foreach (int area in areas)
            {
                if (areaIds.Contains(area))
                {
                    throw new Exception(Game.Marker.D($"[{id}][area_groups] areas に {area} が重複登録されています.").Text);
                }
                areaIds.Add(area);
            }

            IEnumerable<int> lackArea = Enumerable.Range(1, count).Where(v => !areas.Contains(v));

            if (lackArea.Count() > 0)
            {
               throw new Exception(Game.Marker.D($"[{id}][area_groups] areas に {string.Join(", ", lackArea)} が未登録です.").Text);
            }
        }

        public static void ValidateCategory(this IEnumerable<Master.AreaGroup> self, int id)
        {
            foreach (Master.AreaGroup group in self)
            {
                group.Validate(id);
            }
        }

        public static int ToAngle(this Direction self)
        {
            // None and South both map to 0; the angle then rises in 90-degree steps through West,
            // North and East.
            return self switch
            {
                Direction.None => 0,
                Direction.South => 0,
                Direction.West => 90,
                Direction.North => 180,
                Direction.East => 270,
                _ => throw new Exception(Game.Marker.D($"不正な方角: {self}").Text),
            };
        }

        /// <summary>
        /// For North or South, the x sign decides first, positive giving East and negative West. y
        /// decides only when x is 0, negative giving North and positive South. East or West checks
        /// y first. North with (1, -1) gives East, East with (1, -1) gives North, and any other
        /// direction returns None. A zero vector throws.
        /// </summary>
        public static Direction CalcDiagonal(this Direction self, Vector2Int vec)
        {
            if (vec.IsZero())
            {
                throw new Exception(Game.Marker.D($"[{nameof(CalcDiagonal)}] 無効なベクトル: {vec}").Text);
            }

            var newDirec = Direction.None;

            switch (self)
            {
            case Direction.North:
            case Direction.South:
            {
                if (vec.x > 0) newDirec = Direction.East;
                else if (vec.x < 0) newDirec = Direction.West;
                else if (vec.y < 0) newDirec = Direction.North;
                else if (vec.y > 0) newDirec = Direction.South;
            }
            break;

            case Direction.East:
            case Direction.West:
            {
                if (vec.y > 0) newDirec = Direction.South;
                else if (vec.y < 0) newDirec = Direction.North;
                else if (vec.x > 0) newDirec = Direction.East;
                else if (vec.x < 0) newDirec = Direction.West;
            }
            break;
            }

            return newDirec;
        }
    }
}
