/*
 * Declares the obsolete single-companion marker and the collection that chooses which companions
 * remain. Companions.Filtering visits the companions in shuffled order and keeps at most three
 * with distinct FriendIds, giving a random unused id to any whose id is 0. It flags all the others
 * IsLoser. Each kept companion then turns its FriendId into an addressable path in UnityPrefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quabetro.Protocol;
using Quabetro.Dungeon.Tiled.Enums;
using Zenject;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 仲間.
    /// </summary>
    [Obsolete]
    public class Companion :
        Object, IRoomGroup
    {
        public int FriendId;

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            // Outside play mode an unset id is replaced with a random one. In play mode an id of 0
            // reaches the throwing branch.
            if (FriendId == 0 && !Application.isPlaying)
            {
                FriendId = Randomizer.RandomRange(1, 3);
            }

            // Only ids 1, 2 and 3 have paths, and the prefab part is always null, so loading goes
            // through the path.
            return FriendId switch
            {
                1 => (null, "Map/Object/002_Senshi"),
                2 => (null, "Map/Object/003_Marcille"),
                3 => (null, "Map/Object/004_ChilChuck"),
                _ => throw new Exception(Game.Marker.D($"不正な FriendId: {FriendId}\n{this}").Text),
            };
        }
    }

    /// <summary>
    /// 仲間群.
    /// </summary>
    public class Companions :
        ObjectCollection, IFilterable
    {
        public void Filtering(object param)
        {
            // After the shuffle, the sort by FriendId descending puts companions with a set id
            // ahead of unset (0) ones, so they claim their ids first. Because the sort is stable,
            // the shuffle only decides the order among equal ids.
            List<Companion> winers = new List<Companion>();
            
            // 重複を排除して最大 3 体の当選者を選ぶ.
            foreach (Companion c in collection_.Shuffle().Select(v => v as Companion).OrderByDescending(v => v.FriendId))
            {
                if (winers.Count >= 3)
                {
                    break;
                }

                // 重複を排除する
                if (winers.Exists(v => v.FriendId.Equals(c.FriendId))) continue;

                // 種類が指定されている場合はそのまま採用して終わり
                if (c.FriendId != 0)
                {
                    winers.Add(c);
                    continue;
                }

                // 種類が未定の場合は 1 ~ 3 からかぶらないように慎重に選ぶ
                do
                {
                    // Redraws until the id differs from the id of every companion already chosen.
                    c.FriendId = Randomizer.RandomRange(1, 3);
                } while (winers.Exists(v => v.FriendId.Equals(c.FriendId)));
                winers.Add(c);
            }

            // 足切り.
            var losers = collection_.Where(v => !winers.Contains(v)).ToList();
            // Every companion not chosen is flagged IsLoser, including duplicates of a taken id
            // and anything past the third winner.
            foreach (Object v in losers)
            {
                v.IsLoser = true;
            }
        }
    }
}
