/*
 * Counts placed objects against a randomly chosen cap. Setup picks max_ between the first and last
 * values of minMax, and CanPlace checks Count with IsRange against 0 and max_ - 1.
 */
using Quabetro.Dungeon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro
{
    /// <summary>
    /// 設置上限カウンター
    /// </summary>
    public class PlacedObjectCounter
    {
        public int max_;
        public int Count;
        public bool CanPlace
        {
            get => Count.IsRange(0, this.max_ - 1);
        }

        public string Setup(IEnumerable<int> minMax)
        {
            if (!minMax.Valid()) return Game.Marker.T("データ未設定").Text;
            // A reversed pair such as [5, 2] gives RandomRange(5, 5), so max_ is 5; [2, 5] gives a
            // value from 2 to 5.
            max_ = Randomizer.RandomRange(minMax.First(), Mathf.Max(minMax.First(), minMax.Last()));
            return string.Empty;
        }
    }
}
