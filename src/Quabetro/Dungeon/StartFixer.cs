/*
 * Chooses one start point for the floor and marks every other one as a loser. Start points are
 * gathered with their tmx AreaId. It throws when a start-area list is given and none of those
 * areas has a start, and it logs listed areas that lack one. The area is drawn at random, and the
 * start is then drawn at random within the first tmx with that AreaId.
 */
using System.Collections.Generic;
using System.Linq;

using Game;
using System;

namespace Quabetro.Dungeon
{
    public static class StartFixer
    {
        public static void FixStart(this IEnumerable<Tiled.Tmx> self, IEnumerable<int> masterData)
        {
            var starts = new List<Tiled.Start>();

            foreach (Tiled.Tmx tmx in self)
            {
                foreach (Tiled.Start point in tmx.GetObjects<Tiled.Start>())
                {
                    point.AreaId = tmx.AreaId;
                    starts.Add(point);
                }
            }

            // An empty list skips this check, and any area with a start can then be chosen.
            if (masterData.Count() > 0 && starts.All(v => !masterData.Contains(v.AreaId)))
            {
                throw new Exception(Marker.D("スタート地点指定されている区画 " +
                    string.Join(", ", masterData) + " に、スタート地点がありません.\n").Text);
            }

            IEnumerable<int> forLogging = masterData.Where(v => !starts.Select(a => a.AreaId).Contains(v));
            if (forLogging.Count() > 0)
            {
                Logger.LogError("区画 " + string.Join(", ", forLogging) + " はスタート地点候補ですが、スタート地点がありません.");
            }

            // With no list, any area that has a start point can be chosen.
            int startArea = masterData.Count() == 0
                ? Randomizer.RandomAt(starts.Select(v => v.AreaId).Distinct())
                : Randomizer.RandomAt(masterData.Where(v => starts.Select(a => a.AreaId).Contains(v)));
            // Every start other than this one, in every tmx, is flagged IsLoser, using Equals for
            // comparison.
            Tiled.Start winer = Randomizer.RandomAt(self.FirstOrDefault(v => v.AreaId.Equals(startArea)).GetObjects<Tiled.Start>());

            foreach (Tiled.Tmx tmx in self)
            {
                foreach (Tiled.Start loser in tmx.GetObjects<Tiled.Start>().Where(v => !v.Equals(winer)))
                {
                    loser.IsLoser = true;
                }
            }
        }
    }
}
